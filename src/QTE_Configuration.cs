/*
 * Defines the QTE config asset with separate premium, ad and free lists, each entry holding a
 * type, a chance and a minimum distance.
 */
using System.Collections.Generic;
using UnityEngine;

public class QTEConfig : ScriptableObject
{
	public List<PremiumQTEData> PremiumQTE = new List<PremiumQTEData>();
	public List<AdQTEData> AdQTE = new List<AdQTEData>();
	public List<FreeQTEData> FreeQTE = new List<FreeQTEData>();
}

[System.Serializable]
public class PremiumQTEData
{
	public PremiumQTEType Type;
	public float Chance;
    public int MinimumDistance;
}

[System.Serializable]
public class AdQTEData
{
	public AdQTEType Type;
	public float Chance;
    public int MinimumDistance;
}

[System.Serializable]
public class FreeQTEData
{
	public FreeQTEType Type;
	public float Chance;
    public int MinimumDistance;
}
