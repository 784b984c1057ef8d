using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sells the crystal packs through the PlayPhone store: one Buy method per shop SKU, the price list
/// the store fills in, and the processing screen and crystal effect around a purchase.
/// </summary>
public class PurchaseManager : Singleton<PurchaseManager>
{
    public IAPConfig Config;

    /// <summary>
    /// One entry per configured pack; the store writes the localized price into Cost.
    /// </summary>
    [ReadOnly]
    public List<IAP> IAPList = new List<IAP>();

    /// <summary>
    /// Seconds the processing screen stays before it reports the result.
    /// </summary>
    public float ProcessingHideDelay = 0.5f;

    private IAP currentPurchase;

    /// <summary>
    /// Builds the pack list before the store is started, since the store's product answer prices
    /// these entries.
    /// </summary>
    public void Init()
    {
        IAPList = new List<IAP>();

        if (Config != null)
        {
            foreach (var data in Config.IAP)
            {
                IAPList.Add(new IAP
                {
                    Name = data.Name,
                    Description = data.Description,
                    Type = data.Type,
                    ProductID = data.ProductID,
                    Cost = string.Empty,
                    Reward = data.Reward
                });
            }
        }

        Singleton<PlayPhoneManager>.Instance.InitializePlayPhone();
    }

    public IAP GetIAP(IAPType type)
    {
        return IAPList.Find(item => item.Type == type);
    }

    public void BuyShard()
    {
        Buy(IAPType.Shard);
    }

    public void BuySet()
    {
        Buy(IAPType.Set);
    }

    public void BuyBundle()
    {
        Buy(IAPType.Bundle);
    }

    public void BuyPile()
    {
        Buy(IAPType.Pile);
    }

    public void BuyCache()
    {
        Buy(IAPType.Cache);
    }

    public void BuyTrove()
    {
        Buy(IAPType.Trove);
    }

    public void BuyIntroOffer()
    {
        Buy(IAPType.IntroOffer);
    }

    public void RestorePurchases()
    {
        Singleton<PlayPhoneManager>.Instance.RestorePurchases();
    }

    private void Buy(IAPType type)
    {
        var iap = GetIAP(type);
        if (iap == null)
        {
            Debug.LogError("No IAP configured for " + type);
            return;
        }

        currentPurchase = iap;
        Singleton<PlayPhoneManager>.Instance.PurchaseItem(iap.ProductID);
    }

    /// <summary>
    /// A failed or cancelled purchase: the processing screen reports failure.
    /// </summary>
    public IEnumerator HideProcesssing()
    {
        currentPurchase = null;
        yield return new WaitForSeconds(ProcessingHideDelay);
        Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
    }

    /// <summary>
    /// A consumed purchase: the processing screen reports success, then the crystals burst out and
    /// are credited. A reward of 0 from the store falls back to the pack's configured reward.
    /// </summary>
    public IEnumerator ShowCreditVFX(int reward)
    {
        var purchase = currentPurchase;
        currentPurchase = null;

        Singleton<UIManager>.Instance.AdTintPanel.Hide(true);
        yield return new WaitForSeconds(ProcessingHideDelay);

        if (reward <= 0 && purchase != null)
        {
            reward = purchase.Reward;
        }

        Singleton<ShopManager>.Instance.crystalExplosionEffect.StartCoinsParticle(reward);

        if (purchase != null && purchase.Type == IAPType.IntroOffer)
        {
            Singleton<IntroOfferHandler>.Instance.OfferPurchased();
        }
    }
}
