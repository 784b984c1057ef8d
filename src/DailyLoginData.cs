/*
 * Stores the first and last login times as encrypted DateTime binary values, both starting at
 * DateTime.MinValue.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class DailyLoginData
{
    public long FirstLoginTime;
    public long LastLoginTime;

    public DailyLoginData()
    {
        FirstLoginTime = ObscuredLong.Encrypt(System.DateTime.MinValue.ToBinary());
        LastLoginTime = ObscuredLong.Encrypt(System.DateTime.MinValue.ToBinary());
    }
}
