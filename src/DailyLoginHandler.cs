/*
 * Tracks the first and most recent login dates and raises daily analytics events once per new
 * server date. Load restores both dates from the save, setting unset ones to today. Init then
 * compares the last login with today. Save writes both dates back encrypted.
 */
using System;

public class DailyLoginHandler : Singleton<DailyLoginHandler>, ISaveable
{
    public DateTime FirstLoginTime;
    public DateTime LastLoginTime;


    public void Init()
    {
        DateTime todaysDate = TimeManager.Instance.ServerTime.Date;
        DateTime lastDate = LastLoginTime.Date;

        // A negative result means today is a new day; an equal date means this day was already
        // counted, so no event is sent again.
        int compareVal = lastDate.CompareTo(todaysDate);
        if (compareVal < 0)
        {
            // Day index is whole days since the first login, so a first login three days earlier
            // gives events named Day3.
            int day = todaysDate.Subtract(FirstLoginTime).Days;
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("DailyLoginEvent:Day" + day + ":Distance", (int)EnemyShipManager.Instance.LevelData.CurrentLevel);
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("DailyLoginEvent:Day" + day + ":Data", (float)CurrencyManager.Instance.Data.Visual);
            LastLoginTime = todaysDate;
        }
        else if (compareVal > 0)
        {
            UnityEngine.Debug.LogError("Last day was in the future!?!?");
        }
    }

    public void Save()
    {
        SaveHandler.Instance.WorkingGameData.DailyLoginSave.LastLoginTime = CodeStage.AntiCheat.ObscuredTypes.ObscuredLong.Encrypt(LastLoginTime.ToBinary());
        SaveHandler.Instance.WorkingGameData.DailyLoginSave.FirstLoginTime = CodeStage.AntiCheat.ObscuredTypes.ObscuredLong.Encrypt(FirstLoginTime.ToBinary());
    }

    public void Load()
    {
        LastLoginTime = DateTime.FromBinary(CodeStage.AntiCheat.ObscuredTypes.ObscuredLong.Decrypt(SaveHandler.Instance.WorkingGameData.DailyLoginSave.LastLoginTime));
        FirstLoginTime = DateTime.FromBinary(CodeStage.AntiCheat.ObscuredTypes.ObscuredLong.Decrypt(SaveHandler.Instance.WorkingGameData.DailyLoginSave.FirstLoginTime));

        // A stored value equal to DateTime.MinValue is taken as unset and replaced with today's
        // server date, so a fresh save counts today as day 0.
        if (FirstLoginTime == DateTime.MinValue) FirstLoginTime = TimeManager.Instance.ServerTime.Date;
        if (LastLoginTime == DateTime.MinValue) LastLoginTime = TimeManager.Instance.ServerTime.Date;


    }
}
