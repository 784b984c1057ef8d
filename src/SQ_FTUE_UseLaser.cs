/*
 * Teaches use of the laser after UnlockLaser. The quest readies when that quest is complete or
 * dismissed, unless the laser still has cooldown left. While it runs,
 * QuestManager.isActive_FTUE_UseLaser is true and an ability-used handler releases the pause.
 * FinishQuest, DiscardQuest and CloseQuest each clear the flag and detach that handler. The
 * instruction needs the dock closed: while it is open the dock button is highlighted until the
 * dock changes state. Then the laser's button is made interactable and highlighted.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SQ_FTUE_UseLaser : Q_ActivateAbility
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();

        if (Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.UnlockLaser))
        {
            // On this path the overlay is shown before readying; the QuestDone path does not show
            // it here.
            Singleton<QuestManager>.Instance.bgOverlay.ShowOverlay();
            ReadyQuest();
        }
        else {
            QuestBase.OnQuestDismissed += this.QuestDone;
        }
    }

    void ReadyQuest()
    {
        // Any remaining cooldown discards the quest without a pause; only a cooldown of 0 or less
        // leads to Ready.
        if (Singleton<AbilityManager>.Instance.LaserAbility.CurrentCooldownTime > 0)
        {
            this.CurrentState = QuestState.Discarded;
        }
        else
        {
            this.CurrentState = QuestState.Ready;
            Singleton<GameManager>.Instance.RequestPause(this);
        }
    }

    private void QuestDone(QuestBase quest)
    {
        if (quest.ID != (int)ScriptedQuestType.UnlockLaser)
            return;

        ReadyQuest();

        QuestBase.OnQuestDismissed -= this.QuestDone;
    }

    protected override void StartQuest()
    {
        base.StartQuest();
        // Set for the quest's run and cleared by each of the exit methods below.
        Singleton<QuestManager>.Instance.isActive_FTUE_UseLaser = true;
        AbilityToCheck.OnAbilityUsedEvent += AbilityUsed;
        StartCoroutine(WaitForBottomPanel());
    }

    IEnumerator WaitForBottomPanel()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
            Singleton<UIManager>.Instance.bottomPanel.GetIn();

        yield return new WaitUntil(() => Singleton<UIManager>.Instance.bottomPanel.isOnScreen);
        yield return new WaitUntil(() => !Singleton<UIManager>.Instance.bottomPanel.isTweening);

        Add_FTUE_Instruction();
    }

    protected override void FinishQuest()
    {
        Singleton<QuestManager>.Instance.isActive_FTUE_UseLaser = false;
        AbilityToCheck.OnAbilityUsedEvent -= AbilityUsed;
        Singleton<QuestManager>.Instance.EnableQuestTabs();
        base.FinishQuest();
    }

    protected override void DiscardQuest()
    {
        Singleton<QuestManager>.Instance.isActive_FTUE_UseLaser = false;
        AbilityToCheck.OnAbilityUsedEvent -= AbilityUsed;
        base.DiscardQuest();
    }

    protected override void CloseQuest()
    {
        Singleton<QuestManager>.Instance.isActive_FTUE_UseLaser = false;
        AbilityToCheck.OnAbilityUsedEvent -= AbilityUsed;
        base.CloseQuest();
    }

    void AbilityUsed()
    {
        // Only the pause is released here; the exit methods detach the handler.
        Singleton<GameManager>.Instance.StopPausing(this);
    }

    #region Drone Added Aftermath

    void DockClosed()
    {
        Add_FTUE_Instruction();
        BottomPanel.OnBottomPanelStateChangedEvent -= DockClosed;
    }

    #endregion

    void Add_FTUE_Instruction()
    {
        if (!BottomPanel.IsOpen) //For dock closed, highlight the ability button
        {
            // The laser button is made interactable before it is copied, so the player can press
            // it during this step.
            Singleton<AbilityManager>.Instance.LaserAbility.ButtonPanel.SelfButton.interactable = true;
            // Earlier copies, such as the dock button, are cleared before the laser button is
            // highlighted.
            Singleton<QuestManager>.Instance.bgOverlay.RemoveAll();
            Singleton<QuestManager>.Instance.bgOverlay.Duplicate(Singleton<AbilityManager>.Instance.LaserAbility.ButtonPanel.gameObject, true);
        }
        else
        {
            //Create the indicator
            Singleton<QuestManager>.Instance.bgOverlay.Duplicate(Singleton<QuestManager>.Instance.dockBtn);
            //Wait until bottom dock closes before triggering condition
            BottomPanel.OnBottomPanelStateChangedEvent += DockClosed;
        }

        // Runs after either branch, so the current tab is enabled on every check.
        Singleton<QuestManager>.Instance.EnableCurrentTab();
    }
}
