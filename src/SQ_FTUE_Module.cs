/*
 * Guides the player to activate a ship module once the LevelUpMainShip quest is dismissed, or
 * discards itself if a module is already active. After it starts, it makes sure the bottom panel
 * is on screen and calls Add_FTUE_Instruction. That method reads the current UI state and
 * highlights, through the overlay, the one control the player must use next. It then attaches a
 * one-shot handler that repeats the check when that control is used. The steps go from the dock
 * button to the Ship tab, then the module action button, then the left and right module buttons
 * with pointers.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

[System.Serializable]
public class SQ_FTUE_Module : Q_UpgradeMainShip
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();
        QuestBase.OnQuestDismissed += QuestDone;
    }

    private void QuestDone(QuestBase quest)
    {
        // Other quests' dismissals are ignored, and the handler stays attached until
        // LevelUpMainShip arrives.
        if (quest.ID != (int)ScriptedQuestType.LevelUpMainShip)
            return;

        //Check if player already activated a module - skip to performing research if he did
        if (Singleton<GameManager>.Instance.PlayerShipObject.ModuleHandlerObject.ActivatedModules >= 1)
        {
            // With one or more modules already active the step is done, so the quest is discarded
            // without a pause.
            this.CurrentState = QuestState.Discarded;
        }
        else
        {
            this.CurrentState = QuestState.Ready;
            Singleton<QuestManager>.Instance.bgOverlay.ShowOverlay();
            // This pause is released in FinishQuest.
            Singleton<GameManager>.Instance.RequestPause(this);
        }
        // Detached only after the matching quest, so the decision is made once.
        QuestBase.OnQuestDismissed -= QuestDone;
    }

    protected override void StartQuest()
    {
        base.StartQuest();
        Singleton<QuestManager>.Instance.EnableCurrentTab();
        // Instructions start only once the bottom panel is on screen, because Add_FTUE_Instruction
        // reads its open state and selected tab.
        StartCoroutine(WaitForBottomPanel());
    }

    IEnumerator WaitForBottomPanel()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
            Singleton<UIManager>.Instance.bottomPanel.GetIn();

        yield return new WaitUntil(() => Singleton<UIManager>.Instance.bottomPanel.isOnScreen);

        Add_FTUE_Instruction();
    }

    protected override void CloseQuest()
    {
        base.CloseQuest();
        // Overlay copies made by Add_FTUE_Instruction are cleared and the overlay hidden when the
        // quest closes.
        Singleton<QuestManager>.Instance.bgOverlay.RemoveAll();
        Singleton<QuestManager>.Instance.bgOverlay.Hide();
    }

    protected override void FinishQuest()
    {
        base.FinishQuest();
        Singleton<QuestManager>.Instance.EnableQuestTabs();
        Singleton<QuestManager>.Instance.bgOverlay.RemoveAll();
        Singleton<GameManager>.Instance.StopPausing(this);
    }

    #region Drone Added Aftermath

    /// <summary>
    /// If the dock is still closed, Add_FTUE_Instruction attaches this same handler again. The
    /// removal after it drops only one of the two, so exactly one stays attached in that case and
    /// none otherwise.
    /// </summary>
    void DockOpened()
    {
        Add_FTUE_Instruction();
        BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
    }

    void MenuStateChanged()
    {
        Add_FTUE_Instruction();
        MenuTab.OnMenuStateChangedEvent -= MenuStateChanged;
    }

    void ModuleClicked()
    {
        Add_FTUE_Instruction();
        Singleton<GameManager>.Instance.PlayerShipObject.uiComponent.OnPlayerShipModuleClickEvent -= ModuleClicked;
    }

    #endregion

    /// <summary>
    /// Each call handles one step based on the current UI state and adds overlay copies without
    /// clearing earlier ones. Branches are checked in order: dock, Ship tab, module buttons shown.
    /// </summary>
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
            else if (!Singleton<GameManager>.Instance.PlayerShipObject.uiComponent.moduleButtons.activeInHierarchy)
            {
                // The module buttons are hidden, so the ship's action button is highlighted and a
                // module click runs this check again.
                Singleton<QuestManager>.Instance.bgOverlay.Duplicate(Singleton<GameManager>.Instance.PlayerShipObject.uiComponent.ActionButton.gameObject, false, false);
                Singleton<GameManager>.Instance.PlayerShipObject.uiComponent.OnPlayerShipModuleClickEvent += ModuleClicked;
            }
            else
            {
                GameObject leftObj = Singleton<QuestManager>.Instance.bgOverlay.Duplicate(Singleton<GameManager>.Instance.PlayerShipObject.uiComponent.leftModuleButton.gameObject, true);
                GameObject rightObj = Singleton<QuestManager>.Instance.bgOverlay.Duplicate(Singleton<GameManager>.Instance.PlayerShipObject.uiComponent.rightModuleButton.gameObject, true);
                // Both module buttons are copied and each copy gets a pointer; this last step
                // attaches no handler.
                Singleton<QuestManager>.Instance.bgOverlay.ShowPointer1(leftObj.GetComponent<RectTransform>());
                Singleton<QuestManager>.Instance.bgOverlay.ShowPointer2(rightObj.GetComponent<RectTransform>());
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
}
