/*
 * Guides the player to unlock the Quadrupo fleet ship after the HarvestGold quest, at once if that
 * quest is complete, otherwise when its dismissal arrives. ReadyQuest discards the quest if
 * ShipToCheck is at level 1 or more, and otherwise readies it and pauses. After the start, it
 * waits for the bottom panel and walks the player from the dock button to the Fleet tab to the
 * ship's action button. After the tab step, it waits for the menu to stop scrolling before
 * checking again. FinishQuest releases the pause.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SQ_FTUE_UnlockQuadrupo : Q_UnlockFleetShip
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();

        if (Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.HarvestGold))
        {
            ReadyQuest();
        }
        else
        {
            QuestBase.OnQuestDismissed += this.QuestDone;
        }
    }

    private void QuestDone(QuestBase quest)
    {
        // Other quests are ignored, and the handler stays attached until HarvestGold is dismissed.
        if (quest.ID != (int)ScriptedQuestType.HarvestGold)
            return;

        ReadyQuest();

        QuestBase.OnQuestDismissed -= this.QuestDone;
    }

    void ReadyQuest()
    {
        // Level 0 readies the quest and pauses; level 1 or more discards it with a log line and no
        // pause.
        if((int)ShipToCheck.LevelData.CurrentLevel >= 1)
        {
            Debug.Log("Unlock Quadrupo quest skipped");
            this.CurrentState = QuestState.Discarded;
        }
        else
        {
            this.CurrentState = QuestState.Ready;
            Singleton<GameManager>.Instance.RequestPause(this);
        }
    }

    protected override void StartQuest()
    {
        base.StartQuest();
        Singleton<QuestManager>.Instance.EnableCurrentTab();
        StartCoroutine(WaitForBottomPanel());
    }

    IEnumerator WaitForBottomPanel()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
            Singleton<UIManager>.Instance.bottomPanel.GetIn();

        yield return new WaitUntil(() => Singleton<UIManager>.Instance.bottomPanel.isOnScreen);
        // isOnScreen can be true while the panel is still moving, so the tween is waited out too.
        yield return new WaitUntil(() => !Singleton<UIManager>.Instance.bottomPanel.isTweening);

        Add_FTUE_Instruction();
    }

    protected override void FinishQuest()
    {
        base.FinishQuest();
        Singleton<QuestManager>.Instance.EnableQuestTabs();
        Singleton<GameManager>.Instance.StopPausing(this);
    }

    #region Drone Added Aftermath

    void DockOpened()
    {
        // If the dock is still closed, the handler is attached a second time and the removal below
        // leaves one copy.
        Add_FTUE_Instruction();
        BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
    }

    void MenuStateChanged()
    {
        //Added so Fleet button will be shown.
        MenuTab.OnMenuStateChangedEvent -= MenuStateChanged;
        // The handler is removed before the coroutine starts, so if the next check attaches it
        // again only that copy remains.
        StartCoroutine(WaitToScroll());
    }

    IEnumerator WaitToScroll()
    {
        // Switching to the Fleet tab may scroll the menu, so the check waits until scrolling stops
        // and the buttons have settled.
        yield return new WaitUntil(() => !Singleton<UIManager>.Instance.bottomPanel.menuBtns.isScrolling);
        Add_FTUE_Instruction();
    }

    #endregion

    void Add_FTUE_Instruction()
    {
        if (BottomPanel.IsOpen) //For dock open, check for which menu is open
        {
            //Fleet is open
            if (Singleton<UIManager>.Instance.bottomPanel.menuBtns.selectedTab != Tab.Fleet)
            {
                MenuTab.OnMenuStateChangedEvent += MenuStateChanged;
                Singleton<QuestManager>.Instance.bgOverlay.Duplicate(Singleton<UIManager>.Instance.bottomPanel.menuBtns.GetButton(Tab.Fleet).gameObject);
            }
            else
            {
                // Final step: the ship's action button is highlighted and no handler is attached.
                Singleton<QuestManager>.Instance.bgOverlay.Duplicate(ShipToCheck.UIComponent.ActionButton.gameObject, true);
            }
        }
        else
        {
            //Create the indicator
            Singleton<QuestManager>.Instance.bgOverlay.Duplicate(Singleton<QuestManager>.Instance.dockBtn);
            //Wait until bottom dock opens before triggering condition
            BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
        }
    }
}
