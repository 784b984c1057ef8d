/*
 * Feedback popup that clears its input and message on each show, hands the typed text to the
 * mailer on send, and plays a close sound on hide.
 */
using UnityEngine;
using TMPro;

public class FeedbackPopup : Popup
{
    [SerializeField] TMP_InputField InputTxt;
    [SerializeField] TextMeshProUGUI msgTxt;
    [SerializeField] Mailer mailer;


    public override void Show()
    {
        base.Show();
        InputTxt.text = string.Empty;
        msgTxt.text = string.Empty;
    }

    public override void Hide()
    {
        base.Hide();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_VOUCHER_CLOSE);
    }

    public void SendMail()
    {
        mailer.Send(InputTxt.text);
        // The confirmation is set right after Send is called, whatever that call's outcome.
        msgTxt.text = Language.Get("FEEDBACK_SENT");
    }
}
