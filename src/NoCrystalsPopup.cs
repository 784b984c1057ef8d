/*
 * Popup holding references to two shop item bars, the min and max SKU offers, with no behaviour of
 * its own.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class NoCrystalsPopup : Popup
{
    public ShopItemBar MinSKUBar,  MaxSKUBar;
}
