/*
 * Builds a group of technologies with its UI holder and unlocks its members. The constructor
 * creates a UI element for each technology and gives each one the set's index. A technology counts
 * as unlocked when its level is above 0; the set is shown when its first technology unlocks and
 * hidden again by CheckSetState once none are left.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[System.Serializable]
public class TechnologySet
{
    public string Name;
    public List<Technology> Technologies;

    public TechnologySetHolder UIComponent;

    public TechnologySet(TechnologySetData tSetdata, int setIndex)
    {
        Name = tSetdata.Name;
        // The holder is created before the loop because each technology's UI element is added to
        // it.
        UIComponent = Singleton<UIManager>.Instance.TechnologyPanel.CreateTechnologySetElement(tSetdata);

        Technologies = new List<Technology>();

        foreach (TechnologyData tData in tSetdata.Technologies) 
        {
            // setIndex must match this set's position in TechnologyHandler.Sets, since
            // Technology.RevokePressed looks the set up by it.
            Technology technology = new Technology(tData, setIndex);
            technology.UIComponent = UIComponent.AddTechnology(tData);
            technology.UIComponent.Evaluate(technology);

            Technologies.Add(technology);
        }
    }

    public void CheckSetState()
    {
        UIComponent.UpdateProgress(NumberOfTechnologiesUnlocked());

        // Called after a revoke, so reaching zero hides the set again.
        if (NumberOfTechnologiesUnlocked() == 0)
        {
            UIComponent.HideSet();
        }
    }

    public int NumberOfTechnologiesUnlocked()
    {
        int unlockedTechnologies = 0;
        
        for (int i = 0; i < Technologies.Count; i++)
        {
            if (this.IsUnlocked(i))
            {
                unlockedTechnologies++;
            }
        }

        return unlockedTechnologies;
    }

    public bool UnlockTechnology()
    {
        // Stopping early here ensures the random loop below always has a locked technology to
        // find.
        if (NumberOfTechnologiesUnlocked() == Technologies.Count)
        {
            return false;
        }

        while (true)
        {
            // Retries until it picks a locked technology; with 4 technologies and 3 unlocked, each
            // pick has a 1 in 4 chance.
            int selectedTechnology = Random.Range(0, Technologies.Count);
                

            if (!IsUnlocked(selectedTechnology))
            {
                // Checked before Unlock, so the set is shown only for its first unlock.
                if (NumberOfTechnologiesUnlocked() == 0)
                {
                    UIComponent.ShowSet();
                }

                Technologies[selectedTechnology].Unlock();
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("TechnologyEvent:TechnologyUnlocked", (int)Technologies[selectedTechnology].UniquePerk.UniqueStat, true);
                UIComponent.UpdateProgress(NumberOfTechnologiesUnlocked());
                
                // After the last unlock the panel also shows the set-complete message; both paths
                // scroll to the new technology.
                if (NumberOfTechnologiesUnlocked() == Technologies.Count)
                {
                    Singleton<UIManager>.Instance.TechnologyPanel.ScrollTo(UIComponent, selectedTechnology);
                    Singleton<UIManager>.Instance.TechnologyPanel.ShowSetComplete(UIComponent);
                }
                else
                {
                    Singleton<UIManager>.Instance.TechnologyPanel.ScrollTo(UIComponent, selectedTechnology);
                }

                return true;
            }
        }
    }

    /// <summary>
    /// Unlocks a chosen index with no unlock feedback, analytics or scrolling; it does nothing if
    /// the set is complete or the technology is already unlocked.
    /// </summary>
    public void ForceUnlockTechnology(int techIndex)
    {
        {
            if(NumberOfTechnologiesUnlocked() == Technologies.Count)
            {
                return;
            }
            
            if (IsUnlocked(techIndex))
            {
                return;
            }
                    
            if (NumberOfTechnologiesUnlocked() == 0)
            {
                UIComponent.ShowSet();
            }
        
            Technologies[techIndex].Unlock(false);
            UIComponent.UpdateProgress(NumberOfTechnologiesUnlocked());

        }
    }
    
    bool IsUnlocked(int index)
    {
        // An index outside the list throws from the List indexer.
        return Technologies[index].CurrentTechnologyLevel > 0;
    }
}
