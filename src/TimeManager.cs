/*
 * Keeps a start time so that ServerTime equals that start plus Time.realtimeSinceStartup. The
 * start is set either from a supplied server time or from the local clock, and TimeSet marks that
 * it is ready. GetOfflineTime measures from the last saved timestamp to ServerTime.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public class TimeManager : Singleton<TimeManager>
{
    public bool TimeSet;
    private DateTime _gameStartTime;

    public DateTime ServerTime => _gameStartTime.AddSeconds(Time.realtimeSinceStartup);

    public DateTime GameStartTime => _gameStartTime;

    public TimeSpan GetOfflineTime()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            return ServerTime.Subtract(DateTime.FromBinary(ObscuredLong.Decrypt(SaveHandler.Instance.WorkingGameData.GameSave.LastSaveTime)));
        }
        // With no network, the offline time counts as zero.
        return new TimeSpan(0);
    }

    public void SetServerTime(DateTime time)
    {
        // Converted to local time, so it is on the same clock as the DateTime.Now path below.
        _gameStartTime = time.ToLocalTime();
        TimeSet = true;
    }

    public void SetLocalServerTime()
    {
        // Backdates the start by the time already elapsed, so ServerTime is now equal to
        // DateTime.Now.
        _gameStartTime = DateTime.Now.AddSeconds(-Time.realtimeSinceStartup);
        TimeSet = true;
    }
}
