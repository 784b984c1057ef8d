/*
 * Opening tap quest: it readies itself at once and pauses. Starting it unpauses, shows the tap
 * ring, brings the top panel in and starts enemy spawning, and closing turns the tap ring off.
 */
using UnityEngine;

[System.Serializable]
public class SQ_FTUE_Tap : Q_TapScreen
{
    protected override void Init()
    {
        base.Init();
    }

    protected override void CheckForActivation()
    {
        base.CheckForActivation();
        Singleton<GameManager>.Instance.RequestPause(this);
        this.CurrentState = QuestState.Ready;
    }

    protected override void StartQuest()
    {
        base.StartQuest();
        Singleton<GameManager>.Instance.StopPausing(this);
        Singleton<QuestManager>.Instance.ShowTapRing = true;
        Singleton<UIManager>.Instance.topPanel.GetIn();
        Singleton<EnemyShipManager>.Instance.StartSpawn();
    }

    protected override void CloseQuest()
    {
        base.CloseQuest();
        Singleton<QuestManager>.Instance.ShowTapRing = false;
    }
}
