/// <summary>
/// Gold-earning quest that becomes available after ModuleUnlock, at once if that quest is complete
/// or else on its dismissal. It is discarded if the displayed gold already meets Target; it
/// requests no pause, and closing it shows the overlay.
/// </summary>
[System.Serializable]
public class SQ_HarvestGold : Q_EarnGold
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();

        if (Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.ModuleUnlock))
        {
            ReadyQuest();
        }
        else
        {
            QuestBase.OnQuestDismissed += this.QuestDone;
        }
    }

    private void QuestDone(QuestBase quest)
    {
        if (quest.ID != (int)ScriptedQuestType.ModuleUnlock)
            return;

        ReadyQuest();

        QuestBase.OnQuestDismissed -= this.QuestDone;
    }

    void ReadyQuest()
    {
        //Check if player has gold already, skip quest if he does
        if ((double)Singleton<CurrencyManager>.Instance.Gold.Visual >= Target)
        {
            // For example, with a Target of 500, 600 displayed gold discards the quest and 400
            // readies it.
            this.CurrentState = QuestState.Discarded;
        }
        else
        {
            this.CurrentState = QuestState.Ready;
        }
    }

    protected override void CloseQuest()
    {
        base.CloseQuest();
        Singleton<QuestManager>.Instance.bgOverlay.ShowOverlay();
    }
}
