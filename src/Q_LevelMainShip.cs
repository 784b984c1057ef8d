/*
 * Quest that follows level-ups of the player ship held by GameManager, with its reward scaled by
 * enemy ship gold. The GoTo handler opens the bottom panel if needed, waits for its state event
 * and runs again. With the panel open, it selects the Ship tab, scrolls to the player ship's UI
 * and points at its action button.
 */
using UnityEngine;

[System.Serializable]
public class Q_LevelMainShip : QuestBase {

	/// <summary>
	/// After the base setup, reward is multiplied by enemy ship gold; for example, a reward of 2
	/// with enemy gold of 50 becomes 100.
	/// </summary>
	public override void SetParams (QuestData questData, params System.Object[] customData) {
		base.SetParams (questData, customData);
		OnGoToPressed += GoToPressed;
		//Calculate reward
		reward = reward * Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldWithMultiplier ();
	}

	private void GoToPressed () {
		if (BottomPanel.IsOpen) {
			Singleton<UIManager>.Instance.bottomPanel.menuBtns.SelectButton (Tab.Ship);
			// Both the scroll target and the pointer target come from the player ship's
			// uiComponent.
			Singleton<UIManager>.Instance.bottomPanel.menuBtns.ScrollToElement (Singleton<GameManager>.Instance.PlayerShipObject.uiComponent.GetComponent<RectTransform>());
			Singleton<QuestManager>.Instance.ShowPointer (Singleton<GameManager>.Instance.PlayerShipObject.uiComponent.ActionButton.GetComponent<RectTransform>());
		} else {
			Singleton<UIManager>.Instance.bottomPanel.Show ();
			Singleton<QuestManager>.Instance.bgOverlay.RemoveAll ();
			//wait till open
			BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
		}
	}

	private void DockOpened () {
		// GoToPressed runs again on the state change and then this handler removes itself, so it
		// reacts to one panel state event.
		GoToPressed ();
		BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
	}

	protected override void StartQuest () {
		// The player ship must exist when the quest starts, because its LevelData is reached
		// without a check.
		Singleton<GameManager>.Instance.PlayerShipObject.LevelData.OnLevelIncrementEvent += ShipLeveledUp;

		switch (TargetType) {
		case QuestTargetType.Relative:
			Amount = 0;
			break;
		case QuestTargetType.Absolute:
			Amount = (int)Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel;
			break;
		}

		base.StartQuest ();
	}

	private void ShipLeveledUp (int amount) {
		switch (TargetType) {
		case QuestTargetType.Relative:
			// Relative adds the event's increment rather than one.
			Amount += amount;
			break;
		case QuestTargetType.Absolute:
			// Absolute copies the ship's current level, so the increment is ignored.
			Amount = (int)Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel;
			break;
		}
		QuestTrigger ();
	}

	protected override void CloseQuest () {
		Singleton<GameManager>.Instance.PlayerShipObject.LevelData.OnLevelIncrementEvent -= ShipLeveledUp;
		base.CloseQuest ();
	}

	protected override void FinishQuest () {
		Singleton<GameManager>.Instance.PlayerShipObject.LevelData.OnLevelIncrementEvent -= ShipLeveledUp;
		base.FinishQuest ();
	}

	protected override void DiscardQuest () {
		Singleton<GameManager>.Instance.PlayerShipObject.LevelData.OnLevelIncrementEvent -= ShipLeveledUp;
		base.DiscardQuest ();
	}
}
