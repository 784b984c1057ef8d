/*
 * Builds runtime module sets from a PlayerConfig, then activates them one set at a time in list
 * order, counting activated sets and those that transform. ActivatedModules is both that count and
 * the index of the next set ActivateNextModule turns on, and DectivateModule walks it back from
 * the last one. Save writes one module index or -1 per set into the working save data, and Load
 * replays those through ActivateNextModule. Init must therefore run first, and ActivatedModules
 * should be zero when Load starts.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
[System.Serializable]
public class ModuleHandler
{
    #region Variables       
    public delegate void ModuleActivated();
    [SerializeField]
    private ObscuredInt
        _lastTransformationLevel = 0,
        _nextTransformationLevel = 0;
    [SerializeField]
    [Header("Activated Modules: Module That The Player is currently on")]
    public ObscuredInt ActivatedModules;
    [Header("Activated Transformations: Transformation Modules Already Activated")]
    public ObscuredInt ActivatedTransformations;
    [Header("Transformation Level Startpoints")]
    public List<ModuleSet> ModuleSets;
    /// <summary>
    /// Raised after each activation once the counters are updated; when left unset, nothing is
    /// called.
    /// </summary>
    public ModuleActivated OnModuleActivateEvent;

    #endregion

    #region Properties

    public ObscuredInt LastTransformationLevel
    {
        get { return _lastTransformationLevel; }
    }
    public ObscuredInt NextTransformationLevel
    {
        get { return _nextTransformationLevel; }
    }
    #endregion

    #region Initializing Methods

    public void Init(PlayerConfig config)
    {
        // Replaces any previous list with fresh copies, so every set and module starts not
        // activated.
        ModuleSets = new List<ModuleSet>();
        for (int i = 0; i < config.ModuleSets.Count; i++)
        {
            ModuleSet tempModSet = new ModuleSet();
            tempModSet.Name = config.ModuleSets[i].Name;
            tempModSet.VisualUpgradeNumber = config.ModuleSets[i].VisualUpgradeNumber;
            tempModSet.DoesTransformation = config.ModuleSets[i].DoesTransformation;
            tempModSet.Modules = new List<Module>();
            for (int j = 0; j < config.ModuleSets[i].Modules.Count; j++)
            {

                Module module = new Module();
                module.name = config.ModuleSets[i].Modules[j].Name;
                module.icon = config.ModuleSets[i].Modules[j].Icon;
                module.ModulePerks = new List<ModulePerk>();
                for (int k = 0; k < config.ModuleSets[i].Modules[j].Perks.Count; k++)
                {
                    ModulePerk modulePerk = new ModulePerk();
                    modulePerk.statType = config.ModuleSets[i].Modules[j].Perks[k].StatType;
                    modulePerk.Amount = config.ModuleSets[i].Modules[j].Perks[k].Amount;
                    module.ModulePerks.Add(modulePerk);
                }
                tempModSet.Modules.Add(module);
            }
            ModuleSets.Add(tempModSet);
        }
    }

    public void Save()
    {
        // Assumes WorkingGameData.ModuleSave has an entry for every index of ModuleSets.
        for (int i = 0; i < ModuleSets.Count; i++)
        {

            if (ModuleSets[i].IsActivated)
            {
                for (int j = 0; j < ModuleSets[i].Modules.Count; j++)
                {
                    if (ModuleSets[i].Modules[j].IsActivated)
                    {
                        // Records the first activated module in the set; an activated set with no
                        // module marked activated keeps its previous saved entry.
                        SaveHandler.Instance.WorkingGameData.ModuleSave[i].UnlockedModuleIndex = ObscuredInt.Encrypt(j);
                        break;
                    }
                }
            }
            else
            {
                SaveHandler.Instance.WorkingGameData.ModuleSave[i].UnlockedModuleIndex = ObscuredInt.Encrypt(-1);
            }
        }
    }
    public void Load()
    {
        int unlockedModule;
        for (int i = 0; i < ModuleSets.Count; i++)
        {
            // Entries are applied to ModuleSets[ActivatedModules], not to set i: saved [1, -1, 0]
            // activates module 1 of set 0, then module 0 of set 1.
            unlockedModule = ObscuredInt.Decrypt(SaveHandler.Instance.WorkingGameData.ModuleSave[i].UnlockedModuleIndex);
            if (unlockedModule != -1)
                ActivateNextModule(unlockedModule);
        }
    }
    #endregion
    #region Methods
    /// <summary>
    /// ActivatedModules must be below ModuleSets.Count. ModuleSet.Activate runs before the
    /// increment, so any read of ActivatedModules during it sees this set's zero-based position.
    /// </summary>
    public void ActivateNextModule(int moduleIndex)
    {
        ModuleSets[ActivatedModules].Activate(moduleIndex);        //Turn On Perks For New Module
        if (ModuleSets[ActivatedModules].DoesTransformation)
        {
            ActivatedTransformations++;                             // If The Activated Module Does Transformation - Increase
        }
        ActivatedModules++;                                         //Increase The Module Level
        if (OnModuleActivateEvent != null)
            OnModuleActivateEvent();
    }
    public void DectivateModule(int setIndex)
    {
        // Undoes the most recent activation; with ActivatedModules at zero the index is -1 and the
        // list access throws. No event is raised here.
        ModuleSets[ActivatedModules - 1].Deactivate();
        if (ModuleSets[ActivatedModules - 1].DoesTransformation)
        {
            ActivatedTransformations--;
        }
        ActivatedModules--;
    }
    #endregion
}
