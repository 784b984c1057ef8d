using UnityEngine;

/// <summary>
/// The achievements window. Claimed crystals fly to its crystal counter.
/// </summary>
public class AchievementPanel : MonoBehaviour
{
    [SerializeField] private RectTransform crystalTarget;

    /// <summary>
    /// World position the claimed crystals fly to.
    /// </summary>
    public Vector3 crystalTargetPosition { get { return crystalTarget.position; } }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
