/*
 * Wraps the PlayPhone plugin for store setup and in-app purchases. InitializePlayPhone registers
 * plugin and billing handlers before Plugin.Init, and on init success the product list is fetched
 * so its localized prices can be copied into PurchaseManager's IAP entries and the matching
 * ShopManager items. A purchase calls Billing.Purchase, consumes the order on success, and once
 * consumption succeeds shows the credit effect with the quantity stored from the purchase; errors
 * and cancels hide the processing UI. Plugin tracking is raised and lowered around pause, resume
 * and quit. ProductData and ProductList are plain serializable data holders.
 */
using PlayPhone;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public class PlayPhoneManager : Singleton<PlayPhoneManager>
{
    /// <summary>
    /// Grows with every restored purchase for the life of this object and is only read for logging.
    /// </summary>
    private readonly List<PlayPhone.Billing.PurchaseDetails> restoredPurchaseDetails = new List<PlayPhone.Billing.PurchaseDetails>();

    /// <summary>
    /// Carries the quantity from BillingSuccess to ConsumeSuccess; it is reset to 0 at init and at
    /// each purchase start, so a consume without a prior success credits 0.
    /// </summary>
    private int rewardForCurrentPurchase;

    public void InitializePlayPhone()
    {
        Plugin.IncrementTracking();

        // Each call adds these handlers again, and C# events invoke a handler once per
        // registration.
        Plugin.OnInit += InitSuccess;
        Plugin.OnInitError += InitError;

        Billing.OnSuccess += BillingSuccess;
        Billing.OnError += BillingError;
        Billing.OnCancel += BillingCancel;
        Billing.OnConsumeSuccess += ConsumeSuccess;
        Billing.OnConsumeError += ConsumeError;
        Billing.OnRestore += OnRestore;

        Plugin.Init();
        rewardForCurrentPurchase = 0;
    }

    public void PurchaseItem(string productID)
    {
        Debug.Log("Trying to purchase " + productID);
        rewardForCurrentPurchase = 0;
        // Shown here; the error, cancel and consume-error paths hide processing through
        // PurchaseManager.HideProcesssing.
        Singleton<UIManager>.Instance.AdTintPanel.Show();
        PlayPhone.Billing.Purchase(productID);
    }

    public void RestorePurchases()
    {
        Billing.RestorePurchases();
    }

    private void OnApplicationQuit()
    {
        Plugin.DecrementTracking();
    }

    private void InitSuccess()
    {
        Plugin.ShowIcon();
        Plugin.GetLaunchScreen();
        Debug.Log("Play Phone Init Success");
        // The products handler is subscribed only after a successful init, just before the data is
        // requested.
        Plugin.OnInAppProducts += OnInAppProductsRecieved;
        Plugin.GetInAppProductsData();
    }

    private void OnInAppProductsRecieved(string obj)
    {
        Debug.Log("In-App Products : " + obj);
        var rootNode = SimpleJSON.JSON.Parse(obj);

        foreach (var node in rootNode.Children)
        {
            // Products are matched by item_id against ProductID; an unmatched id returns from the
            // whole method, skipping later products and ShopManager.ResetParams.
            var data = Singleton<PurchaseManager>.Instance.IAPList.Find(iap => iap.ProductID == node["item_id"].Value.ToString());

            if(data == null)
            {
                Debug.LogError(node["item_id"].ToString() + "Corresponding IAP not found!");
                return;
            }

            data.Cost = node["localized_price"].Value.ToString();

            var currentShopItem = new ShopItem();

            // Each IAP type maps to one shop slot, Shard to SKU1 through Trove to SKU6; a type
            // outside these cases keeps the fresh ShopItem, so no shop entry receives the price.
            switch (data.Type)
            {
                case IAPType.Shard:
                    currentShopItem = Singleton<ShopManager>.Instance.ShopItems.Find(shopItem => shopItem.Type == ShopItemType.SKU1);
                    break;
                case IAPType.Set:
                    currentShopItem = Singleton<ShopManager>.Instance.ShopItems.Find(shopItem => shopItem.Type == ShopItemType.SKU2);
                    break;
                case IAPType.Bundle:
                    currentShopItem = Singleton<ShopManager>.Instance.ShopItems.Find(shopItem => shopItem.Type == ShopItemType.SKU3);
                    break;
                case IAPType.Pile:
                    currentShopItem = Singleton<ShopManager>.Instance.ShopItems.Find(shopItem => shopItem.Type == ShopItemType.SKU4);
                    break;
                case IAPType.Cache:
                    currentShopItem = Singleton<ShopManager>.Instance.ShopItems.Find(shopItem => shopItem.Type == ShopItemType.SKU5);
                    break;
                case IAPType.Trove:
                    currentShopItem = Singleton<ShopManager>.Instance.ShopItems.Find(shopItem => shopItem.Type == ShopItemType.SKU6);
                    break;
            }

            if (currentShopItem != null)
            {
                currentShopItem.Cost = data.Cost;
            }
        }

        Singleton<ShopManager>.Instance.ResetParams();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Tracking goes down on pause and back up on resume, pairing with the increment in
        // InitializePlayPhone and the decrement on quit.
        if (pauseStatus)
        {
            Plugin.DecrementTracking();
        }
        else
        {
            Plugin.IncrementTracking();
        }
    }

    private void InitError(string error)
    {
        Debug.Log("Play Phone Init Error : " + error);
    }

    private void BillingSuccess(PlayPhone.Billing.PurchaseDetails details)
    {
        Debug.Log("Purchased: " + details.Name);
        // The reward is credited only after the order is consumed; ConsumeSuccess reads the
        // quantity stored on the next line.
        Billing.Consume(details.OrderId);
        rewardForCurrentPurchase = details.Quantity;
    }

    private void BillingError(string error)
    {
        Debug.Log("Play Phone Billing Error : " + error);
        StartCoroutine(Singleton<PurchaseManager>.Instance.HideProcesssing());
    }

    private void BillingCancel()
    {
        Debug.Log("Play Phone Billing Cancelled");
        StartCoroutine(Singleton<PurchaseManager>.Instance.HideProcesssing());
    }

    private void ConsumeSuccess(string orderId)
    {
        Debug.Log("Consumed: " + orderId);
        StartCoroutine(Singleton<PurchaseManager>.Instance.ShowCreditVFX(rewardForCurrentPurchase));
    }

    private void ConsumeError(string orderId, string error)
    {
        Debug.Log("Error: " + error);
        StartCoroutine(Singleton<PurchaseManager>.Instance.HideProcesssing());
    }

    private void OnRestore(PlayPhone.Billing.PurchaseDetails purchaseDetails)
    {
        restoredPurchaseDetails.Add(purchaseDetails);
        // Logs the whole accumulated list each time, not just the newest entry.
        var purchases = restoredPurchaseDetails.Select(p => string.Format("{0}(id={1})", p.Name, p.ItemId)).ToArray();
        Debug.Log("Restored: " + string.Join(", ", purchases));
    }
}

[Serializable]
public class ProductData
{
    public string id;
    public string app_id;
    public string pName;
    public string description;
    public string icon;
    public string sub;
    public string sub_period;
    public int upgrade;
    public int durable;
    public int credits;
    public int bonus;
    public string pType;
    public string productID;
    public string localizedPrice;
    public string sortPrice;
    public string currencyCode;
    public string price;
}

[Serializable]
public class ProductList
{
    private ProductData p1;
    private ProductData p2;

    public ProductList()
    {
    }
}
