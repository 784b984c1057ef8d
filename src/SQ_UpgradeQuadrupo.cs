using UnityEngine;

/// <summary>
///	Quest: Upgrade Quadrupo perk
/// </summary>
[System.Serializable]
public class SQ_UpgradeQuadrupo : Q_UpgradeFleetShip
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

		// This scripted quest requires certain criteria to be done first, else skip
		
		if(Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.LevelQuadrupo)){
			ReadyQuest();
		}else{
			QuestBase.OnQuestDismissed += QuestDone;
		}
	}

	private void ReadyQuest(){
		// Skip if already unlocked
		if(this.ShipToCheck.unlockedPerks >= this.Target)
			CurrentState = QuestState.Discarded;
		else
			CurrentState = QuestState.Ready;
	}

	protected override void StartQuest ()
	{
		base.StartQuest ();
	}

	private void QuestDone(QuestBase quest){
		// Only quest 11's dismissal readies this quest.
		if (quest.ID != (int)ScriptedQuestType.LevelQuadrupo)
			return;
		
		ReadyQuest();
		
		QuestBase.OnQuestDismissed -= QuestDone;
	}
	#endregion

	#region PRIVATE_METHODS
	
	#endregion
}
