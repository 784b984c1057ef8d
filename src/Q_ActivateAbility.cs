/*
 * Quest that counts uses of one ability. SetParams takes the ability from the first custom datum
 * and registers the GoTo handler. StartQuest subscribes to the ability's use event, and each use
 * adds one to Amount and calls QuestTrigger. Close, Finish and Discard each unsubscribe before
 * calling the base method.
 */
using UnityEngine;

[System.Serializable]
public class Q_ActivateAbility : QuestBase {

	public AbilityBase AbilityToCheck;

	public override void SetParams (QuestData questData, params System.Object[] customData) {
		// Without custom data no ability is set, no GoTo handler is registered and no use is
		// counted.
		if (customData.Length > 0) {
			// The `as` cast gives null when the datum is not an AbilityBase; the null checks below
			// then skip subscribing.
			AbilityToCheck = customData[0] as AbilityBase;
			OnGoToPressed += GoToPressed;
		}
		base.SetParams (questData, customData);
	}

	private void GoToPressed () {
		// When the panel is closed this handler does nothing.
		if (BottomPanel.IsOpen) {
			Singleton<QuestManager>.Instance.bgOverlay.RemoveAll ();
            Singleton<UIManager>.Instance.bottomPanel.Hide();
		}

	}

	protected override void StartQuest () {
		if (AbilityToCheck != null)
			AbilityToCheck.OnAbilityUsedEvent += AbilityUsed;
		base.StartQuest ();
	}

	private void AbilityUsed () {
		Amount++;
		QuestTrigger ();
	}

	protected override void CloseQuest () {
		if (AbilityToCheck != null)
			AbilityToCheck.OnAbilityUsedEvent -= AbilityUsed;
		base.CloseQuest ();
	}

	protected override void FinishQuest () {
		if (AbilityToCheck != null)
			AbilityToCheck.OnAbilityUsedEvent -= AbilityUsed;
		base.FinishQuest ();
	}

	protected override void DiscardQuest () {
		if (AbilityToCheck != null)
			AbilityToCheck.OnAbilityUsedEvent -= AbilityUsed;
		base.DiscardQuest ();
	}
}
