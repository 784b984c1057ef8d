using UnityEngine;

/// <summary>
/// Unlocking is read from the ship level: the amount becomes the current level after each level-up.
/// </summary>
[System.Serializable]
public class Q_UnlockFleetShip : QuestBase {

	public FleetShip ShipToCheck;

	public override void SetParams (QuestData questData, params System.Object[] customData) {
		if (customData.Length > 0) {
			ShipToCheck = customData[0] as FleetShip;
			//Register for goto click
			OnGoToPressed += GoToPressed;
		}
		base.SetParams (questData, customData);
	}

	private void GoToPressed () {
		//If bottom panel is open
		if (BottomPanel.IsOpen) {
			//Is fleet already open
			if (Singleton<UIManager>.Instance.bottomPanel.menuBtns.selectedTab != Tab.Fleet) {
				//If not open wait till menu switched
				MenuTab.OnMenuStateChangedEvent += MenuStateChanged;
				//Close info panel
				Singleton<QuestManager>.Instance.bgOverlay.RemoveAll ();
				//Select upgrade button
				Singleton<UIManager>.Instance.bottomPanel.menuBtns.SelectButton (Tab.Fleet);
			//if not scroll to ship
			} else {
				Singleton<UIManager>.Instance.bottomPanel.menuBtns.ScrollToElement (ShipToCheck.UIComponent.GetComponent<RectTransform>());
				Singleton<QuestManager>.Instance.ShowPointer (ShipToCheck.UIComponent.ActionButton.GetComponent<RectTransform>());
			}
		} else {
			//Open dock
			Singleton<UIManager>.Instance.bottomPanel.Show ();
			Singleton<QuestManager>.Instance.bgOverlay.RemoveAll ();
			//wait till open
			BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
		}
	}

	private void DockOpened () {
		// Unsubscribed before GoTo so a handler added inside it is not removed.
		BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
		GoToPressed ();
	}

	//Callback for when the selected event was chosen
	private void MenuStateChanged () {
		MenuTab.OnMenuStateChangedEvent -= MenuStateChanged;
		GoToPressed ();
	}

	protected override void StartQuest () {
		ShipToCheck.LevelData.OnLevelIncrementEvent += LevelUp;
		base.StartQuest ();
	}

	private void LevelUp (int amount) {
		// Amount only updates on a level-up, so a ship unlocked before the start shows no progress
		// until it levels again.
		Amount = (int)ShipToCheck.LevelData.CurrentLevel;
		QuestTrigger ();
	}

	protected override void CloseQuest () {
		ShipToCheck.LevelData.OnLevelIncrementEvent -= LevelUp;
		base.CloseQuest ();
	}

	protected override void FinishQuest () {
		ShipToCheck.LevelData.OnLevelIncrementEvent -= LevelUp;
		base.FinishQuest ();
	}

	protected override void DiscardQuest () {
		ShipToCheck.LevelData.OnLevelIncrementEvent -= LevelUp;
		base.DiscardQuest ();
	}
}
