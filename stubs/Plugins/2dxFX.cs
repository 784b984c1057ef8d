// Stand-in for the 2DxFX sprite shader components _2dxFX_DestroyedFX and _2dxFX_PlasmaShield: they hold the
// effect settings the game sets (and the inherited enabled flag); nothing is drawn.
using UnityEngine;

public class _2dxFX_DestroyedFX : MonoBehaviour
{
    /// <summary>How far the sprite has burnt away, 0 (whole) to 1 (gone).</summary>
    public float Destroyed;
}

public class _2dxFX_PlasmaShield : MonoBehaviour
{
}
