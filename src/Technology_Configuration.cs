/*
 * Defines the technology config asset: sets of technologies, each with a colour, plus a list of
 * integer research costs. Every technology carries one unique perk and one common perk, a maximum
 * level, a factor and an exponent.
 */
using System.Collections.Generic;
using UnityEngine;

public class TechnologyConfig : ScriptableObject
{
	public List<TechnologySetData> TechnologySets;
	public List<int> TechnologyResearchCosts;
}

[System.Serializable]
public class TechnologySetData
{
	public string Name;
    public Color SetColor;
	/// <summary>
	/// Starts as an empty list, so a new set has no technologies rather than a null list.
	/// </summary>
	public List<TechnologyData> Technologies = new List<TechnologyData>();
}

[System.Serializable]
public class TechnologyData
{
	public string Name;
	public string Description;
	public UniqueTechnologyPerkData UniquePerk;
    public CommonTechnologyPerkData CommonPerk;
	public int MaxTechnologyLevel;
	public float Factor;
	public float Exponent;
	public Sprite Icon;
	public Sprite Background;
}

[System.Serializable]
public class UniqueTechnologyPerkData
{
	public UniqueTechnologyType UniqueStat;
	/// <summary>
	/// The amount added to the perk's stat, paired with the stat type above.
	/// </summary>
	public float IncrementAmount;
}

[System.Serializable]
public class CommonTechnologyPerkData
{
    public CommonTechnologyType CommonStat;
    public float IncrementAmount;
}
