/*
 * Serializable holder of obscured base, maximum and current health values.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class HealthInfo
{
	public ObscuredDouble baseHealth;
	
    public ObscuredDouble MaximumHealth;
    public ObscuredDouble CurrentHealth;
}
