using PathologicalGames;
using UnityEngine;

/// <summary>
/// Column of short notices on the in-game screen: running abilities and QTE rewards. Elements
/// come from the "UIPool" pool and go back to it through BuffPanelElement.Despawn.
/// </summary>
public class BuffPanel : MonoBehaviour
{
    [SerializeField] private BuffPanelElement elementPrefab;

    /// <summary>
    /// The element starts transparent and empty; the caller fills it and fades it in.
    /// </summary>
    public BuffPanelElement SpawnBuffElement()
    {
        Transform t = PoolManager.Pools["UIPool"].Spawn(elementPrefab.transform);
        t.SetParent(transform);
        t.localScale = Vector3.one;
        // The newest notice goes to the end of the column.
        t.SetAsLastSibling();

        BuffPanelElement element = t.GetComponent<BuffPanelElement>();
        element.canvasGrp.alpha = 0f;
        element.text.text = string.Empty;
        element.icon.enabled = true;
        return element;
    }
}
