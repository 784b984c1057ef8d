/*
 * Shop entry with two paths. Consumable kinds spend crystals, hand the item to the payload UI and
 * record the use, while store products and restore call the purchase manager at once.
 * TriggerEffect holds the actual effects, and UseItem calls it directly only for the purchase
 * kinds. Cost is a string parsed as an integer crystal price.
 */
using UnityEngine;

[System.Serializable]
public class ShopItem
{
    public string ItemName;
    public Sprite Icon;
    public GameObject uiEffect;          //  Special Animation or Particle Effect when used.
    public Vector2 uiEffectPosition;
    public string Description;
    public string Cost;
    public float reUseDelay;
    public ShopItemType Type;
    public ShopItemBar UIComponent;
    public bool ForceEnabled;
    public float lastUseTime;
    public bool canBeUsed = true;

    public void UseItem(bool isDiscounted = false, bool isFree = false)
    {
        // Cleared on every call, before any cost check, so even a failed purchase drops the
        // forced-enabled state.
        ForceEnabled = false;

        switch (Type)
        {
            case ShopItemType.GoldBurst:
            case ShopItemType.AbilityRefresh:
            case ShopItemType.EnemyKiller:
            case ShopItemType.AutoTapper:
                if (!isFree)
                {
                    // int.Parse throws if Cost is not an integer string, so consumable items need
                    // a numeric Cost.
                    int cost = int.Parse(Cost);
                    // Halves the price and rounds up, so a cost of 15 becomes ceil(7.5) = 8.
                    if (isDiscounted) cost = Mathf.CeilToInt(cost * 0.5f);
                    // Compares against the displayed crystal amount, which Currency caps at the
                    // hidden amount.
                    if (Singleton<CurrencyManager>.Instance.Crystals.Visual >= cost)
                    {
                        Singleton<CurrencyManager>.Instance.Crystals.Decrement(cost);
                    }
                    else
                    {
                        // With too few crystals, shows the popup and returns before the payload UI
                        // or the use time are touched.
                        Singleton<PopUpManager>.Instance.ShowNoCrystalsPopup();
                        return;
                    }
                }

                // Hands this item to the payload panel and hides the bottom panel; the effect
                // itself is not triggered here.
                Singleton<UIManager>.Instance.payloadPanel.ShowPayloadUI(this);
                Singleton<UIManager>.Instance.bottomPanel.Hide();
       
                lastUseTime = Time.time;
                canBeUsed = false;
                break;
            case ShopItemType.SKU1:
            case ShopItemType.SKU2:
            case ShopItemType.SKU3:
            case ShopItemType.SKU4:
            case ShopItemType.SKU5:
            case ShopItemType.SKU6:
            case ShopItemType.RestorePurchases:
                // Purchase kinds carry no crystal cost here and go straight to their effect.
                TriggerEffect();
                break;

        }
    }

    /// <summary>
    /// This function will only be used for items we will be calling from Payload Sequence
    /// </summary>
    public void TriggerEffect()
    {
        switch (Type)
        {
            case ShopItemType.GoldBurst:
                // The gold amount is the current enemy ship's gold value times the configured
                // GoldBurstMultiplier, so 200 gold with a multiplier of 10 gives 2000.
                Singleton<ShopManager>.Instance.coinShowerVFX.ExplodeFromCenter(Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue() * Singleton<GameManager>.Instance.Config.GameConstants.GoldBurstMultiplier, 25);
                Singleton<UIManager>.Instance.ShowFeedback(FeedbackType.GoldReward, (Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue() * Singleton<GameManager>.Instance.Config.GameConstants.GoldBurstMultiplier).DoubleToFormattedString());
                break;

            case ShopItemType.AbilityRefresh:
                // Refreshes every ability, then saves with true, the same flag Currency passes for
                // crystal and data changes.
                Singleton<AbilityManager>.Instance.RefreshAll();
                Singleton<SaveHandler>.Instance.SaveData(true);
                break;

            case ShopItemType.EnemyKiller:
                Singleton<ShopManager>.Instance.OneShotVFX.Activate();
                break;

            case ShopItemType.AutoTapper:
                Singleton<AbilityManager>.Instance.AutoTapperAbility.UseAbility();
                break;
            case ShopItemType.SKU1:
                Singleton<PurchaseManager>.Instance.BuyShard();
                break;
            case ShopItemType.SKU2:
                Singleton<PurchaseManager>.Instance.BuySet();
                break;
            case ShopItemType.SKU3:
                Singleton<PurchaseManager>.Instance.BuyBundle();
                break;
            case ShopItemType.SKU4:
                Singleton<PurchaseManager>.Instance.BuyPile();
                break;
            case ShopItemType.SKU5:
                Singleton<PurchaseManager>.Instance.BuyCache();
                break;
            case ShopItemType.SKU6:
                Singleton<PurchaseManager>.Instance.BuyTrove();
                break;
            case ShopItemType.RestorePurchases:
                Singleton<PurchaseManager>.Instance.RestorePurchases();
                break;
        }
    }
}
