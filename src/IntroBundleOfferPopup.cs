/*
 * Intro bundle offer popup showing a gem reward, a price, and a countdown that Update recomputes
 * every frame against server time.
 */
using TMPro;
using UnityEngine;

public class IntroBundleOfferPopup : Popup
{
    public TextMeshProUGUI GemRewardText;
    public TextMeshProUGUI NewPriceText;
    public TextMeshProUGUI TimeLeftText;

    public void Init(string reward, string price)

    {
        // Appends a TextMeshPro sprite tag for sprite index 0 of the attached sprite asset after
        // the reward text.
        GemRewardText.text = reward + " <sprite=0>";
        NewPriceText.text = price;
    }
    
    public override void Hide()
        {
            base.Hide();
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_SETTINGS_CLOSE);
        }

    // Update is called once per frame
    private void Update()
    {
        // The offer lasts one day from OfferStartTime. Only Hours, Minutes and Seconds are shown,
        // so 5h 3m 9s left reads 05:03:09 and any Days part is dropped.
        var timeLeft = Singleton<IntroOfferHandler>.Instance.OfferStartTime.AddDays(1) - Singleton<TimeManager>.Instance.ServerTime;
        TimeLeftText.text = Language.Get("DAILYBOSS_TIME") + " : " + string.Format("{0:00}:{1:00}:{2:00}",
                                timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);

    }
}
