/*
 * Boss-kill quest readied, with a pause, when FTUE_LevelUpShip is dismissed. On start it sets the
 * reward to twice the enemy's multiplied gold, refreshes the reward text and releases the pause.
 */
using UnityEngine;

[System.Serializable]
public class SQ_KillBoss : Q_KillEnemy
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();
        QuestBase.OnQuestDismissed += this.QuestDone;
    }

    protected override void StartQuest()
    {
        // For example, an enemy worth 150 gold gives a reward of 300.
        reward = Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldWithMultiplier() * 2d;
        UIComponent.UpdateRewardTxt();
        Singleton<GameManager>.Instance.StopPausing(this);
        base.StartQuest();
    }

    private void QuestDone(QuestBase quest)
    {
        if (quest.ID != (int)ScriptedQuestType.FTUE_LevelUpShip)
            return;

        this.CurrentState = QuestState.Ready;

        QuestBase.OnQuestDismissed -= this.QuestDone;

        Singleton<GameManager>.Instance.RequestPause(this);
    }
}
