/*
 * Scripted quest to level up the main ship that waits on either the UpgradeQuadrupo or the
 * UnlockMirage scripted quest. If either is complete at activation, it readies at once; otherwise
 * the first dismissal of either readies it and removes the handler. Readying discards the quest
 * when the ship's level already meets the target, and closing it shows the quest manager's
 * background overlay.
 */
using UnityEngine;

/// <summary>
///	Quest: Level up mainship
/// </summary>
[System.Serializable]
public class SQ_LevelUpMainShip2 : Q_LevelMainShip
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

		if(Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.UpgradeQuadrupo) || Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.UnlockMirage)){
			ReadyQuest();
		}else{
			QuestBase.OnQuestDismissed += QuestDone;
		}
	}

	private void ReadyQuest(){
		if (Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel >= this.Target)
			CurrentState = QuestState.Discarded;
		else
			CurrentState = QuestState.Ready;
	}

	protected override void CloseQuest(){
		base.CloseQuest();
		
		Singleton<QuestManager>.Instance.bgOverlay.ShowOverlay();
	}

	private void QuestDone(QuestBase quest){
		if (quest.ID != (int)ScriptedQuestType.UpgradeQuadrupo && quest.ID != (int)ScriptedQuestType.UnlockMirage)
			return;

		ReadyQuest();

		QuestBase.OnQuestDismissed -= QuestDone;
	}

	#endregion

	#region PRIVATE_METHODS
	
	#endregion
}
