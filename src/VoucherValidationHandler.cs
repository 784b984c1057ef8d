/*
 * Redeems a voucher code. With no network, it shows a message and hides the tint panel. A code
 * that matches the login handler's voucher password enables the debug panel trigger. Any other
 * code goes to PlayFab RedeemCoupon. On success, GiveGems plays a crystal effect for each granted
 * item and consumes one unit of it. Known coupon errors map to localized messages. Every path ends
 * by hiding AdTintPanel, with true for success and false for failure.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System;

public class VoucherValidationHandler : Singleton<VoucherValidationHandler>
{
    public void RedeemVoucher(string voucherCode)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<PopUpManager>.Instance.voucherPopup.UpdateMessage(Language.Get("POPUP_INTERNET_TITLE"));
            Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
            return;
        }

        //Easter egg- ^_-
        if(Singleton<LoginHandler>.Instance.VoucherPassword != null && Singleton<LoginHandler>.Instance.VoucherPassword != string.Empty && Singleton<LoginHandler>.Instance.VoucherPassword == voucherCode)
        {
            Singleton<UIManager>.Instance.DebugPanelTrigger.enabled = true;
            Singleton<UIManager>.Instance.DebugPanelTrigger.interactable = true;
            Singleton<UIManager>.Instance.AdTintPanel.Hide(true);
            return;
        }       

        // Catches only exceptions thrown while the request is built and sent; the success and
        // error callbacks run later, outside this block.
        try
        {
            var redeemCouponRequest = new RedeemCouponRequest();

            redeemCouponRequest.CouponCode = voucherCode;

            PlayFabClientAPI.RedeemCoupon(
                redeemCouponRequest,
                result =>
                {
                    // GiveGems runs once per granted item, keyed by its catalog item id; the
                    // instance id is what gets consumed.
                    if (result.GrantedItems.Count > 0)
                    {
                        foreach(ItemInstance inst in result.GrantedItems)
                        {
                            GiveGems(inst.ItemId, inst.ItemInstanceId);
                        }
                    }
                    Singleton<UIManager>.Instance.AdTintPanel.Hide(true);
                },
                error =>
                {
                    Debug.Log("Error while redeeming voucher: " + error.Error);

                    // Only not-found and already-redeemed codes change the popup message; any
                    // other error is only logged, and the popup keeps its current text.
                    if (error.Error == PlayFabErrorCode.CouponCodeNotFound)
                    {
                        Singleton<PopUpManager>.Instance.voucherPopup.UpdateMessage(Language.Get("VOUCHER_MSG_1"));
                    }
                    else if (error.Error == PlayFabErrorCode.CouponAlreadyRedeemed)
                    {
                        Singleton<PopUpManager>.Instance.voucherPopup.UpdateMessage(Language.Get("VOUCHER_MSG_2"));
                    }
                    Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
                }
            );
        }
        catch(Exception e)
        {
            Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
            Debug.Log("Exception handled during voucher redemption " + e.Message);
        }
    }

    void GiveGems(string itemID, string instanceID)
    {
        // Matches the granted catalog item id against the IAP product ids to find the reward
        // amount; if there is no match, a fixed 100 is used.
        var iapItem = Singleton<PurchaseManager>.Instance.IAPList.Find(item => item.ProductID == itemID);

        if (iapItem != null)
            Singleton<ShopManager>.Instance.crystalExplosionEffect.StartCoinsParticle((int)iapItem.Reward, 
                0);
        else
            Singleton<ShopManager>.Instance.crystalExplosionEffect.StartCoinsParticle(100, 0);

        // The effect plays before consumption is confirmed, and the consume result is only logged,
        // so a failed consume does not undo the visual reward.
        var cunsumeRequest = new ConsumeItemRequest
        {
            ConsumeCount = 1,
            ItemInstanceId = instanceID
        };

        PlayFabClientAPI.ConsumeItem(cunsumeRequest,
            result => 
            {
                Debug.Log("Coupon consumed");
            },
            error =>
            {
                Debug.Log("Error while consuming coupon: " + error.Error);
            }
        );
    }
}
