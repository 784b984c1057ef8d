/*
 * Quest that follows research performed through ResearchHandler. Relative counts research events
 * from zero; Absolute mirrors ResearchLevel. The GoTo handler opens the bottom panel if needed,
 * waits for its state event and runs again. With the panel open, it selects the Ship tab, scrolls
 * to the research strip and points at its research button.
 */
using UnityEngine;

[System.Serializable]
public class Q_PerformResearch : QuestBase {

	public override void SetParams (QuestData questData, params System.Object[] customData) {
		base.SetParams (questData, customData);
		OnGoToPressed += GoToPressed;
	}

	private void GoToPressed () {
		if (BottomPanel.IsOpen) {
			Singleton<UIManager>.Instance.bottomPanel.menuBtns.SelectButton (Tab.Ship);
			// The research strip is reached through the Ship tab, so that tab is selected first.
			Singleton<UIManager>.Instance.bottomPanel.menuBtns.ScrollToElement (Singleton<ResearchHandler>.Instance.researchStrip.GetComponent<RectTransform>());
			Singleton<QuestManager>.Instance.ShowPointer (Singleton<ResearchHandler>.Instance.researchStrip.researchBtn.GetComponent<RectTransform>());
		} else {
			Singleton<UIManager>.Instance.bottomPanel.Show ();
			Singleton<QuestManager>.Instance.bgOverlay.RemoveAll ();
			//wait till open
			BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
		}
	}

	private void DockOpened () {
		// This handler re-runs the navigation once the panel reports a state change, then removes
		// itself.
		GoToPressed ();
		BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
	}

	protected override void StartQuest () {
		Singleton<ResearchHandler>.Instance.OnResearchPerformedEvent += ResearchDone;

		switch (TargetType) {
		case QuestTargetType.Relative:
			Amount = 0;
			break;
		case QuestTargetType.Absolute:
			// Absolute starts at the current research level, so research done earlier counts.
			Amount = (int)Singleton<ResearchHandler>.Instance.ResearchLevel;
			break;
		}

		base.StartQuest ();
	}

	private void ResearchDone () {
		switch (TargetType) {
		case QuestTargetType.Relative:
			// Relative adds one per research event.
			Amount++;
			break;
		case QuestTargetType.Absolute:
			// Absolute re-reads the level instead of counting events.
			Amount = (int)Singleton<ResearchHandler>.Instance.ResearchLevel;
			break;
		}
		QuestTrigger ();
	}

	protected override void CloseQuest () {
		Singleton<ResearchHandler>.Instance.OnResearchPerformedEvent -= ResearchDone;
		base.CloseQuest ();
	}

	protected override void FinishQuest () {
		Singleton<ResearchHandler>.Instance.OnResearchPerformedEvent -= ResearchDone;
		base.FinishQuest ();
	}

	protected override void DiscardQuest () {
		Singleton<ResearchHandler>.Instance.OnResearchPerformedEvent -= ResearchDone;
		base.DiscardQuest ();
	}
}
