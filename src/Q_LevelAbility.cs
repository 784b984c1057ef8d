/*
 * Quest that follows upgrades of one ability. Relative counts upgrade events from zero; Absolute
 * mirrors the ability's current level. The GoTo handler opens the ship tab, scrolls to the
 * ability's upgrade strip and points at its action button.
 */
using UnityEngine;

[System.Serializable]
public class Q_LevelAbility : QuestBase {

	public AbilityBase AbilityToCheck;

	public override void SetParams (QuestData questData, params System.Object[] customData) {
		// There is no length check here, so customData needs at least one element or indexing
		// throws; a non-AbilityBase value leaves the field null.
		AbilityToCheck = customData[0] as AbilityBase;

		OnGoToPressed += GoToPressed;

		base.SetParams (questData, customData);
	}

	private void GoToPressed () {
		// Opens the dock if it is closed; tab 0 holds the ability upgrade strips.
		Singleton<UIManager>.Instance.bottomPanel.Show ();
		Singleton<UIManager>.Instance.bottomPanel.menuBtns.SelectButton (Tab.Ship);
		// Scrolls the menu so that this ability's upgrade strip is in view before the pointer is
		// placed on its button.
		Singleton<UIManager>.Instance.bottomPanel.menuBtns.ScrollToElement (AbilityToCheck.UpgradeStrip.GetComponent<RectTransform>());
		Singleton<QuestManager>.Instance.ShowPointer (AbilityToCheck.UpgradeStrip.ActionButton.GetComponent<RectTransform>());
	}

	protected override void StartQuest () {
		AbilityToCheck.OnAbilityUpgradeEvent += AbilityUpgraded;

		switch (TargetType) {
		case QuestTargetType.Relative:
			Amount = 0;
			break;
		case QuestTargetType.Absolute:
			// Absolute starts from the current level, so levels gained before the quest count
			// toward the target.
			Amount = (int)AbilityToCheck.CurrentLevel;
			break;
		}

		base.StartQuest ();
	}

	private void AbilityUpgraded () {
		switch (TargetType) {
		case QuestTargetType.Relative:
			// Each upgrade event adds one, however many levels it represents.
			Amount++;
			break;
		case QuestTargetType.Absolute:
			Amount = (int)AbilityToCheck.CurrentLevel;
			break;
		}

		QuestTrigger ();
	}

	protected override void CloseQuest () {
		AbilityToCheck.OnAbilityUpgradeEvent -= AbilityUpgraded;
		base.CloseQuest ();
	}

	protected override void FinishQuest () {
		AbilityToCheck.OnAbilityUpgradeEvent -= AbilityUpgraded;
		base.FinishQuest ();
	}

	protected override void DiscardQuest () {
		AbilityToCheck.OnAbilityUpgradeEvent -= AbilityUpgraded;
		base.DiscardQuest ();
	}
}
