/*
 * Base popup: Show activates it and the shared popup panel and asks the game manager to pause with
 * this popup as the requester. Hide fires the Animator "Close" trigger and withdraws that pause
 * request.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{

    [SerializeField] protected PopupType popupType;


    public virtual void Show()
    {
        gameObject.SetActive(true);
        Singleton<PopUpManager>.Instance.popUpPanel.SetActive(true);
        Singleton<GameManager>.Instance.RequestPause(this);
    }

    public virtual void Hide()
    {

        // This needs an Animator on the same object; the object is not deactivated here, so
        // closing is left to the Close trigger.
        GetComponent<Animator>().SetTrigger("Close");
        Singleton<GameManager>.Instance.StopPausing(this);
    }
}
