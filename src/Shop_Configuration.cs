/*
 * Defines the shop config asset and its item record with name, description, type, icon, UI effect,
 * cost and reuse delay.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopConfig : ScriptableObject
{
	public List<ShopItemData> ShopItems;

    public ShopConfig() {
        ShopItems = new List<ShopItemData>();
        // Builds 11 default entries, one per ShopItemType value from 0 to 10, naming each after
        // its enum value with a matching description.
        for (int i = 0; i < 11; i++) {
            var shopItemdata = new ShopItemData();
            shopItemdata.Type = (ShopItemType)i;
            shopItemdata.ItemName = shopItemdata.Type.ToString();
            shopItemdata.Description = shopItemdata.ItemName + " Description";
            // Cost is a string, so the default is the text "0" rather than a number.
            shopItemdata.Cost = "0";
            ShopItems.Add(shopItemdata);
        }
    }
}

[System.Serializable]
public class ShopItemData {
	public string ItemName;
	public string Description;
	public ShopItemType Type;
	public Sprite Icon;
    public GameObject uiEffect;
    public Vector2 uiEffectPosition;
    public string Cost;
	public float reUseDelay;
}
