using UnityEngine;

/// <summary>
///	Quest: Unlock Mirage
/// </summary>
[System.Serializable]
public class SQ_UnlockMirage : Q_UnlockFleetShip
{
	#region PRIVATE_SERIALIZABLE_VARIABLES
	#endregion

	#region PRIVATE_VARIABLES
	#endregion

	#region PROPERTIES
	#endregion

	#region PUBLIC_METHODS
	
	protected override void CheckForActivation(){
		base.CheckForActivation();
		
		// This scripted quest requires certain criteria to be done first, else skip
		
		if(Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.UnlockQuadrupo)){
			ReadyQuest();
		}else{
			QuestBase.OnQuestDismissed += QuestDone;
		}
	}

	protected override void StartQuest()
	{
		base.StartQuest();

		// Only shows the pointer; the flag is left for another quest to set.
		if(!Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.firstQuestTabShown){
			UIComponent.tab.ShowPointer();
		}
	}
	
	// Ready up if needed
	private void ReadyQuest(){
		// Skip if already unlocked
		if(ShipToCheck.LevelData.CurrentLevel >= 1){
			Debug.Log("Unlock Mirage quest skipped");
			CurrentState = QuestState.Discarded;
		}
		else
			CurrentState = QuestState.Ready;
	}
	
	private void QuestDone(QuestBase quest){
		if (quest.ID != (int)ScriptedQuestType.UnlockQuadrupo)
			return;
		
		ReadyQuest();
		
		QuestBase.OnQuestDismissed -= QuestDone;
	}

	#endregion
}
