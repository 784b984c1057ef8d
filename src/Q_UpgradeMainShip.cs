/*
 * Counts module activations on the player's ship. SetParams lets the base load the quest data
 * first, then attaches the GoTo handler. StartQuest subscribes to the module handler's activation
 * event and seeds Amount: zero for Relative targets, or the current activated-module count for
 * Absolute ones. Each activation updates Amount the same way and calls QuestTrigger. Close, Finish
 * and Discard all unsubscribe. GoTo opens the bottom panel if needed, waits for its state change,
 * then selects the ship tab and scrolls to the player ship.
 */
using UnityEngine;

[System.Serializable]
public class Q_UpgradeMainShip : QuestBase
{
    public override void SetParams(QuestData questData, params object[] customData)
    {
        base.SetParams(questData, customData);
        OnGoToPressed += GoToPressed;
    }

    void GoToPressed()
    {
        if (BottomPanel.IsOpen)
        {
            UIManager.Instance.bottomPanel.menuBtns.SelectButton(Tab.Ship);
            UIManager.Instance.bottomPanel.menuBtns.ScrollToElement(GameManager.Instance.PlayerShipObject.uiComponent.GetComponent<RectTransform>());
        }
        else
        {
            UIManager.Instance.bottomPanel.Show();
            QuestManager.Instance.bgOverlay.RemoveAll();
            BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
        }
    }

    void DockOpened()
    {
        // Unlike the fleet and shop quests, this re-enters GoToPressed before unsubscribing. With
        // the panel open, the re-entered call selects the tab and scrolls without adding a new
        // subscription.
        GoToPressed();
        BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
    }

    protected override void StartQuest()
    {
        GameManager.Instance.PlayerShipObject.ModuleHandlerObject.OnModuleActivateEvent += ModuleActivated;
        switch (TargetType)
        {
            case QuestTargetType.Relative:
                Amount = 0;
                break;
            case QuestTargetType.Absolute:
                // The cast truncates ActivatedModules to an int before it is stored in the double
                // Amount.
                Amount = (int)GameManager.Instance.PlayerShipObject.ModuleHandlerObject.ActivatedModules;
                break;
        }
        base.StartQuest();
    }

    void ModuleActivated()
    {
        switch (TargetType)
        {
            case QuestTargetType.Relative:
                // Relative progress counts activations seen since StartQuest. Example: Target 2
                // completes on the second activation event.
                Amount++;
                break;
            case QuestTargetType.Absolute:
                Amount = (int)GameManager.Instance.PlayerShipObject.ModuleHandlerObject.ActivatedModules;
                break;
        }
        QuestTrigger();
    }

    protected override void CloseQuest()
    {
        GameManager.Instance.PlayerShipObject.ModuleHandlerObject.OnModuleActivateEvent -= ModuleActivated;
        base.CloseQuest();
    }

    protected override void FinishQuest()
    {
        GameManager.Instance.PlayerShipObject.ModuleHandlerObject.OnModuleActivateEvent -= ModuleActivated;
        base.FinishQuest();
    }

    protected override void DiscardQuest()
    {
        GameManager.Instance.PlayerShipObject.ModuleHandlerObject.OnModuleActivateEvent -= ModuleActivated;
        base.DiscardQuest();
    }
}
