/*
 * Defines the in-app purchase config asset and the per-product record of name, description, type,
 * store product id and reward amount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPConfig : ScriptableObject
{
    public List<IAPData> IAP;

    /// <summary>
    /// Builds 7 default entries, one per IAPType value from 0 to 6, each with the same product id
    /// string and a reward of 0.
    /// </summary>
    public IAPConfig() {
        IAP = new List<IAPData>();
        for (int i = 0; i < 7; i++) {
            var iapdata = new IAPData();
            iapdata.ProductID = "Placeholder";
            iapdata.Reward = 0;
            iapdata.Type = (IAPType)i;
            IAP.Add(iapdata);
        }
    }
}

[System.Serializable]
public class IAPData {
    public string Name;
    public string Description;
    public IAPType Type;
    public string ProductID;
    public int Reward;
}
