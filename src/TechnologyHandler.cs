/*
 * Builds one TechnologySet per config entry and keeps the running totals: technologies unlocked,
 * sets finished, and the last and next unlock costs taken from the cost table.
 * RecalculateTechnologiesResearched runs on every Technology.TechChangedEvent and moves the
 * per-set bonus on the credit payout multiplier. Save and Load mirror each technology's level into
 * WorkingGameData.TechnologySetSave, growing those lists as needed.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class TechnologyHandler : Singleton<TechnologyHandler>, ISaveable
{
    public List<TechnologySet> Sets;
    public TechnologyConfig Config;

    public int NextTechnologyUnlockCost;

    public int LastTechnologyUnlockCost;
    public int TotalTechnologiesResearched;
    /// <summary>
    /// Remembered between recalculations so that the bonus it added last time can be taken back
    /// off.
    /// </summary>
    private int FinishedSets;

    public delegate void UnlockTechnologyEvent(int total);

    public UnlockTechnologyEvent OnTechnologyUnlockEvent;

    public void Init()
    {
        Sets = new List<TechnologySet>();

        for (int i = 0; i < Config.TechnologySets.Count; i++)
        {
            Sets.Add(new TechnologySet(Config.TechnologySets[i], i));
        }

        // Subscribes first, then computes the initial totals once.
        Technology.TechChangedEvent += RecalculateTechnologiesResearched;
        RecalculateTechnologiesResearched();
    }

    public void Save()
    {
        for (int i = 0; i < Sets.Count; i++)
        {
            // Saves with fewer sets or technologies than the config are padded with new entries
            // before they are indexed.
            if (SaveHandler.Instance.WorkingGameData.TechnologySetSave.Count <= i)
            {
                SaveHandler.Instance.WorkingGameData.TechnologySetSave.Add(new TechnologySetSaveData());
            }


            for (int j = 0; j < Sets[i].Technologies.Count; j++)
            {
                if (SaveHandler.Instance.WorkingGameData.TechnologySetSave[i].Technologies.Count <= j)
                {
                    SaveHandler.Instance.WorkingGameData.TechnologySetSave[i].Technologies.Add(new TechnologySaveData());
                }

                SaveHandler.Instance.WorkingGameData.TechnologySetSave[i].Technologies[j].TechnologyLevel =
                    ObscuredInt.Encrypt(Sets[i].Technologies[j].CurrentTechnologyLevel);
            }
        }
    }

    public void Load()
    {
        for (int i = 0; i < Sets.Count; i++)
        {
            if (SaveHandler.Instance.WorkingGameData.TechnologySetSave.Count <= i)
            {
                SaveHandler.Instance.WorkingGameData.TechnologySetSave.Add(new TechnologySetSaveData());
            }

            for (int j = 0; j < Sets[i].Technologies.Count; j++)
            {
                if (SaveHandler.Instance.WorkingGameData.TechnologySetSave[i].Technologies.Count <= j)
                {
                    SaveHandler.Instance.WorkingGameData.TechnologySetSave[i].Technologies.Add(new TechnologySaveData());
                }

                var techLevel = ObscuredInt.Decrypt(SaveHandler.Instance.WorkingGameData.TechnologySetSave[i].Technologies[j].TechnologyLevel);
                // A level of 0 or less means locked, so nothing is restored.
                if (techLevel <= 0)
                {
                    continue;
                }
                Sets[i].ForceUnlockTechnology(j);

                // The unlock is followed by techLevel - 1 LevelUp calls, e.g. a saved level 4
                // gives 3 calls.
                for (int k = 0; k < techLevel - 1; k++)
                {
                    Sets[i].Technologies[j].LevelUp();
                }
            }

            Sets[i].UIComponent.UpdateProgress(Sets[i].NumberOfTechnologiesUnlocked());
        }

        UIManager.Instance.TechnologyPanel.EvaluateButton();
    }

    private int GetNextTechnologyUnlockCost()
    {
        // Indexed by the current total, so the cost table needs an entry for each unlock that can
        // still happen.
        return Config.TechnologyResearchCosts[TotalTechnologiesResearched];
    }

    private int GetLastTechnologyUnlockCost()
    {
        if (TotalTechnologiesResearched > 0)
        {
            // The cost of the most recent unlock, or 0 before any unlock.
            return Config.TechnologyResearchCosts[TotalTechnologiesResearched - 1];
        }

        return 0;

    }

    public void UnlockTechnology()
    {
        var done = false;

        while (!done)
        {
            // Picks random sets until one reports a successful unlock.
            done = Sets[Random.Range(0, Sets.Count)].UnlockTechnology();
        }
    }

    public void RecalculateTechnologiesResearched()
    {
        TotalTechnologiesResearched = 0;
        // Removes the previous bonus before recounting and then adds the new one, so repeated
        // calls do not stack; with 0.1 per set, going from 2 to 3 finished sets subtracts 0.2 and
        // adds 0.3.
        GameManager.Instance.GameBonuses.BonusCreditPayoutMultiplier -= FinishedSets *
                                                                        GameManager.Instance.Config.GameConstants
                                                                            .CreditPayoutPerSetMultiplier;
        FinishedSets = 0;
        foreach (var set in Sets)
        {
            var toAdd = set.NumberOfTechnologiesUnlocked();
            TotalTechnologiesResearched += toAdd;
            // A set counts as finished when exactly 3 of its technologies are unlocked.
            if (toAdd == 3)
            {
                ++FinishedSets;
            }
        }

        GameManager.Instance.GameBonuses.BonusCreditPayoutMultiplier += FinishedSets *
                                                                        GameManager.Instance.Config.GameConstants
                                                                            .CreditPayoutPerSetMultiplier;

        LastTechnologyUnlockCost = GetLastTechnologyUnlockCost();
        if (FinishedSets == Config.TechnologySets.Count)
        {
            // With every set finished there is no next cost, so int.MaxValue is used and the cost
            // table is not read past its end.
            NextTechnologyUnlockCost = int.MaxValue;
        }
        else
        {
            NextTechnologyUnlockCost = GetNextTechnologyUnlockCost();
        }
    }

    public bool AreAllSetsUnlocked()
    {
        return FinishedSets == Sets.Count;
    }

    public void ResearchNextTechnology()
    {
        UnlockTechnology();
        OnTechnologyUnlockEvent?.Invoke(TotalTechnologiesResearched);
        // The charge is LastTechnologyUnlockCost as it stands after UnlockTechnology and the event
        // have run.
        CurrencyManager.Instance.Data.Decrement(LastTechnologyUnlockCost);
    }

}
