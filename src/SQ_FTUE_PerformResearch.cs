/*
 * Leads the player to open the research window once the player ship reaches the level set by
 * MinimumResearchDistance in the game constants. The level handler readies the quest, shows the
 * overlay, hides the jeeves tabs and pauses. Starting the quest listens for the research button.
 * It then walks the player from the dock button to the Ship tab to the research strip, using
 * one-shot handlers that repeat the check. A research click releases the pause, adds one to Amount
 * and calls QuestTrigger.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

[System.Serializable]
public class SQ_FTUE_PerformResearch : Q_PerformResearch
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();
        Singleton<GameManager>.Instance.PlayerShipObject.LevelData.OnLevelIncrementEvent += PlayerLevelUp;
    }

    void PlayerLevelUp(int amount)
    {
        // At or above the configured level, not only equal to it, so a level-up that jumps past it
        // still readies the quest. For example, with a setting of 10, going from 9 to 12 counts.
        if ((int)Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel >= Singleton<GameManager>.Instance.Config.GameConstants.MinimumResearchDistance)
        {
            this.CurrentState = QuestState.Ready;
            Singleton<QuestManager>.Instance.bgOverlay.ShowOverlay();
            Singleton<QuestManager>.Instance.jeeves.DisappearTabs();
            Singleton<GameManager>.Instance.RequestPause(this);
            // Removed once the quest is ready so later level-ups leave it alone.
            Singleton<GameManager>.Instance.PlayerShipObject.LevelData.OnLevelIncrementEvent -= PlayerLevelUp;
        }
    }

    protected override void StartQuest()
    {
        base.StartQuest();
        Singleton<QuestManager>.Instance.EnableCurrentTab();
        Singleton<QuestManager>.Instance.jeeves.DisappearTabs();
        // Attached before the panel wait, so a research click is counted even if it comes before
        // the highlight is drawn.
        ResearchStrip.OnResearchClickedEvent += ResearchWindowOpened;
        StartCoroutine(WaitForBottomPanel());
    }

    IEnumerator WaitForBottomPanel()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
            Singleton<UIManager>.Instance.bottomPanel.GetIn();

        yield return new WaitUntil(() => Singleton<UIManager>.Instance.bottomPanel.isOnScreen);

        Add_FTUE_Instruction();
    }

    protected override void FinishQuest()
    {
        base.FinishQuest();
        Singleton<QuestManager>.Instance.EnableQuestTabs();
        Singleton<QuestManager>.Instance.jeeves.AppearTabs();
        Singleton<GameManager>.Instance.StopPausing(this);
    }

    void ResearchWindowOpened()
    {
        Singleton<GameManager>.Instance.StopPausing(this);

        // Progress is counted before QuestTrigger so the trigger sees the new Amount.
        Amount++;
        this.QuestTrigger();
        ResearchStrip.OnResearchClickedEvent -= ResearchWindowOpened;
    }

    #region Drone Added Aftermath

    void DockOpened()
    {
        // If the dock is still closed, the handler is attached a second time and the removal below
        // leaves one copy.
        Add_FTUE_Instruction();
        BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
    }

    void MenuStateChanged()
    {
        Add_FTUE_Instruction();
        MenuTab.OnMenuStateChangedEvent -= MenuStateChanged;
    }

    #endregion

    void Add_FTUE_Instruction()
    {
        if (BottomPanel.IsOpen) //For dock open, check for which menu is open
        {
            //Ship is open
            if (Singleton<UIManager>.Instance.bottomPanel.menuBtns.selectedTab != Tab.Ship)
            {
                MenuTab.OnMenuStateChangedEvent += MenuStateChanged;
                Singleton<QuestManager>.Instance.bgOverlay.Duplicate(Singleton<UIManager>.Instance.bottomPanel.menuBtns.GetButton(Tab.Ship).gameObject);
            }
            else //Actual instruction
            {
                // The research strip may be out of view, so the menu is scrolled to it first.
                StartCoroutine(AddAfterScroll());
            }
        }
        else
        {
            //Create the indicator
            Singleton<QuestManager>.Instance.bgOverlay.Duplicate(Singleton<QuestManager>.Instance.dockBtn);
            //Wait until bottom dock opens before triggering condition
            BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
        }
    }

    IEnumerator AddAfterScroll()
    {
        Singleton<UIManager>.Instance.bottomPanel.menuBtns.ScrollToElement(Singleton<ResearchHandler>.Instance.researchStrip.GetComponent<RectTransform>());
        // A fixed 0.75 s wait lets the scroll settle before the research button is copied into the
        // overlay.
        yield return new WaitForSeconds(.75f);
        Singleton<QuestManager>.Instance.bgOverlay.Duplicate(Singleton<ResearchHandler>.Instance.researchStrip.researchBtn.gameObject, true);
    }
}
