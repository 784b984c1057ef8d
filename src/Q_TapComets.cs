/*
 * Quest that adds one to Amount and calls QuestTrigger each time QTEManager reports a collected
 * event. The subscription made in StartQuest is removed on close, finish or discard.
 */
using UnityEngine;

[System.Serializable]
public class Q_TapComets : QuestBase {
	protected override void StartQuest () {
		Singleton<QTEManager>.Instance.OnQTECollectedEvent += CometTapped;
		base.StartQuest ();
	}

	private void CometTapped () {
		Amount++;
		QuestTrigger ();
	}

	protected override void CloseQuest () {
		Singleton<QTEManager>.Instance.OnQTECollectedEvent -= CometTapped;
		base.CloseQuest ();
	}

	protected override void FinishQuest () {
		Singleton<QTEManager>.Instance.OnQTECollectedEvent -= CometTapped;
		base.FinishQuest ();
	}

	protected override void DiscardQuest () {
		Singleton<QTEManager>.Instance.OnQTECollectedEvent -= CometTapped;
		base.DiscardQuest ();
	}
}
