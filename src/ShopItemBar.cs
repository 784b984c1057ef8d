/*
 * Drives one shop row. SetParams binds a ShopItem, spawns its optional particle effect from the
 * UIPool pool and hooks crystal and language changes to the row. EvaluateButton sets whether the
 * action button is usable and picks its background, after UpdatePanelText fills the icon, texts
 * and labels by item type. Update runs the reuse cooldown and reprices AbilityRefresh each frame,
 * and BuyItem raises OnShopItemUsedEvent, uses the item and re-evaluates. BuyItem,
 * UpdateForGoldShipMent and UpdatePanelText read itemData without a check, so SetParams must run
 * first.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemBar : MonoBehaviour
{
    [SerializeField] private Image bg;
    [SerializeField] private Image icon;
    [SerializeField] private TextMeshProUGUI nameTxt, descTxt, costTxt, buyTxt;
    public Button ActionButton;

    private ShopItem itemData;
    private ParticleSystem uiEffect;

    public delegate void OnShopItemUsed();
    public OnShopItemUsed OnShopItemUsedEvent;

    private void OnEnable()
    {
        // Until SetParams has bound an item that brought an effect there is nothing to replay.
        if (itemData == null || uiEffect == null) return;

        uiEffect.gameObject.SetActive(true);
        uiEffect.Play(true);
    }

    private void OnDisable()
    {
        if (itemData == null || uiEffect == null) return;
        uiEffect.Stop(true);
        uiEffect.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (itemData == null)
        {
            return;
        }
        // A positive lastUseTime marks a running cooldown, which ends once the elapsed time is
        // strictly above reUseDelay: used at 10 s with a 30 s delay, the button stays off at 40 s
        // and canBeUsed returns at 40.1 s.
        if (itemData.lastUseTime > 0)
        {
            if ((Time.time - itemData.lastUseTime) > itemData.reUseDelay)
            {
                itemData.canBeUsed = true;
                itemData.lastUseTime = 0;
                EvaluateButton();
            }
            else
            {
                ActionButton.interactable = false;
            }
        }
        // The refresh price is read again every frame as a string, so the cost label and button
        // follow it without any event.
        if (itemData.Type == ShopItemType.AbilityRefresh)
        {
            itemData.Cost = Singleton<GameManager>.Instance.GameVariables.GetCooldownResetCost().ToString();
            EvaluateButton();
        }
    }

    public void SetParams(ShopItem data)
    {
        itemData = data;
        // A row bound again gives its previous effect back to the pool first.
        if (uiEffect != null)
        {
            PoolManager.Pools["UIPool"].Despawn(uiEffect.transform);
            uiEffect = null;
        }
        if (itemData.uiEffect != null)
        {
            var obj = PoolManager.Pools["UIPool"].Spawn(itemData.uiEffect.transform);
            // Parented under the row and moved last among its siblings so it draws over the row's
            // other UI; rotation and scale follow the prefab.
            obj.SetParent(this.transform);
            obj.SetAsLastSibling();
            obj.rotation = itemData.uiEffect.transform.rotation;
            obj.localScale = itemData.uiEffect.transform.localScale;
            obj.GetComponent<RectTransform>().anchoredPosition = itemData.uiEffectPosition;
            uiEffect = obj.GetComponent<ParticleSystem>();
            uiEffect.Play(true);
        }

        // Each subscription is taken off before it is added, so binding the same row twice still
        // runs each handler once.
        Singleton<CurrencyManager>.Instance.Crystals.OnCurrencyChangedEvent -= this.EvaluateButton;
        Singleton<CurrencyManager>.Instance.Crystals.OnCurrencyChangedEvent += this.EvaluateButton;
        Language.LanguageChangeEvent -= UpdatePanelText;
        Language.LanguageChangeEvent += UpdatePanelText;
        EvaluateButton();
    }

    public void BuyItem()
    {
        if (OnShopItemUsedEvent != null)
        {
            OnShopItemUsedEvent();
        }
        // ForceEnabled is passed once and then cleared, so a forced use set by
        // UpdateForGoldShipMent covers only this purchase.
        itemData.UseItem(false, itemData.ForceEnabled);
        itemData.ForceEnabled = false;
        EvaluateButton();

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
    }

    public void EvaluateButton()
    {
        if (itemData == null)
        {
            return;
        }

        UpdatePanelText();

        // Only these four types parse Cost, needing canBeUsed and a price above 0; int.Parse
        // throws on text that is not a whole number, so their Cost must be an integer string,
        // while other types such as the SKU rows may hold any text.
        switch (itemData.Type)
        {
            case ShopItemType.GoldBurst:
            case ShopItemType.AbilityRefresh:
            case ShopItemType.EnemyKiller:
            case ShopItemType.AutoTapper:
                ActionButton.interactable = itemData.canBeUsed && int.Parse(itemData.Cost) > 0;
                break;
            default:
                ActionButton.interactable = true;
                break;
        }

        bg.sprite = ActionButton.interactable ? Singleton<UIManager>.Instance.bottomPanel.activeTab : Singleton<UIManager>.Instance.bottomPanel.inactiveTab;
    }

    public void UpdateForGoldShipMent(int lvl)
    {
        // Only marks the item for a forced use on the next BuyItem and redraws the text; the
        // button state is not re-evaluated here.
        itemData.ForceEnabled = true;
        UpdatePanelText();
    }

    private void UpdatePanelText()
    {
        icon.sprite = itemData.Icon;
        nameTxt.text = Language.Get(itemData.ItemName);
        descTxt.text = Language.Get(itemData.Description);

        // The font is reset on every call because the SKU branch swaps it, and a row rebound to
        // another type would otherwise keep that font.
        costTxt.font = Singleton<ShopManager>.Instance.anitaAsset;

        switch (itemData.Type)
        {
            case ShopItemType.GoldBurst:
                if (Singleton<QuestManager>.Instance.GoldShipmentFTUE_isActive)
                {
                    costTxt.text = Language.Get("INFO_FREE");
                }
                else
                {
                    costTxt.text = "<sprite=0>" + itemData.Cost;
                }
                buyTxt.text = Language.Get("INFO_USE");
                // Each X in the description text is replaced by the current enemy ship gold value
                // times GoldBurstMultiplier, formatted by DoubleToFormattedString.
                descTxt.text = Language.Get(itemData.Description).Replace("X", (Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue() * Singleton<GameManager>.Instance.Config.GameConstants.GoldBurstMultiplier).DoubleToFormattedString());
                break;
            case ShopItemType.AbilityRefresh:
            case ShopItemType.EnemyKiller:
            case ShopItemType.AutoTapper:
                // A zero price shows no cost and the SHOP_ABILITY_MSG label instead of a use
                // prompt.
                if (int.Parse(itemData.Cost) > 0)
                {
                    costTxt.text = "<sprite=0>" + itemData.Cost;
                    buyTxt.text = Language.Get("INFO_USE");
                }
                else
                {
                    costTxt.text = string.Empty;
                    buyTxt.text = Language.Get("SHOP_ABILITY_MSG");
                }
                break;
            case ShopItemType.SKU1:
            case ShopItemType.SKU2:
            case ShopItemType.SKU3:
            case ShopItemType.SKU4:
            case ShopItemType.SKU5:
            case ShopItemType.SKU6:
                costTxt.font = Singleton<ShopManager>.Instance.calibiriAsset;
                costTxt.text = "<b>" + itemData.Cost + "</b>";
                buyTxt.text = Language.Get("INFO_PURCHASE");
                break;
            case ShopItemType.RestorePurchases:
                costTxt.text = string.Empty;
                buyTxt.text = Language.Get("INFO_RESTORE");
                break;
            default:
                buyTxt.text = Language.Get("INFO_BUY");
                break;

        }
    }
}
