/*
 * Popup that fills its message, and optionally its title and icon, before showing through the base
 * Popup.Show.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class GenericPopup : Popup
{
    [SerializeField] TextMeshProUGUI titleTxt, popupMsg, buttonTxt;
    [SerializeField] private Image popupIcon;

    /// <summary>
    /// Only the message changes here; the title and icon keep whatever an earlier call or the
    /// prefab set.
    /// </summary>
    public void Show(string msg)
    {
        popupMsg.text = msg;
        Show();
    }

    public void Show(string title, string msg, Sprite icon)
    {
        titleTxt.text = title;
        popupMsg.text = msg;
        popupIcon.sprite = icon;
        Show();
    }
}
