/*
 * Voucher entry popup that clears its fields on show, plays a close sound on hide, and sends the
 * entered code to the validation handler.
 */
using UnityEngine;
using TMPro;

public class VoucherPopup : Popup
{

    [SerializeField] TMP_InputField InputTxt;
    [SerializeField] TextMeshProUGUI msgTxt;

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

    public void VerifyVoucherCode()
    {
        // The tint panel stays up while the validation handler works; UpdateMessage sets the
        // result text when called.
        Singleton<UIManager>.Instance.AdTintPanel.Show();
        // The code is trimmed and lowercased before redeeming, so " ABC " and "abc" are sent the
        // same.
        Singleton<VoucherValidationHandler>.Instance.RedeemVoucher(InputTxt.text.Trim().ToLower());
    }
    public void UpdateMessage(string msg)
    {
        msgTxt.text = msg;
    }
}
