/*
 * Scripted quest to level up the main ship, held back until the KillBoss scripted quest is done.
 * Activation readies it at once if KillBoss is already complete; otherwise it waits for KillBoss's
 * dismissal, readies then and unsubscribes. Readying discards the quest when the ship already
 * meets the target level. Finishing clears the fleet locked overlay and rechecks upgrade alerts.
 */
using UnityEngine;

/// <summary>
///	Quest: Level up mainship
/// </summary>
[System.Serializable]
public class SQ_LevelUpMainShip : Q_LevelMainShip
{
	#region PRIVATE_SERIALIZABLE_VARIABLES
	#endregion

	#region PRIVATE_VARIABLES
	#endregion

	#region PROPERTIES
	#endregion

	#region PUBLIC_METHODS

	protected override void CheckForActivation ()
	{
		base.CheckForActivation();

		if(Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.KillBoss)){
			// If 1st kill quest done before, don't wait for Quest done event
			ReadyQuest();
		}else{
			QuestBase.OnQuestDismissed += QuestDone;
		}
	}

	protected override void FinishQuest ()
	{
		Singleton<FleetManager>.Instance.SetLockedOverlay(false);
		Singleton<UIManager>.Instance.bottomPanel.CheckForUpgradeAlert();
		base.FinishQuest();
	}

	private void QuestDone(QuestBase quest){
		if (quest.ID != (int)ScriptedQuestType.KillBoss)
			return;

		ReadyQuest();

		QuestBase.OnQuestDismissed -= QuestDone;
	}

	private void ReadyQuest(){
		if (Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel >= this.Target)
			CurrentState = QuestState.Discarded;
		else
			CurrentState = QuestState.Ready;
	}

	#endregion

	#region PRIVATE_METHODS
	
	#endregion
}
