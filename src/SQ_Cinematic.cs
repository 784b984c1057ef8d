/*
 * Runs a scripted boss sequence. When the enemy reaches level 20 it hides the game UI and pauses.
 * Once the bottom panel has left, it multiplies the enemy's maximum health by 100, refills it and
 * readies the quest. Starting the quest unpauses and listens for hits. A hit that leaves health at
 * or below about a third of the new maximum, or the enemy manager's cinematic event, runs
 * StartCinematic: it detaches the handlers, starts the enemy's escape and pauses until
 * CinematicCompleteEvent moves the quest to Exit. Pressing the fight button while the quest runs
 * discards it.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class SQ_Cinematic : QuestBase
{
    /// <summary>
    /// Enemy health at or below which a hit starts the cinematic. It is set from MaximumHealth in
    /// LevelChanged and set again from the boosted maximum in WaitForUIExit.
    /// </summary>
    double healthTriggerValue;

    public override void SetParams(QuestData questData, params System.Object[] customData)
    {
        base.SetParams(questData, customData);
    }

    protected override void CheckForActivation()
    {
        base.CheckForActivation();
        // Level changes drive activation; LevelChanged waits for level 20 and then removes itself.
        Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent += LevelChanged;
    }

    protected override void StartQuest()
    {
        // The hit, cinematic and fight-button handlers are attached only while the quest runs.
        // StartCinematic, CloseQuest, FinishQuest and DiscardQuest detach them, and removing a
        // handler that is not attached has no effect.
        Singleton<EnemyShipManager>.Instance.OnDamageEvent += EnemyHit;
        Singleton<EnemyShipManager>.Instance.CinematicTimeEvent += StartCinematic;
        Singleton<UIManager>.Instance.topPanel.FightButtonPressEvent += DiscardQuest;

        base.StartQuest();
        // Releases the pause requested at the end of WaitForUIExit so combat can go on during the
        // quest.
        Singleton<GameManager>.Instance.StopPausing(this);
        Singleton<QuestManager>.Instance.jeeves.Hide();
        Singleton<UIManager>.Instance.topPanel.HideBossButton();
        Singleton<UIManager>.Instance.topPanel.GetIn();
    }

    void EnemyHit()
    {
        // Checked on every damage event. With a trigger of about 33,000, a hit leaving 32,900
        // health starts the cinematic and one leaving 33,100 does not.
        if ((double)Singleton<EnemyShipManager>.Instance.HealthData.CurrentHealth <= healthTriggerValue)
        {
            StartCinematic();
        }
    }

    void LevelChanged(int amt)
    {
        // Exact match: only the increment that lands on level 20 starts the sequence.
        if ((int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel == 20)
        {
            // 0.33f is a float widened to double, so the factor is about 0.33000001 and the
            // trigger sits just above a third; a maximum of 1,000 gives about 330.
            healthTriggerValue = (double)Singleton<EnemyShipManager>.Instance.HealthData.MaximumHealth * 0.33f;
            // Unsubscribing here keeps a later level change from restarting the sequence.
            Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent -= LevelChanged;

            Singleton<UIManager>.Instance.HideInGameUI(true, true);
            Singleton<GameManager>.Instance.RequestPause(this);
            Singleton<AudioManager>.Instance.MuteBGM();
            Singleton<QuestManager>.Instance.jeeves.DisappearTabs();

            // The health boost and the Ready state come in the coroutine, after the UI has left.
            StartCoroutine(WaitForUIExit());
        }
    }

    IEnumerator WaitForUIExit()
    {
        // Waits for the bottom panel hidden by HideInGameUI to leave the screen.
        yield return new WaitUntil(() => !Singleton<UIManager>.Instance.bottomPanel.isOnScreen);

        yield return new WaitForSeconds(1);

        // The pause from LevelChanged is released for the entry sound and the 1.7 s wait; a new
        // pause is requested after the health change.
        Singleton<GameManager>.Instance.StopPausing(this);
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_CINEMATIC_ENTRY);

        yield return new WaitForSeconds(1.7f);

        // The maximum is raised first so CurrentHealth can be filled to it; for example, 1,000
        // becomes 100,000 at full health.
        Singleton<EnemyShipManager>.Instance.HealthData.MaximumHealth *= 100d;
        Singleton<EnemyShipManager>.Instance.HealthData.CurrentHealth = Singleton<EnemyShipManager>.Instance.HealthData.MaximumHealth;
        // The top panel gets the new maximum before the current value, so its bar is scaled to the
        // boosted health.
        Singleton<UIManager>.Instance.topPanel.SetMaxHP((double)Singleton<EnemyShipManager>.Instance.HealthData.MaximumHealth);
        Singleton<UIManager>.Instance.topPanel.UpdateEnemyHP((double)Singleton<EnemyShipManager>.Instance.HealthData.CurrentHealth);
        // Recomputed from the boosted maximum: 100,000 gives a trigger of about 33,000, replacing
        // the value set in LevelChanged.
        healthTriggerValue = (double)Singleton<EnemyShipManager>.Instance.HealthData.MaximumHealth * 0.33f;

        Singleton<GameManager>.Instance.RequestPause(this);
        // The quest becomes Ready only after the boost, with the game paused, and its tab is then
        // enabled.
        this.CurrentState = QuestState.Ready;
        Singleton<QuestManager>.Instance.EnableCurrentTab();
    }

    IEnumerator BuffEnemy()
    {
        yield return new WaitForSeconds(0.5f);
    }

    void StartCinematic()
    {
        // All three start triggers are removed first so a later hit or cinematic event can't run
        // this again.
        Singleton<EnemyShipManager>.Instance.CinematicTimeEvent -= StartCinematic;
        Singleton<EnemyShipManager>.Instance.OnDamageEvent -= EnemyHit;
        Singleton<UIManager>.Instance.topPanel.FightButtonPressEvent -= DiscardQuest;
        
        Singleton<EnemyShipManager>.Instance.StartEscape();
        // CinematicCompleted moves the quest to Exit once the escape ends.
        Singleton<EnemyShipManager>.Instance.CinematicCompleteEvent += CinematicCompleted;
        Singleton<GameManager>.Instance.RequestPause(this);
    }

    void CinematicCompleted()
    {
        Singleton<EnemyShipManager>.Instance.CinematicCompleteEvent -= CinematicCompleted;
        this.CurrentState = QuestState.Exit;
        ProceedToNextDialogue();
        Singleton<QuestManager>.Instance.HideQuestTabs();
    }

    protected override void CloseQuest()
    {
        Singleton<EnemyShipManager>.Instance.OnDamageEvent -= EnemyHit;
        Singleton<EnemyShipManager>.Instance.CinematicTimeEvent -= StartCinematic;
        Singleton<UIManager>.Instance.topPanel.FightButtonPressEvent -= DiscardQuest;
        Singleton<QuestManager>.Instance.EnableQuestTabs();
        base.CloseQuest();
    }

    protected override void FinishQuest()
    {
        Singleton<EnemyShipManager>.Instance.OnDamageEvent -= EnemyHit;
        Singleton<EnemyShipManager>.Instance.CinematicTimeEvent -= StartCinematic;
        Singleton<UIManager>.Instance.topPanel.FightButtonPressEvent -= DiscardQuest;

        base.FinishQuest();
        Singleton<GameManager>.Instance.StopPausing(this);
        Singleton<QuestManager>.Instance.jeeves.AppearTabs();
        Singleton<AudioManager>.Instance.UnMuteBGM();
        Singleton<UIManager>.Instance.ShowInGameUI();
        // The top panel is removed now and brought back by GetIn after 1.25 seconds through a
        // DOTween delayed call.
        Singleton<UIManager>.Instance.topPanel.Remove();

        DOVirtual.DelayedCall(1.25f, Singleton<UIManager>.Instance.topPanel.GetIn);
    }

    protected override void DiscardQuest()
    {
        Singleton<EnemyShipManager>.Instance.OnDamageEvent -= EnemyHit;
        Singleton<EnemyShipManager>.Instance.CinematicTimeEvent -= StartCinematic;
        Singleton<UIManager>.Instance.topPanel.FightButtonPressEvent -= DiscardQuest;

        base.DiscardQuest();
    }
}
