/*
 * Scripted shop-item quest. While Listening it waits until the enemy level reaches 500, then hides
 * the tabs, shows the overlay and becomes Ready. Once active it prepares the gold-burst shop item
 * and brings the bottom panel on screen. After the panel's tween ends, it highlights the next
 * control to press: the dock button, then the shop tab, then the gold burst action button. Each
 * highlight that waits on a UI change subscribes a one-shot handler that re-runs
 * Add_FTUE_Instruction, and finishing restores the tabs, releases the pause and clears the
 * overlay.
 */
using System.Collections;
using UnityEngine;

public class SQ_FTUE_GoldShipment : Q_UseShopItem
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();
        Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent += LevelChanged;
    }

    private void LevelChanged(int amt)
    {
        // This reads CurrentLevel rather than the event argument. The handler removes itself at
        // the first level at or above 500, so Ready is set only once.
        if (Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel >= 500)
        {
            Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent -= LevelChanged;
            QuestManager.Instance.jeeves.DisappearTabs();
            QuestManager.Instance.bgOverlay.ShowOverlay();
            CurrentState = QuestState.Ready;
        }
    }

    protected override void StartQuest()
    {
        // The base call runs first, which subscribes to the item's use event and saves.
        base.StartQuest();
        QuestManager.Instance.EnableCurrentTab();
        QuestManager.Instance.jeeves.DisappearTabs();
        QuestManager.Instance.bgOverlay.ShowOverlay();
        ShopManager.Instance.GetItem(ShopItemType.GoldBurst).UIComponent.UpdateForGoldShipMent(0);
        StartCoroutine(WaitForBottomPanel());
    }

    IEnumerator WaitForBottomPanel()
    {
        if (!UIManager.Instance.bottomPanel.isOnScreen)
        {
            UIManager.Instance.bottomPanel.GetIn();
        }
        // Both waits must pass, so the highlight is added only once the panel is on screen and has
        // stopped moving.
        yield return new WaitUntil(() => UIManager.Instance.bottomPanel.isOnScreen);
        yield return new WaitUntil(() => !UIManager.Instance.bottomPanel.isTweening);
        Add_FTUE_Instruction();
    }

    protected override void FinishQuest()
    {
        base.FinishQuest();
        QuestManager.Instance.EnableQuestTabs();
        QuestManager.Instance.jeeves.AppearTabs();
        GameManager.Instance.StopPausing(this);
        QuestManager.Instance.bgOverlay.RemoveAll();
        QuestManager.Instance.bgOverlay.Hide();
    }

    void DockOpened()
    {
        // Re-runs the instruction after the panel state changes, then removes itself so it fires
        // once.
        Add_FTUE_Instruction();
        BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
    }

    void MenuStateChanged()
    {
        Add_FTUE_Instruction();
        MenuTab.OnMenuStateChangedEvent -= MenuStateChanged;
    }

    void Add_FTUE_Instruction()
    {
        if (BottomPanel.IsOpen)
        {
            if (UIManager.Instance.bottomPanel.menuBtns.selectedTab != Tab.Shop)
            {
                // Subscribing first means the tab change re-runs this method, which then
                // highlights the gold burst button.
                MenuTab.OnMenuStateChangedEvent += MenuStateChanged;
                QuestManager.Instance.bgOverlay.Duplicate(UIManager.Instance.bottomPanel.menuBtns.GetButton(Tab.Shop).gameObject);
            }
            else
            {
                QuestManager.Instance.bgOverlay.Duplicate(ShopManager.Instance.GetItem(ShopItemType.GoldBurst).UIComponent.ActionButton.gameObject, true);
            }
        }
        else
        {
            // The dock button is highlighted first, and DockOpened continues with the next step.
            QuestManager.Instance.bgOverlay.Duplicate(QuestManager.Instance.dockBtn);
            BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
        }
    }
}
