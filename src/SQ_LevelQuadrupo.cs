using UnityEngine;
using System;
using System.Collections;

/// <summary>
///	Quest: Level up Quadrupo
/// </summary>
[Serializable]
public class SQ_LevelQuadrupo : Q_LevelFleetShip
{
	#region PRIVATE_SERIALIZABLE_VARIABLES
	#endregion

	#region PRIVATE_VARIABLES
	#endregion

	#region PROPERTIES
	#endregion

	#region PUBLIC_METHODS

	public SQ_LevelQuadrupo() : base()
	{

	}

	public override void SetParams (QuestData questData, params object[] customData)
	{
		base.SetParams (questData, customData);
	}
	
	#endregion

	#region PRIVATE_METHODS
	protected override void CheckForActivation(){
		base.CheckForActivation ();

		// Unsubscribed only once quest 10 activates; until then every activation event reaches
		// QuestActive.
		QuestBase.OnQuestActive += QuestActive;
	}

	protected override void StartQuest ()
	{
		base.StartQuest ();

		// Show Quest Tab Pointer
		if(!Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.firstQuestTabShown){
			// Runs once per save: the flag is set right after, so later quests skip the pointer
			// and tab switch.
			UIComponent.tab.ShowPointer();
			Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.firstQuestTabShown = true;
			
			// Switch to Quest 1 Tab
			DG.Tweening.DOVirtual.DelayedCall(0.25f, ShowFirstTab);
		}
	}

	/// <summary>
	/// Simulates click event on first Tab
	/// </summary>
	void ShowFirstTab(){
		Singleton<QuestManager>.Instance.SelectTab(0);
	}
	
	#endregion

	#region COROUTINES & IEnumerators
	private void QuestActive(QuestBase quest){
		// Only quest 10 matters; other activations leave the handler subscribed.
		if (quest.ID != (int)ScriptedQuestType.UnlockMirage)
			return;

		QuestBase.OnQuestActive -= QuestActive;

		// Already completed quest 10 leaves this quest in its current state.
		if (quest.Completed)
			return;

		StartCoroutine(DelayedReady ());
	}

	/// <summary>
	/// A 0.1 s wait before reading the ship level; Discarded when the level already meets Target,
	/// else Ready.
	/// </summary>
	IEnumerator DelayedReady(){
		// Since shipToCheck's detection is not working, using delayed pass
		yield return new WaitForSeconds (0.1f);

		if (ShipToCheck.LevelData.CurrentLevel >= this.Target)
			CurrentState = QuestState.Discarded;
		else
			CurrentState = QuestState.Ready;
	}

	#endregion

}
