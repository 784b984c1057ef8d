/*
 * Shows or hides an optional upgrade badge on a menu button; both calls do nothing when no badge
 * is assigned.
 */
using UnityEngine;

public class MenuScreenBtn : MonoBehaviour
{
    [SerializeField]
    private GameObject notifObj;

    public void HideUpgradeAlert()
    {
        if (notifObj != null)
        {
            notifObj.SetActive(false);
        }
    }

    public void ShowUpgradeAlert()
    {
        if (notifObj != null)
        {
            notifObj.SetActive(true);
        }
    }
}
