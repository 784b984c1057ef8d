/*
 * Describes one purchasable product: display text, type, store product ID, cost string and an
 * encrypted reward.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class IAP
{
    public string Name;
    public string Description;
    public IAPType Type;
    public string ProductID;
    public string Cost;
    public ObscuredInt Reward;
}
