/*
 * Quest that follows level-ups of EnemyShipManager's LevelData. Relative counts level events from
 * zero; Absolute mirrors the current enemy level. The handler is removed on close, finish or
 * discard.
 */
using UnityEngine;

[System.Serializable]
public class Q_TravelLightYears : QuestBase {
	protected override void StartQuest () {
		Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent += EnemyLeveledUp;

		switch (TargetType) {
		case QuestTargetType.Relative:
			Amount = 0;
			break;
		case QuestTargetType.Absolute:
			Amount = (int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel;
			break;
		}

		base.StartQuest ();
	}

	private void EnemyLeveledUp (int amount) {
		switch (TargetType) {
		case QuestTargetType.Relative:
			// Relative adds one per event and ignores the amount argument; for example, an event
			// carrying 3 still adds 1.
			Amount++;
			break;
		case QuestTargetType.Absolute:
			// Absolute copies the current enemy level.
			Amount = (int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel;
			break;
		}
		QuestTrigger ();
	}

	protected override void CloseQuest () {
		Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent -= EnemyLeveledUp;
		base.CloseQuest ();
	}

	protected override void FinishQuest () {
		Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent -= EnemyLeveledUp;
		base.FinishQuest ();
	}

	protected override void DiscardQuest () {
		Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent -= EnemyLeveledUp;
		base.DiscardQuest ();
	}
}
