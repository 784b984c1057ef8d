/*
 * Holds one leveled perk that adds its current amount to one damage multiplier field in
 * GameManager.Instance.GameBonuses, with CommonStat choosing the field. LevelUp first calls
 * RemovePerkBenefits to subtract the old contribution, then writes the new one. The shared field
 * therefore carries this perk's current amount once, not a running sum of every level.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]
public class CommonTechnologyPerk
{
    public CommonTechnologyType CommonStat;
    public ObscuredFloat IncrementAmount;

    /// <summary>
    /// Contribution currently added to the shared field; zero until the first LevelUp and again
    /// after RemovePerkBenefits.
    /// </summary>
    private ObscuredFloat _amount;

    #region Constructors
    public CommonTechnologyPerk(CommonTechnologyPerkData perkData)
    {
        CommonStat = perkData.CommonStat;
        IncrementAmount = perkData.IncrementAmount;
        _amount = 0;
    }
    #endregion
    #region Properties
    public ObscuredFloat Amount
    {
        get
        {
            return _amount;
        }
    }
    #endregion
    #region Methods
    /// <summary>
    /// Returns what LevelUp(currentLvl + 1) would set: with IncrementAmount 0.05 and currentLvl 2
    /// this gives 4 × 0.05 = 0.2.
    /// </summary>
    public float GetNextLevelAmount(int currentLvl)
    {
        return (currentLvl + 2) * IncrementAmount;
    }
    public void LevelUp(int curLevel)
    {
        RemovePerkBenefits();
        // Level 0 already grants one increment: IncrementAmount 0.05 at curLevel 2 gives 0.05 + 2
        // × 0.05 = 0.15.
        _amount = IncrementAmount + curLevel * IncrementAmount;
        switch (CommonStat)
        {
            case CommonTechnologyType.None:
                break;
            case CommonTechnologyType.AllDamageMultiplier:
                GameManager.Instance.GameBonuses.TechAllDamageMultiplier += Amount;
                break;
            case CommonTechnologyType.ClassDamageMultiplierArcane:
                GameManager.Instance.GameBonuses.TechClassDamageMultiplierArcane += Amount;
                break;
            case CommonTechnologyType.ClassDamageMultiplierVoid:
                GameManager.Instance.GameBonuses.TechClassDamageMultiplierVoid += Amount;
                break;
            case CommonTechnologyType.ClassDamageMultiplierInfernal:
                GameManager.Instance.GameBonuses.TechClassDamageMultiplierInfernal += Amount;
                break;
        }
    }
    public void RemovePerkBenefits()
    {
        switch (CommonStat)
        {
            case CommonTechnologyType.None:
                break;
            case CommonTechnologyType.AllDamageMultiplier:
                GameManager.Instance.GameBonuses.TechAllDamageMultiplier -= Amount;
                break;
            case CommonTechnologyType.ClassDamageMultiplierArcane:
                GameManager.Instance.GameBonuses.TechClassDamageMultiplierArcane -= Amount;
                break;
            case CommonTechnologyType.ClassDamageMultiplierVoid:
                GameManager.Instance.GameBonuses.TechClassDamageMultiplierVoid -= Amount;
                break;
            case CommonTechnologyType.ClassDamageMultiplierInfernal:
                GameManager.Instance.GameBonuses.TechClassDamageMultiplierInfernal -= Amount;
                break;
        }
        // Zeroing after subtracting makes a repeated call subtract nothing.
        _amount = 0;
    }
    #endregion
}
