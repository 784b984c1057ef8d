/*
 * Tracks which single module of a set is on, forwards activation to that module, and adds an entry
 * to the module panel. Deactivate switches off the module at ActivatedModuleIndex, which is the
 * one Activate last recorded.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]
public class ModuleSet
{
    public string Name;
    public List<Module> Modules;
    [ShowOnly]
    public ObscuredInt
        VisualUpgradeNumber = 0;
    [ReadOnly]
    private ObscuredInt
        ActivatedModuleIndex = -1;
    public bool DoesTransformation;
    [ReadOnly]
    public bool IsActivated;

    public void Activate(int moduleIndex)
    {

        Modules[moduleIndex].Activate();
        ActivatedModuleIndex = moduleIndex;
        IsActivated = true;
        // Module 0 is placed on the left, any other index on the right.
        UIManager.Instance.modulePanel.AddModule(GameManager.Instance.PlayerShipObject.ModuleHandlerObject.ActivatedModules, moduleIndex == 0 ? ModulePosition.LEFT : ModulePosition.RIGHT, this);
    }
    public void Deactivate()
    {
        if (!IsActivated)
            return;
        IsActivated = false;
        Modules[ActivatedModuleIndex].Deactivate();
        ActivatedModuleIndex = -1;
    }
}
