/*
 * Plays the full-screen animation for a used shop item or the gold technology buff over a fading
 * background. Each show stores a PayloadAnim in currentAnim, plays it, and schedules delayed calls
 * from its timings: the background fade via Hide, the end via Vanish or FadeOut, and for shop
 * items the item's effect. Those callbacks read currentAnim when they fire, so a second show
 * before then changes what they act on.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class PayloadPanel : MonoBehaviour
{
    [SerializeField] private CanvasGroup cnvGrp;
    [SerializeField] private Boost boostUI;
    [SerializeField] private CoinShower coinShowerUI;
    [SerializeField] private PayloadBox goldShipmentUI;
    [SerializeField] private OneShotKill oneShotKillUI;
    [SerializeField] private RefreshTimer refreshTimerUI;
    [SerializeField] private CoinShower goldBuffUI;

    private PayloadAnim currentAnim;

    
    public void ShowPayloadUI(ShopItem item)

    {
        // The background image is reset to opaque white because Hide faded it to zero on the
        // previous show.
        var image = cnvGrp.GetComponent<Image>();
        image.color = Color.white;
        gameObject.SetActive(true);
        cnvGrp.DOFade(1f, 0.15f);

        // Only four item types map to an animation; any other type leaves currentAnim as it was.
        switch (item.Type)
        {
            case ShopItemType.AbilityRefresh:
                currentAnim = refreshTimerUI;
                break;
            case ShopItemType.EnemyKiller:
                currentAnim = oneShotKillUI;
                break;
            case ShopItemType.GoldBurst:
                currentAnim = goldShipmentUI;
                break;
            case ShopItemType.AutoTapper:
                currentAnim = boostUI;
                break;
        }

        currentAnim.gameObject.SetActive(true);
        currentAnim.Play();
        DOVirtual.DelayedCall(currentAnim.PayloadBGFadeDelay, Hide);
        DOVirtual.DelayedCall(currentAnim.EffectDuration, Vanish);
        // The effect fires after EffectTriggerDelay, independent of the background-fade and vanish
        // timings.
        DOVirtual.DelayedCall(currentAnim.EffectTriggerDelay, ()=> item.TriggerEffect());
        

    }

    public void ShowGoldTechnologyUI()
    {
        var image = cnvGrp.GetComponent<Image>();
        image.color = Color.white;
        gameObject.SetActive(true);
        cnvGrp.DOFade(1f, 0.15f);

        currentAnim = goldBuffUI;
        currentAnim.gameObject.SetActive(true);
        currentAnim.Play();
        DOVirtual.DelayedCall(currentAnim.PayloadBGFadeDelay, Hide);
        // Unlike shop items, the buff ends by fading the whole group out over 0.75s before Vanish.
        DOVirtual.DelayedCall(currentAnim.EffectDuration, FadeOut);
    }

    private void Hide()
    {
        cnvGrp.GetComponent<Image>().DOFade(0f, currentAnim.BgFadeDuration);
    }

    private void FadeOut()
    {
        cnvGrp.DOFade(0, 0.75f).OnComplete(Vanish);
    }

    private void Vanish()
    {
        gameObject.SetActive(false);
        currentAnim.gameObject.SetActive(false);
        // Alpha goes back to zero so the next show's 0.15s fade starts from transparent.
        cnvGrp.alpha = 0f;
    }
}
