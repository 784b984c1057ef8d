/*
 * Stores an offer's start time and state as encrypted values, starting at DateTime.MinValue and
 * zero.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class IntroOfferData
{
    public long StartTime;
    public int State;

    public IntroOfferData()
    {
        StartTime = ObscuredLong.Encrypt(System.DateTime.MinValue.ToBinary());
        State = ObscuredInt.Encrypt(0);
    }
}
