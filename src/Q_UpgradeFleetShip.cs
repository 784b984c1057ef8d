/*
 * Tracks perk unlocks on one fleet ship, which is passed in as the first custom-data entry.
 * SetParams stores the ship and attaches the GoTo handler. StartQuest subscribes to the ship's
 * perk event and seeds Amount: zero for Relative targets, or the ship's current perk count for
 * Absolute ones. Each unlock updates Amount the same way and calls QuestTrigger. GoTo walks the UI
 * one step at a time (open the bottom panel, select the fleet tab, scroll and point at the ship's
 * action button), re-entering GoToPressed through one-shot event handlers after each change.
 */
using UnityEngine;

[System.Serializable]
public class Q_UpgradeFleetShip : QuestBase
{
    public FleetShip ShipToCheck;

    public override void SetParams(QuestData questData, params object[] customData)
    {
        // With no custom data ShipToCheck stays null, no GoTo handler is attached and no perk
        // is counted (an Absolute target then needs a ship).
        if (customData.Length > 0)
        {
            ShipToCheck = customData[0] as FleetShip;
            OnGoToPressed += GoToPressed;
        }
        base.SetParams(questData, customData);
    }

    void GoToPressed()
    {
        if (BottomPanel.IsOpen)
        {
            if (UIManager.Instance.bottomPanel.menuBtns.selectedTab != Tab.Fleet)
            {
                // Subscribing before the tab switch lets MenuStateChanged re-run this method once
                // the fleet tab is selected; that pass takes the scroll-and-point branch.
                MenuTab.OnMenuStateChangedEvent += MenuStateChanged;
                QuestManager.Instance.bgOverlay.RemoveAll();
                UIManager.Instance.bottomPanel.menuBtns.SelectButton(Tab.Fleet);
            }
            else
            {
                UIManager.Instance.bottomPanel.menuBtns.ScrollToElement(ShipToCheck.UIComponent.GetComponent<RectTransform>());
                QuestManager.Instance.ShowPointer(ShipToCheck.UIComponent.ActionButton.GetComponent<RectTransform>());
            }
        }
        else
        {
            UIManager.Instance.bottomPanel.Show();
            QuestManager.Instance.bgOverlay.RemoveAll();
            BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
        }
    }

    void DockOpened()
    {
        // The handler removes itself before re-entering, so it fires once per request. The second
        // pass finds the panel open and moves on to the tab or ship step.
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
        if (ShipToCheck != null)
            ShipToCheck.OnPerkUnlockedEvent += PerkUnlocked;
        // Any target type other than Relative or Absolute leaves Amount at its previous value.
        switch (TargetType)
        {
            case QuestTargetType.Relative:
                Amount = 0;
                break;
            case QuestTargetType.Absolute:
                // Example: a ship with 2 perks and Target 3 starts at Amount 2. It completes as
                // soon as the event reports unlockedPerks of 3.
                Amount = ShipToCheck.unlockedPerks;
                break;
        }
        base.StartQuest();
    }

    void PerkUnlocked()
    {
        switch (TargetType)
        {
            case QuestTargetType.Relative:
                Amount++;
                break;
            case QuestTargetType.Absolute:
                // Absolute re-reads the ship's total instead of counting events, so Amount always
                // mirrors the ship's current count.
                Amount = ShipToCheck.unlockedPerks;
                break;
        }
        QuestTrigger();
    }

    protected override void CloseQuest()
    {
        if (ShipToCheck != null)
            ShipToCheck.OnPerkUnlockedEvent -= PerkUnlocked;
        base.CloseQuest();
    }

    protected override void FinishQuest()
    {
        if (ShipToCheck != null)
            ShipToCheck.OnPerkUnlockedEvent -= PerkUnlocked;
        base.FinishQuest();
    }
}
