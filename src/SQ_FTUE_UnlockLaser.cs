/*
 * Guides the player to unlock the laser once the LevelMainShip3 quest is complete and the player
 * ship is at level 50 or above. Activation takes whichever path applies: ready now, wait for level
 * changes, or wait for that quest's dismissal and then for the level. ReadyQuest discards the
 * quest if the laser is already unlocked and otherwise pauses. After the start, the usual dock,
 * Ship tab and target walk highlights the laser's upgrade button. Closing shows the overlay and
 * saves data.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SQ_FTUE_UnlockLaser : Q_UnlockAbility
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();

        //Skip quest if done already
        if (Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.LevelMainShip3))
        {
            // Below level 50, each level change is checked by AdditionalTrigger; at 50 or above
            // the quest is readied at once.
            if (Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel < 50)
                Singleton<GameManager>.Instance.PlayerShipObject.LevelData.LevelChangedEvent += AdditionalTrigger;
            else
                ReadyQuest();
        }
        else {
            QuestBase.OnQuestDismissed += this.QuestDone;
        }
    }

    void AdditionalTrigger()
    {
        // At 49 nothing happens; the change that reaches 50 or more detaches the handler and
        // readies the quest.
        if (Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel >= 50)
        {
            Singleton<GameManager>.Instance.PlayerShipObject.LevelData.LevelChangedEvent -= AdditionalTrigger;
            ReadyQuest();
        }
    }

    void ReadyQuest()
    {
        // An unlocked laser means the step is done, so the quest is discarded without a pause.
        if (Singleton<AbilityManager>.Instance.LaserAbility.IsUnlocked)
        {
            this.CurrentState = QuestState.Discarded;
        }
        else {
            this.CurrentState = QuestState.Ready;
            Singleton<GameManager>.Instance.RequestPause(this);
        }
    }

    protected override void GoToPressed()
    {
        // Opens the dock and clears overlay copies; if the dock is already open, the press does
        // nothing here.
        if (!BottomPanel.IsOpen)
        {
            Singleton<UIManager>.Instance.bottomPanel.Show();
            Singleton<QuestManager>.Instance.bgOverlay.RemoveAll();
        }
    }

    private void QuestDone(QuestBase quest)
    {
        if (quest.ID != (int)ScriptedQuestType.LevelMainShip3)
            return;

        // The quest-13 path keeps the level-50 requirement used on the other path: AdditionalTrigger
        // readies the quest now at level 50 or above, else on the level change that reaches it.
        Singleton<GameManager>.Instance.PlayerShipObject.LevelData.LevelChangedEvent += AdditionalTrigger;
        AdditionalTrigger();

        // Detached only after the matching quest arrives.
        QuestBase.OnQuestDismissed -= this.QuestDone;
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
        // Add_FTUE_Instruction reads BottomPanel.IsOpen and the selected tab, so it runs only once
        // the panel has stopped moving.
        yield return new WaitUntil(() => !Singleton<UIManager>.Instance.bottomPanel.isTweening);

        Add_FTUE_Instruction();
    }

    protected override void FinishQuest()
    {
        base.FinishQuest();
        Singleton<QuestManager>.Instance.bgOverlay.ShowOverlay();
        Singleton<GameManager>.Instance.StopPausing(this);
    }

    protected override void CloseQuest()
    {
        base.CloseQuest();
        Singleton<QuestManager>.Instance.bgOverlay.ShowOverlay();
        // Data is saved on close, after the overlay is shown.
        Singleton<SaveHandler>.Instance.SaveData(true);
    }

    #region Drone Added Aftermath

    void DockOpened()
    {
        // If the dock is still closed, the handler is attached again, and the removal below leaves
        // a single copy.
        Add_FTUE_Instruction();
        BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
    }

    void MenuStateChanged()
    {
        Add_FTUE_Instruction();
        MenuTab.OnMenuStateChangedEvent -= MenuStateChanged;
    }

    #endregion

    void Add_FTUE_Instruction()
    {
        if (BottomPanel.IsOpen) //For dock open, check for which menu is open
        {
            //Ship is open
            if (Singleton<UIManager>.Instance.bottomPanel.menuBtns.selectedTab != Tab.Ship)
            {
                MenuTab.OnMenuStateChangedEvent += MenuStateChanged;
                Singleton<QuestManager>.Instance.bgOverlay.Duplicate(Singleton<UIManager>.Instance.bottomPanel.menuBtns.GetButton(Tab.Ship).gameObject);
            }
            else
            {
                // Last step: the laser's upgrade action button is highlighted and no handler is
                // attached.
                Singleton<QuestManager>.Instance.bgOverlay.Duplicate(Singleton<AbilityManager>.Instance.LaserAbility.UpgradeStrip.ActionButton.gameObject);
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
