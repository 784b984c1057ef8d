/*
 * Builds the shop from ShopConfig at Init: each config entry except RestorePurchases becomes a
 * runtime ShopItem with its own instantiated ShopItemBar under shopItemHolder. The SKU1 and SKU6
 * items are also bound to the min and max bars of the no-crystals popup. ResetParams pushes each
 * item back into its bar, and GetItem finds an item by type.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ShopManager : Singleton<ShopManager>
{
    public ShopConfig Config;

    public ShopItemBar shopStripPrefab;
    public Transform shopItemHolder;

    public Transform effectsHolder;
    public SuperLaser OneShotVFX;
    public CoinSpawner coinShowerVFX;
    public ImplodingEmitter crystalExplosionEffect;

    public TMP_FontAsset calibiriAsset;
    public TMP_FontAsset anitaAsset;

    [ReadOnly]
    public List<ShopItem> ShopItems;

    public void Init()
    {
        ShopItems = new List<ShopItem>();

        ShopItemBar ItemBar;

        foreach (var item in Config.ShopItems)
        {
            // RestorePurchases gets no ShopItem, so GetItem returns null for that type.
            if (item.Type == ShopItemType.RestorePurchases)
            {
                continue;
            }
            
            // A new ShopItem is built from the config fields, so runtime data such as UIComponent
            // is set on the copy, not on the config entry.
            var shopItem = new ShopItem
            {
                ItemName = item.ItemName,
                Description = item.Description,
                Type = item.Type,
                Icon = item.Icon,
                uiEffect = item.uiEffect,
                uiEffectPosition = item.uiEffectPosition,
                Cost = item.Cost,
                reUseDelay = item.reUseDelay
            };

            ShopItems.Add(shopItem);

            var shopItemGo = Object.Instantiate(shopStripPrefab.gameObject, Vector3.zero, Quaternion.identity, shopItemHolder);
            // Each new bar goes last, so the bars follow the config order.
            shopItemGo.transform.SetAsLastSibling();
            ItemBar = shopItemGo.GetComponent<ShopItemBar>();
            shopItem.UIComponent = ItemBar;
            ItemBar.SetParams(shopItem);

           
            // SKU1 and SKU6 appear both in the shop list and in the no-crystals popup.
            if (item.Type == ShopItemType.SKU1)
            {
                PopUpManager.Instance.noCrystalsPopup.MinSKUBar.SetParams(shopItem);
                PopUpManager.Instance.noCrystalsPopup.MinSKUBar.EvaluateButton();
            }

            else if (item.Type == ShopItemType.SKU6)
            {
               
                PopUpManager.Instance.noCrystalsPopup.MaxSKUBar.SetParams(shopItem);
                PopUpManager.Instance.noCrystalsPopup.MaxSKUBar.EvaluateButton();
            }
            
        }
    }

    public void ResetParams()
    {
        foreach (var item in ShopItems)
        {
            if (item.UIComponent != null)
            {
                item.UIComponent.SetParams(item);
            }
        }
    }

    public ShopItem GetItem(ShopItemType type)
    {
        // List.Find returns the first item of that type, or null if there is none.
        return ShopItems.Find(x => x.Type == type);
    }
}
