using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One notice of the BuffPanel.
/// </summary>
public class BuffPanelElement : MonoBehaviour
{
    public CanvasGroup canvasGrp;
    public TextMeshProUGUI text;
    public Image icon;

    /// <summary>
    /// Used as a tween callback after the fade-out; an element already returned is left alone.
    /// </summary>
    public void Despawn()
    {
        canvasGrp.alpha = 0f;
        if (PoolManager.Pools["UIPool"].IsSpawned(transform))
        {
            PoolManager.Pools["UIPool"].Despawn(transform);
        }
    }
}
