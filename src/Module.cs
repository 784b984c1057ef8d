/*
 * Groups perks that switch on and off together; the IsActivated guard in both methods stops
 * repeated calls from applying or removing the perks twice.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]
public class Module
{
    public string name;
    public Sprite icon;
    public List<ModulePerk> ModulePerks;
    [ShowOnly]
    public bool IsActivated = false;

    public void Activate()
    {
        if (IsActivated)
            return;
        foreach (ModulePerk perk in ModulePerks)
        {
            perk.Activate();
        }

        // Set after the loop, so if a perk throws, the module stays marked inactive.
        IsActivated = true;

    }
    public void Deactivate()
    {
        if (!IsActivated)
            return;
        foreach (ModulePerk perk in ModulePerks)
        {
            perk.Deactivate();
        }
        IsActivated = false;
    }
}
