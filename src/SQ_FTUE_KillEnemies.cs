/*
 * Scripted kill quest. If the Tap scripted quest is already done when it starts listening, it
 * becomes Ready at once. Otherwise it waits for the first enemy kill, requests a pause, and
 * becomes Ready when a quest is next dismissed. Activation enables the current tab, and finishing
 * restores the quest tabs and releases the pause.
 */
using UnityEngine;

public class SQ_FTUE_KillEnemies : Q_KillEnemy
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();
        if (QuestManager.Instance.isScriptedQuestComplete(ScriptedQuestType.Tap))
        {
            ReadyQuest();
        }
        else
        {
            EnemyShipManager.Instance.EnemyKilledEvent += EnemyKilled;
        }
    }

    protected override void StartQuest()
    {
        base.StartQuest();
        QuestManager.Instance.EnableCurrentTab();
    }

    protected override void CloseQuest()
    {
        base.CloseQuest();
        QuestManager.Instance.ShowQuestMessage();
    }

    protected override void FinishQuest()
    {
        base.FinishQuest();
        QuestManager.Instance.EnableQuestTabs();
        GameManager.Instance.StopPausing(this);
    }

    void EnemyKilled()
    {
        GameManager.Instance.RequestPause(this);
        EnemyShipManager.Instance.EnemyKilledEvent -= EnemyKilled;
        // OnQuestDismissed is static, so the next dismissal of any quest readies this one.
        OnQuestDismissed += FirstDone;
    }

    void FirstDone(QuestBase quest)
    {
        ReadyQuest();
        OnQuestDismissed -= FirstDone;
    }

    void ReadyQuest()
    {
        CurrentState = QuestState.Ready;
        // Releases the pause requested in EnemyKilled. On the Tap-complete path, no pause was
        // requested by this quest.
        GameManager.Instance.StopPausing(this);
    }
}
