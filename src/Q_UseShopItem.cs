/*
 * Counts uses of one shop item, which is given as the first custom-data entry. SetParams stores
 * the item and attaches GoTo only when custom data is present. StartQuest subscribes to the item's
 * UI use event, and each use adds one to Amount before QuestTrigger compares it with Target.
 * Close, Finish and Discard remove the subscription through the same UI component. GoTo steps
 * through the dock, then the shop tab, then the item itself, re-entering itself through one-shot
 * handlers.
 */
using UnityEngine;

public class Q_UseShopItem : QuestBase
{
    public ShopItem shopItemToCheck;

    public override void SetParams(QuestData questData, params object[] customData)
    {
        if (customData.Length > 0)
        {
            shopItemToCheck = customData[0] as ShopItem;
            OnGoToPressed += GoToPressed;
        }
        base.SetParams(questData, customData);
    }

    void GoToPressed()
    {
        if (BottomPanel.IsOpen)
        {
            if (UIManager.Instance.bottomPanel.menuBtns.selectedTab != Tab.Shop)
            {
                // Subscribing before the tab change means MenuStateChanged re-runs this method
                // once the shop tab is shown. That pass then scrolls to the item and shows the
                // pointer.
                MenuTab.OnMenuStateChangedEvent += MenuStateChanged;
                QuestManager.Instance.bgOverlay.RemoveAll();
                UIManager.Instance.bottomPanel.menuBtns.SelectButton(Tab.Shop, false);
            }
            else
            {
                UIManager.Instance.bottomPanel.menuBtns.ScrollToElement(shopItemToCheck.UIComponent.GetComponent<RectTransform>());
                QuestManager.Instance.ShowPointer(shopItemToCheck.UIComponent.ActionButton.GetComponent<RectTransform>());
            }
        }
        else
        {
            UIManager.Instance.bottomPanel.Show();
            QuestManager.Instance.bgOverlay.RemoveAll();
            // Once the panel reports a state change, DockOpened re-runs this method to continue
            // with the tab step.
            BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
        }
    }

    void DockOpened()
    {
        BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
        GoToPressed();
    }

    void MenuStateChanged()
    {
        MenuTab.OnMenuStateChangedEvent -= MenuStateChanged;
        GoToPressed();
    }

    protected override void StartQuest()
    {
        // This requires shopItemToCheck to have been set by SetParams. With empty custom data it
        // is still null at this point.
        shopItemToCheck.UIComponent.OnShopItemUsedEvent += ShopItemUsed;
        base.StartQuest();
    }

    void ShopItemUsed()
    {
        Amount++;
        QuestTrigger();
    }

    protected override void CloseQuest()
    {
        shopItemToCheck.UIComponent.OnShopItemUsedEvent -= ShopItemUsed;
        base.CloseQuest();
    }

    protected override void FinishQuest()
    {
        shopItemToCheck.UIComponent.OnShopItemUsedEvent -= ShopItemUsed;
        base.FinishQuest();
    }

    protected override void DiscardQuest()
    {
        shopItemToCheck.UIComponent.OnShopItemUsedEvent -= ShopItemUsed;
        base.DiscardQuest();
    }
}
