/*
 * Quest that follows level-ups of one fleet ship. The GoTo handler works as a retry loop: with the
 * panel closed it opens it and runs again on the panel state event; with a tab other than Fleet
 * selected it selects Fleet and runs again on the menu change event; on the Fleet tab it scrolls
 * to the ship and shows the pointer. Relative adds each increment, and Absolute mirrors the ship's
 * level.
 */
using UnityEngine;

[System.Serializable]
public class Q_LevelFleetShip : QuestBase {

	public FleetShip ShipToCheck;

	public override void SetParams (QuestData questData, params System.Object[] customData) {
		if (customData.Length > 0) {
			ShipToCheck = customData[0] as FleetShip;
			OnGoToPressed += GoToPressed;
		}
		base.SetParams (questData, customData);
	}

	private void GoToPressed () {
		if (BottomPanel.IsOpen) {
			//Is fleet already open
			if (Singleton<UIManager>.Instance.bottomPanel.menuBtns.selectedTab != Tab.Fleet) {
				// The handler is added before SelectButton, so a menu change raised during the
				// selection is still caught.
				MenuTab.OnMenuStateChangedEvent += MenuStateChanged;
				//Close info panel
				Singleton<QuestManager>.Instance.bgOverlay.RemoveAll ();
				//Select upgrade button
				Singleton<UIManager>.Instance.bottomPanel.menuBtns.SelectButton (Tab.Fleet);
			//if not scroll to ship
			} else {
				// This is the end of the loop: the Fleet tab is open, so the view scrolls to the
				// ship's UI entry.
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
		// The handler removes itself before re-running GoToPressed, so each wait fires once and a
		// new wait can be added cleanly.
		BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
		GoToPressed ();
	}

	//Callback for when the selected event was chosen
	private void MenuStateChanged () {
		MenuTab.OnMenuStateChangedEvent -= MenuStateChanged;
		GoToPressed ();
	}

	protected override void StartQuest () {
		// ShipToCheck must be set by SetParams; this method has no null guard.
		ShipToCheck.LevelData.OnLevelIncrementEvent += LevelUp;

		switch (TargetType) {
		case QuestTargetType.Relative:
			Amount = 0;
			break;
		case QuestTargetType.Absolute:
			Amount = (int)ShipToCheck.LevelData.CurrentLevel;
			break;
		}

		base.StartQuest ();
	}

	private void LevelUp (int amount) {
		switch (TargetType) {
		case QuestTargetType.Relative:
			// Relative adds the event's increment; for example, an event carrying 2 adds 2.
			Amount += amount;
			break;
		case QuestTargetType.Absolute:
			// Absolute ignores the increment and copies the ship's current level.
			Amount = (int)ShipToCheck.LevelData.CurrentLevel;
			break;
		}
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
