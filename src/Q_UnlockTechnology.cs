/*
 * Counts technology unlocks toward the quest target while the quest is active. StartQuest
 * subscribes to the technology handler's unlock event, and also attaches the GoTo action, which
 * selects the tech tab and scrolls to the research button. Each unlock adds one to Amount and
 * calls QuestTrigger so the base class can check completion. Close, Finish and Discard each
 * unsubscribe before handing over to the base.
 */
using UnityEngine;

[System.Serializable]
public class Q_UnlockTechnology : QuestBase
{

    protected override void StartQuest()
    {
        TechnologyHandler.Instance.OnTechnologyUnlockEvent += TechnologyUnlocked;
        base.StartQuest();
        OnGoToPressed += GoToPressed;
    }

    private void GoToPressed()
    {
        UIManager.Instance.bottomPanel.menuBtns.SelectButton(Tab.Tech);
        UIManager.Instance.bottomPanel.menuBtns.ScrollToElement(UIManager.Instance.TechnologyPanel.ResearchButton.GetComponent<RectTransform>());
    }

    void TechnologyUnlocked(int total)
    {
        Amount++;
        QuestTrigger();
    }

    protected override void CloseQuest()
    {
        TechnologyHandler.Instance.OnTechnologyUnlockEvent -= TechnologyUnlocked;
        base.CloseQuest();
    }

    protected override void FinishQuest()
    {
        TechnologyHandler.Instance.OnTechnologyUnlockEvent -= TechnologyUnlocked;
        base.FinishQuest();
    }

    protected override void DiscardQuest()
    {
        TechnologyHandler.Instance.OnTechnologyUnlockEvent -= TechnologyUnlocked;
        base.DiscardQuest();
    }
}
