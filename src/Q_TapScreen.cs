/*
 * Quest that counts screen taps reported by InputHandler, calling QuestTrigger after each one. It
 * unsubscribes when the quest is closed, finished or discarded.
 */
using UnityEngine;

[System.Serializable]
public class Q_TapScreen : QuestBase {
	protected override void StartQuest () {
		Singleton<InputHandler>.Instance.OnScreenTappedEvent += ScreenTapped;
		base.StartQuest ();
	}

	/// <summary>
	/// Virtual; this version ignores tapPos and counts every tap.
	/// </summary>
	protected virtual void ScreenTapped (Vector3 tapPos) {
		Amount++;
		QuestTrigger ();
	}

	protected override void CloseQuest () {
		Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;
		base.CloseQuest ();
	}

	protected override void FinishQuest () {
		Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;
		base.FinishQuest ();
	}

	protected override void DiscardQuest () {
		Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;
		base.DiscardQuest ();
	}
}
