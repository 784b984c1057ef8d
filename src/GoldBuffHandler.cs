using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The gold booster: from the configured distance on, the in-game button offers it; once
/// activated it adds BuffMultiplier to the all-gold multiplier for BuffDuration seconds of server
/// time, also across sessions, while the button shows the time left.
/// </summary>
public class GoldBuffHandler : Singleton<GoldBuffHandler>, ISaveable
{
    /// <summary>
    /// Added to the all-gold multiplier while active; 1 doubles gold from a base of 1.
    /// </summary>
    public float BuffMultiplier = 1f;
    /// <summary>
    /// Length of one booster in seconds.
    /// </summary>
    public float BuffDuration = 1800f;

    private DateTime activationTime = DateTime.MinValue;
    private bool isActive;
    private bool initialised;
    private int shownSeconds = -1;

    public bool IsBuffActive
    {
        get { return isActive; }
    }

    public DateTime BuffEndTime
    {
        get { return activationTime == DateTime.MinValue ? DateTime.MinValue : activationTime.AddSeconds(BuffDuration); }
    }

    public void Init()
    {
        Singleton<EnemyShipManager>.Instance.LevelData.LevelChangedEvent += EvaluateButton;
        initialised = true;
    }

    public void Load()
    {
        activationTime = DateTime.FromBinary(ObscuredLong.Decrypt(Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.LastGoldBuffActivation));

        if (TimeLeft.TotalSeconds > 0)
        {
            StartBuff();
        }
        else
        {
            EvaluateButton();
        }
    }

    public void Save()
    {
        Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.LastGoldBuffActivation = ObscuredLong.Encrypt(activationTime.ToBinary());
    }

    public void ActivateGoldBuff()
    {
        if (isActive)
        {
            return;
        }

        activationTime = Singleton<TimeManager>.Instance.ServerTime;
        StartBuff();
        Singleton<SaveHandler>.Instance.SaveData(true);
    }

    private TimeSpan TimeLeft
    {
        get
        {
            if (activationTime == DateTime.MinValue)
            {
                return TimeSpan.Zero;
            }

            return BuffEndTime - Singleton<TimeManager>.Instance.ServerTime;
        }
    }

    private void StartBuff()
    {
        isActive = true;
        shownSeconds = -1;
        Singleton<GameManager>.Instance.GameBonuses.BonusGoldBuffMultiplier = BuffMultiplier;
        Singleton<UIManager>.Instance.inGameScreen.DisableGoldBuffBtn();
        UpdateTimer();
    }

    private void EndBuff()
    {
        isActive = false;
        Singleton<GameManager>.Instance.GameBonuses.BonusGoldBuffMultiplier = 0f;
        EvaluateButton();
    }

    /// <summary>
    /// Offers the booster once the distance requirement is met; the running booster keeps the
    /// button disabled.
    /// </summary>
    private void EvaluateButton()
    {
        if (isActive)
        {
            return;
        }

        if ((int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel >= Singleton<GameManager>.Instance.Config.GameConstants.GoldBuffMinimumDistanceRequirement)
        {
            Singleton<UIManager>.Instance.inGameScreen.ShowGoldBuffBtn();
        }
        else
        {
            Singleton<UIManager>.Instance.inGameScreen.HideGoldBuffBtn();
        }
    }

    private void Update()
    {
        if (!initialised || !isActive)
        {
            return;
        }

        UpdateTimer();
    }

    private void UpdateTimer()
    {
        TimeSpan left = TimeLeft;
        if (left.TotalSeconds <= 0)
        {
            EndBuff();
            return;
        }

        // The label changes once a second, e.g. "29:59".
        int seconds = (int)left.TotalSeconds;
        if (seconds != shownSeconds)
        {
            shownSeconds = seconds;
            Singleton<UIManager>.Instance.inGameScreen.timerTxt = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }
    }
}
