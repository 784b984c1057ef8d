using UnityEngine;

/// <summary>
/// Despite the name, it counts ability upgrade events since the start; the first upgrade serves as
/// the unlock.
/// </summary>
[System.Serializable]
public class Q_UnlockAbility : QuestBase {

	public AbilityBase AbilityToCheck;

	public override void SetParams (QuestData questData, params System.Object[] customData) {
		// Without custom data AbilityToCheck stays null, no GoTo handler is registered and no
		// upgrade is counted.
		if (customData.Length > 0) {
			AbilityToCheck = customData[0] as AbilityBase;
			//Register for goto click
			OnGoToPressed += GoToPressed;
		}
		base.SetParams (questData, customData);
	}

	//GoTo button callback
	protected virtual void GoToPressed () {
		//If bottom panel is already open
		if (BottomPanel.IsOpen) {
			Singleton<UIManager>.Instance.bottomPanel.menuBtns.SelectButton (Tab.Ship);
			Singleton<UIManager>.Instance.bottomPanel.menuBtns.ScrollToElement (AbilityToCheck.UpgradeStrip.GetComponent<RectTransform>());
			Singleton<QuestManager>.Instance.ShowPointer (AbilityToCheck.UpgradeStrip.ActionButton.GetComponent<RectTransform>());
		} else {
			//Open dock
			Singleton<UIManager>.Instance.bottomPanel.Show ();
			Singleton<QuestManager>.Instance.bgOverlay.RemoveAll ();
			//wait till open
			BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
		}
	}

	private void DockOpened () {
		GoToPressed ();
		BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
	}

	protected override void StartQuest () {
		//Register for ability upgrade changed
		if (AbilityToCheck != null)
			AbilityToCheck.OnAbilityUpgradeEvent += AbilityLeveled;
		base.StartQuest ();
	}

	//Callback for when an ability was upgraded
	private void AbilityLeveled () {
		// A Target of 1 completes on the first upgrade event.
		Amount++; //increment amount
		QuestTrigger (); //Check if quest complete
	}

	protected override void CloseQuest () {
		//Deregister
		if (AbilityToCheck != null)
			AbilityToCheck.OnAbilityUpgradeEvent -= AbilityLeveled;
		base.CloseQuest ();
	}

	protected override void FinishQuest () {
		//Deregister
		if (AbilityToCheck != null)
			AbilityToCheck.OnAbilityUpgradeEvent -= AbilityLeveled;
		base.FinishQuest ();
	}

	protected override void DiscardQuest () {
		//Deregister
		if (AbilityToCheck != null)
			AbilityToCheck.OnAbilityUpgradeEvent -= AbilityLeveled;
		base.DiscardQuest ();
	}
}
