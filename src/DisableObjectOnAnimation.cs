using UnityEngine;

public class DisableObjectOnAnimation : MonoBehaviour
{
    /// <summary>
    /// Called from animators to disable an object.
    /// </summary>
    public void DisableThisObject()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes this popup. The shared panel closes only when the popup counter is already at zero.
    /// </summary>
    public void DisablePopup () {
        gameObject.SetActive (false);

        if (Singleton<PopUpManager>.Instance.activePopups == 0){
            Singleton<PopUpManager>.Instance.popUpPanel.SetActive (false);
        }
    }
}
