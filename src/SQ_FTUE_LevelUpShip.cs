/*
 * Scripted main-ship quest. It becomes Ready, requesting a pause, once the KillEnemies scripted
 * quest is complete, either at once or when that quest is dismissed. When active it brings the
 * bottom panel on screen and waits for it to settle and for visible gold to reach at least 5. It
 * then highlights the dock button, the ship tab and the player ship's action button in turn, and
 * each change re-runs Add_FTUE_Instruction through a one-shot handler. Finishing restores the
 * quest tabs and releases the pause.
 */
using System.Collections;
using UnityEngine;

public class SQ_FTUE_LevelUpShip : Q_LevelMainShip
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();
        if (QuestManager.Instance.isScriptedQuestComplete(ScriptedQuestType.KillEnemies))
        {
            ReadyQuest();
        }
        else
        {
            OnQuestDismissed += QuestDone;
        }
    }

    void QuestDone(QuestBase quest)
    {
        // OnQuestDismissed is static and fires for every quest. Dismissals of other quests return
        // here and leave the handler subscribed.
        if (quest.ID != (int)ScriptedQuestType.KillEnemies)
            return;

        ReadyQuest();
        OnQuestDismissed -= QuestDone;
    }

    public void ReadyQuest()
    {
        CurrentState = QuestState.Ready;
        // This pause is released by StopPausing in FinishQuest.
        GameManager.Instance.RequestPause(this);
    }

    protected override void StartQuest()
    {
        base.StartQuest();
        QuestManager.Instance.EnableCurrentTab();
        StartCoroutine(WaitForBottomPanel());
    }

    protected override void FinishQuest()
    {
        base.FinishQuest();
        QuestManager.Instance.EnableQuestTabs();
        GameManager.Instance.StopPausing(this);
    }

    void DockOpened()
    {
        // Re-runs the instruction after the panel state changes, then removes itself so it fires
        // once.
        Add_FTUE_Instruction();
        BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
    }

    void MenuStateChanged()
    {
        Add_FTUE_Instruction();
        MenuTab.OnMenuStateChangedEvent -= MenuStateChanged;
    }

    void Add_FTUE_Instruction()
    {
        if (BottomPanel.IsOpen)
        {
            if (UIManager.Instance.bottomPanel.menuBtns.selectedTab != Tab.Ship)
            {
                // Subscribing first means selecting the ship tab re-runs this method, which then
                // highlights the ship's action button.
                MenuTab.OnMenuStateChangedEvent += MenuStateChanged;
                QuestManager.Instance.bgOverlay.Duplicate(UIManager.Instance.bottomPanel.menuBtns.GetButton(Tab.Ship).gameObject);
            }
            else
            {
                QuestManager.Instance.bgOverlay.Duplicate(GameManager.Instance.PlayerShipObject.uiComponent.ActionButton.gameObject, true);
            }
        }
        else
        {
            QuestManager.Instance.bgOverlay.Duplicate(QuestManager.Instance.dockBtn);
            BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
        }
    }

    IEnumerator WaitForBottomPanel()
    {
        if (!UIManager.Instance.bottomPanel.isOnScreen)
        {
            UIManager.Instance.bottomPanel.GetIn();
        }
        yield return new WaitUntil(() => UIManager.Instance.bottomPanel.isOnScreen);
        yield return new WaitUntil(() => !UIManager.Instance.bottomPanel.isTweening);
        // This third wait also holds the instruction until the visual gold value is at least 5.
        yield return new WaitUntil(() => CurrencyManager.Instance.Gold.Visual >= 5);
        Add_FTUE_Instruction();
    }
}
