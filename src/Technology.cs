/*
 * Models one researchable technology inside a set: its level, two perks and the costs to level it
 * up or revoke it. Level 0 means locked; Unlock and each LevelUp raise it, and LevelUp hands the
 * new level to both perks, recomputes the three cost fields and refreshes the UI element. Revoking
 * charges crystals, strips both perks' benefits and resets the level to 0. Unlock, LevelUpPressed
 * and RevokePressed fire the static TechChangedEvent that all technologies share.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Analytics;
using Random = UnityEngine.Random;

[System.Serializable]
public class Technology
{
    public delegate void TechnologyChanged();

    public static TechnologyChanged TechChangedEvent;


    public string Name;
    public string Description;
    public ObscuredInt setIndex;
    
    public CommonTechnologyPerk CommonPerk;
    public UniqueTechnologyPerk UniquePerk;

    public ObscuredInt MaxTechnologyLevel;

    public ObscuredFloat Factor;
    public ObscuredFloat Exponent;
    
    public TechnologyElement UIComponent;

    /// <summary>
    /// Level 0 is treated as locked; TechnologySet.IsUnlocked checks for a level above 0.
    /// </summary>
    public ObscuredInt CurrentTechnologyLevel;
    public ObscuredInt NextUpgradeCost;

    public ObscuredInt RevokeCost;
    public ObscuredInt RevokeGain;

    public Technology(TechnologyData tData, int setIndex)
    {
        Name = tData.Name;
        Description = tData.Description;

        // Index of the owning set; RevokePressed uses it to find that set in
        // TechnologyHandler.Sets.
        this.setIndex = setIndex;
        
        CommonPerk = new CommonTechnologyPerk(tData.CommonPerk);
        UniquePerk = new UniqueTechnologyPerk(tData.UniquePerk);

        MaxTechnologyLevel = tData.MaxTechnologyLevel;

        Factor = tData.Factor;
        Exponent = tData.Exponent;

        CurrentTechnologyLevel = 0;
    }

    public void Unlock(bool showUnlockFeedback = true)
    {
        UIComponent.Unlock(showUnlockFeedback);
        // Unlocking is one level-up, from 0 to 1; no currency is charged here.
        LevelUp();

        if (TechChangedEvent != null)
        {
            TechChangedEvent();
        }
    }

    public void LevelUpPressed()
    {
        // Read before LevelUp, because LevelUp replaces NextUpgradeCost with the price of the
        // following level.
        int cost = NextUpgradeCost;
        
        LevelUp();

        Singleton<CurrencyManager>.Instance.Data.Decrement(cost);
        
        if (TechChangedEvent != null)
        {
            TechChangedEvent();
        }

        UIComponent.UpdateInfoWindow();
        
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_RESEARCH_LVL_UP);
    }

    public void RevokePressed()
    {
        
        // The displayed gain adds the handler's last unlock cost to RevokeGain.
        Singleton<UIManager>.Instance.TechnologyPanel.dataExplosion.StartCoinsParticle((int)RevokeGain + Singleton<TechnologyHandler>.Instance.LastTechnologyUnlockCost, 0);

        Singleton<CurrencyManager>.Instance.Crystals.Decrement(RevokeCost);

        Disable();

        UIComponent.UpdateInfoWindow();
        UIComponent.Revoke();
        
        // Lets the set hide itself if this was its last unlocked technology.
        Singleton<TechnologyHandler>.Instance.Sets[setIndex].CheckSetState();
        
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("TechnologyEvent:TechnologyRevoked", (int)UniquePerk.UniqueStat, false);

        if (TechChangedEvent != null)
        {
            TechChangedEvent();
        }
    }


    public void LevelUp()
    {
        CurrentTechnologyLevel++;

        // A cap is only checked when MaxTechnologyLevel is above 0.
        if (MaxTechnologyLevel > 0 && CurrentTechnologyLevel > MaxTechnologyLevel)
        {
            Debug.LogError("Let Technology level go above max allowed level");
            return;
        }

        if (CurrentTechnologyLevel == MaxTechnologyLevel)
        {
            Debug.Log("Technology Reached Max Level");
        }
        
        UniquePerk.LevelUp(CurrentTechnologyLevel);
        CommonPerk.LevelUp(CurrentTechnologyLevel);

        // At level L the next price is cost(L), so paying it moves the technology to L+1.
        NextUpgradeCost = GetNextUpgradeCost();
        RevokeCost = GetCrystalsExtractionCost();
        RevokeGain = GetCreditsExtractionPayout();
        
        UIComponent.Evaluate(this);
    }

    void Disable()
    {
        if (CurrentTechnologyLevel <= 0)
        {
            Debug.LogError("Let Technology level go below 0");
            return;
        }
        
        // Resets to 0, so the technology counts as locked again and the next Unlock starts from
        // level 1.
        UniquePerk.RemovePerkBenefits();
        CommonPerk.RemovePerkBenefits();
        CurrentTechnologyLevel = 0;
    }

    int GetNextUpgradeCost()
    {
        return GetTechnologyUpgradeCost(CurrentTechnologyLevel);
    }


    /// <summary>
    /// Sums cost(1) up to cost(L-1), which is what LevelUpPressed charged to go from level 1 to L;
    /// with Factor 0.5 and Exponent 2, level 3 returns 2 + 8 = 10.
    /// </summary>
    int GetCreditsExtractionPayout()
    {
        int total = 0;
        
        for (int i = 1; i < CurrentTechnologyLevel; i++)
        {
            total += GetTechnologyUpgradeCost(i);
        }

        return total;
    }

    int GetCrystalsExtractionCost()
    {
        // The base plus a fixed amount per level, rounded; with base 5 and multiplier 2, level 3
        // costs 11 crystals.
        return Mathf.RoundToInt(Singleton<GameManager>.Instance.Config.GameConstants.BaseCreditsExtractionCost + (int)CurrentTechnologyLevel * Singleton<GameManager>.Instance.Config.GameConstants.CreditsExtractionCostMultiplier);
    }

    int GetTechnologyUpgradeCost(int nextLevel)
    {
        // Factor divides the cost: with Factor 0.5 and Exponent 2, level 3 gives ceil(2 * 9) = 18.
        return Mathf.CeilToInt((1.0f / Factor) * Mathf.Pow(nextLevel, Exponent));
    }
}
