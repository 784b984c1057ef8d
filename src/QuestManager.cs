/*
 * Keeps the game's quest lists, a fixed chain of scripted tutorial quests and a pool of repeatable
 * common quests, and moves quests between being offered, shown in the assistant's panel and
 * removed. Init builds both lists as components on this object, each with its config entry, and
 * hooks every quest's state event into QuestStateChange. That method is the hub: a quest going
 * Ready triggers slot filling, Active hooks progress updates, and Removed frees its slot and
 * resets the quest. Load must follow Init, as it restores amounts, targets and saved states onto
 * those same objects and either keeps or redraws the three offered common quests. StartJeevesFTUE
 * runs on the first ship spawn and turns saved states into live ones; Save writes the lists back
 * into the working save data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class QuestManager : Singleton<QuestManager>
{
    #region VARIABLES
    /// <summary>
    /// Compared against the current level in WaitForCommonQuests; reaching it, or having any
    /// research, unlocks common quests.
    /// </summary>
    [SerializeField]
    int distanceForCommonQuests = 151;
    [SerializeField]
    RectTransform arrowPointer;

    [SerializeField]
    GameObject newQuestsBtn;
    [SerializeField]
    GameObject newQuestsNotif;

    public QuestConfig config;

    public Sprite selectedTab;
    public Color selectedColor;
    public Sprite unSelectedTab;
    public Color unSelectedColor;

    public Color defaultProgressColor;
    public Color defaultProgressColor2;
    public Color completeProgressColor;

    public Sprite claimSprite;
    public Sprite goToSprite;
    
    public Sprite activeStar;
    public Sprite disabledStar;


    /// <summary>
    /// Built in PopulateScriptedQuests. The order of adds matters, since GoldShipmentFTUE_isActive
    /// reads the last entry and Save and Load pair save entries with list positions.
    /// </summary>
    List<QuestBase> scriptedQuests;
    /// <summary>
    /// Pool of all common quest components; AssignCommonQuests draws the offers from it.
    /// </summary>
    List<QuestBase> commonQuests;
    /// <summary>
    /// Quests currently shown in the panel. QuestStateChange removes entries when a quest becomes
    /// Removed, and forced scripted quests can push the count past maximumAllowedQuests.
    /// </summary>
    List<QuestBase> activeQuests;
    /// <summary>
    /// Up to three common quests on offer in questWindow; Save stores their IDs and Load looks them
    /// up again in commonQuests.
    /// </summary>
    List<QuestBase> CommonQuestAssignmentList;

    public Duplicator bgOverlay;
    public GameObject dockBtn;

    public QuestFeedbackObj feedbackObj;

    /// <summary>
    /// Length of one refresh period for the offered list, in hours; CalculateNextRefreshmentTime
    /// splits the day into periods of this size.
    /// </summary>
    public int NumberOfHoursToRefreshQuest = 8;
    /// <summary>
    /// Next moment the offered list is redrawn; it is saved as an encrypted binary DateTime.
    /// </summary>
    DateTime RefreshAssignmentListTime;

    public JeevesController jeeves;
    public RectTransform jeevesPanel;

    public QuestAssignmentWindow questWindow;

    /// <summary>
    /// Slot limit checked through availableSlots on non-forced adds.
    /// </summary>
    public int maximumAllowedQuests = 3;

    float refreshQuestListTime = 0;

    /// <summary>
    /// -1 means no quest is selected; the slot methods and ShowQuest set it.
    /// </summary>
    int _currentQuestID = -1;
    public int currentQuestID
    {
        get
        {
            return _currentQuestID;
        }
    }

    public QuestBase currentSelectedQuest
    {
        get
        {
            if (_currentQuestID == -1)
            {
                return null;
            }
            else
            {
                // Searches activeQuests only, so an ID that is no longer in the panel also yields
                // null.
                return activeQuests.Find(q => q.ID == _currentQuestID);
            }
        }
    }
    
    /// <summary>
    /// Write-only; it just toggles the tap ring object.
    /// </summary>
    public bool ShowTapRing
    {
        set
        {
            tapRing.SetActive(value);
        }
    }

    /// <summary>
    /// Set when a pointer is requested and cleared by HideOnClick; DelayedPointerShow shows the
    /// arrow only if it is still set after its waits.
    /// </summary>
    bool pointerShown = false;

    [SerializeField]
    GameObject tapRing;

    [HideInInspector]
    public bool isActive_FTUE_UseLaser = false;
    #endregion

    #region PROPERTIES
    #region FTUE
    public int availableSlots
    {
        get
        {
            // Can go negative when forced scripted quests fill past the limit, e.g. a limit of 3
            // with 4 active quests gives -1, which is why callers test for <= 0.
            return maximumAllowedQuests - activeQuestCount;
        }
    }
    public int activeQuestCount
    {
        get
        {
            return activeQuests.Count;
        }
    }
    public bool KillEnemiesFTUE_Completed
    {
        get
        {
            // Reads Completed straight off the Find result, so it expects the kill-enemy quest to
            // exist; AllowBottomPanel gives the same answer but returns false when it is missing.
            return scriptedQuests.Find(x => x.ID == (int)ScriptedQuestType.FTUE_KillEnemy).Completed;
        }
    }
    public bool GoldShipmentFTUE_isActive
    {
        get
        {
            // Returns false before Init has built the lists.
            if (activeQuests == null || scriptedQuests == null)
            {
                return false;
            }
            else
            {
                // The last scripted quest is the gold shipment one because PopulateScriptedQuests
                // adds it last; adding any quest after it changes what this checks.
                return activeQuests.Contains(scriptedQuests[scriptedQuests.Count - 1]);
            }
        }
    }

    /// <summary>
    /// Returns true if the bottom panel should be active. It will only be active after the Kill Enemies FTUE is complete.
    /// </summary>
    public bool AllowBottomPanel
    {
        get
        {
            QuestBase _bottomPanelFTUE = scriptedQuests.Find(item => item.ID == (int)ScriptedQuestType.FTUE_KillEnemy);

            if (_bottomPanelFTUE != null)
            {
                return _bottomPanelFTUE.Completed;
            }

            return false;
        }
    }

    /// <summary>
    /// Returns true if enemy should be spawning. It will only start spawning once the Tapping Ship FTUE is active or done. 
    /// </summary>
    public bool AllowEnemySpawning
    {
        get
        {
            QuestBase _tapFTUE = scriptedQuests.Find(item => item.ID == (int)ScriptedQuestType.FTUE_Tap);

            if (_tapFTUE != null)
            {
                // Spawning starts as soon as the tap quest is active, not only once it is done:
                // Active and not completed gives true, Listening and not completed gives false.
                return _tapFTUE.Completed || _tapFTUE.CurrentState == QuestState.Active;
            }
            Debug.LogError("Scripted Quest does not have tap quest");
            return false;
        }
    }
    #endregion

    public DateTime refreshTime
    {
        get
        {
            return RefreshAssignmentListTime;
        }
    }

    #endregion

    #region GAME_FUNCTIONS

    public void Init()
    {
        // Scripted quests are built before common ones, and both populate methods add new
        // components to this object each time they run.
        scriptedQuests = new List<QuestBase>();
        commonQuests = new List<QuestBase>();
        activeQuests = new List<QuestBase>();
        CommonQuestAssignmentList = new List<QuestBase>();

        PopulateScriptedQuests();
        PopulateCommonQuests();
        // StartJeevesFTUE removes itself from this event, so it runs once per subscription.
        Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent += StartJeevesFTUE;
        // The to-do list button stays hidden until AddCommonQuests shows it after common quests
        // are unlocked.
        HideCommonQuestButton();
    }

    public void StartJeevesFTUE()
    {
        Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent -= StartJeevesFTUE;

        // Common quests are restored only after WaitForCommonQuests has set this save flag; before
        // that the player sees scripted quests alone.
        if (Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.readyForCommonQuests)
        {
            // Active or completed saved common quests return to the panel first, then the offered
            // list is pushed into questWindow.
            CheckCommonQuests();
            AddCommonQuests();
        }

        // Scripted quests are checked last, so any of them restored by AddActiveQuest leaves the
        // selection on the last scripted quest restored.
        CheckScriptedQuests();
    }

    void PopulateCommonQuests()
    {
        // Several components of one type differ only in the config entry they load; IDs 27 to 45
        // give 19 common quests in all.
        AddToCommonList(gameObject.AddComponent<Q_TapScreen>(), 27);
        AddToCommonList(gameObject.AddComponent<Q_TapScreen>(), 28);
        AddToCommonList(gameObject.AddComponent<Q_TapScreen>(), 29);
        AddToCommonList(gameObject.AddComponent<Q_TapScreen>(), 30);
        AddToCommonList(gameObject.AddComponent<Q_TapScreen>(), 31);

        AddToCommonList(gameObject.AddComponent<Q_LevelMainShip>(), 32);
        AddToCommonList(gameObject.AddComponent<Q_LevelMainShip>(), 33);
        AddToCommonList(gameObject.AddComponent<Q_LevelMainShip>(), 34);

        AddToCommonList(gameObject.AddComponent<Q_TravelLightYears>(), 35);
        AddToCommonList(gameObject.AddComponent<Q_TravelLightYears>(), 36);
        AddToCommonList(gameObject.AddComponent<Q_TravelLightYears>(), 37);

        AddToCommonList(gameObject.AddComponent<Q_EarnGold>(), 38);
        AddToCommonList(gameObject.AddComponent<Q_EarnGold>(), 39);
        AddToCommonList(gameObject.AddComponent<Q_EarnGold>(), 40);

        AddToCommonList(gameObject.AddComponent<Q_TapComets>(), 41);
        AddToCommonList(gameObject.AddComponent<Q_TapComets>(), 42);

        AddToCommonList(gameObject.AddComponent<Q_KillEnemy>(), 43);
        AddToCommonList(gameObject.AddComponent<Q_KillEnemy>(), 44);
        AddToCommonList(gameObject.AddComponent<Q_KillEnemy>(), 45);
    }

    void PopulateScriptedQuests()
    {
        // Each scripted quest loads the config entry whose QuestID matches its enum value; some
        // also receive the ship, ability or shop item they track.
        SQ_FTUE_Tap _sqTap = gameObject.AddComponent<SQ_FTUE_Tap>();
        _sqTap.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.FTUE_Tap));
        AddToScriptedList(_sqTap);

        SQ_FTUE_KillEnemies _sqke = gameObject.AddComponent<SQ_FTUE_KillEnemies>();
        _sqke.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.FTUE_KillEnemy), EnemyType.None);
        AddToScriptedList(_sqke);

        SQ_FTUE_LevelUpShip _sqlu = gameObject.AddComponent<SQ_FTUE_LevelUpShip>();
        _sqlu.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.FTUE_LevelUpShip));
        AddToScriptedList(_sqlu);

        SQ_KillBoss _sqkb = gameObject.AddComponent<SQ_KillBoss>();
        _sqkb.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.KillBoss), EnemyType.MiniBoss);
        AddToScriptedList(_sqkb);

        SQ_HarvestGold _sqhg = gameObject.AddComponent<SQ_HarvestGold>();
        _sqhg.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.HarvestGold));
        AddToScriptedList(_sqhg);

        SQ_Cinematic _sqci = gameObject.AddComponent<SQ_Cinematic>();
        _sqci.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.FTUE_Cinematic));
        AddToScriptedList(_sqci);

        SQ_FTUE_UnlockQuadrupo _F_quadUnlock = gameObject.AddComponent<SQ_FTUE_UnlockQuadrupo>();
        // Ships[0] is shared by this quest and the LevelQuadrupo and UpgradeQuadrupo quests;
        // Ships[1] goes to UnlockMirage.
        _F_quadUnlock.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.FTUE_UnlockQuadrupo), Singleton<FleetManager>.Instance.Ships[0]);
        AddToScriptedList(_F_quadUnlock);

        SQ_LevelUpMainShip _sqLevelUp = gameObject.AddComponent<SQ_LevelUpMainShip>();
        _sqLevelUp.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.LevelUpMainShip));
        AddToScriptedList(_sqLevelUp);

        //quad module
        SQ_FTUE_Module _sq_fm = gameObject.AddComponent<SQ_FTUE_Module>();
        _sq_fm.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.FTUE_Module));
        AddToScriptedList(_sq_fm);

        SQ_UnlockMirage _sqUlm = gameObject.AddComponent<SQ_UnlockMirage>();
        _sqUlm.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.UnlockMirage), Singleton<FleetManager>.Instance.Ships[1]);
        AddToScriptedList(_sqUlm);

        //level quad
        SQ_LevelQuadrupo _sqLq = gameObject.AddComponent<SQ_LevelQuadrupo>();
        _sqLq.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.LevelQuadrupo), Singleton<FleetManager>.Instance.Ships[0]);
        AddToScriptedList(_sqLq);

        SQ_UpgradeQuadrupo _sqUq = gameObject.AddComponent<SQ_UpgradeQuadrupo>();
        _sqUq.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.UpgradeQuadrupo), Singleton<FleetManager>.Instance.Ships[0]);
        AddToScriptedList(_sqUq);

        SQ_LevelUpMainShip2 _sqlu2 = gameObject.AddComponent<SQ_LevelUpMainShip2>();
        _sqlu2.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.LevelUpMainShip2));
        AddToScriptedList(_sqlu2);

        //use laser
        SQ_FTUE_UnlockLaser _sqUl = gameObject.AddComponent<SQ_FTUE_UnlockLaser>();
        _sqUl.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.UnlockLaser), Singleton<AbilityManager>.Instance.LaserAbility);
        AddToScriptedList(_sqUl);

        SQ_FTUE_UseLaser _sqUseLaser = gameObject.AddComponent<SQ_FTUE_UseLaser>();
        _sqUseLaser.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.FTUE_UseLaser), Singleton<AbilityManager>.Instance.LaserAbility);
        AddToScriptedList(_sqUseLaser);

        SQ_FTUE_PerformResearch _sqpr = gameObject.AddComponent<SQ_FTUE_PerformResearch>();
        _sqpr.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.PerformResearch));
        AddToScriptedList(_sqpr);

        // Must stay the last add, since GoldShipmentFTUE_isActive looks at the final list entry.
        SQ_FTUE_GoldShipment _sqgShipment = gameObject.AddComponent<SQ_FTUE_GoldShipment>();
        _sqgShipment.SetParams(config.scriptedQuests.Find(x => x.QuestID == (int)ScriptedQuestType.FTUE_GoldShipment), Singleton<ShopManager>.Instance.GetItem(ShopItemType.GoldBurst));
        AddToScriptedList(_sqgShipment);
    }

    void AddToCommonList<T>(T quest, int id = -1) where T : QuestBase
    {
        // An id of -1 leaves the quest's parameters unset; every call here passes a config ID.
        if (id != -1)
        {
            quest.SetParams(config.commonQuests.Find(x => x.QuestID == id));
        }
        commonQuests.Add(quest);
        // Every quest, scripted or common, reports its state changes to QuestStateChange.
        quest.OnQuestStateChanged += QuestStateChange;
    }

    void AddToScriptedList<T>(T quest) where T : QuestBase
    {
        scriptedQuests.Add(quest);
        quest.OnQuestStateChanged += QuestStateChange;
    }

    #region SaveLoad

    public void Save()
    {
        // Quest progress is written first, then the offered list and its refresh time.
        AddScriptedToSave();
        AddCommonToSave();

        // The assignment list is rebuilt from scratch on each save, unlike the quest lists, which
        // are overwritten by index.
        Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.AssignmentList.Clear();

        for (int i = 0; i < CommonQuestAssignmentList.Count; i++)
        {
            Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.AssignmentList.Add(CommonQuestAssignmentList[i].ID);
        }

        // ToBinary keeps the DateTime's Kind; Load reverses both steps with Decrypt and
        // FromBinary.
        Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.AssignmentListRefreshTime = CodeStage.AntiCheat.ObscuredTypes.ObscuredLong.Encrypt(RefreshAssignmentListTime.ToBinary());
        
    }

    void AddScriptedToSave()
    {
        for (int i = 0; i < scriptedQuests.Count; i++)
        {
            QuestSaveData _q = new QuestSaveData();
            _q.ID = scriptedQuests[i].ID;
            _q.Amount = scriptedQuests[i].Amount;
            _q.Target = scriptedQuests[i].Target;
            _q.State = scriptedQuests[i].CurrentState;
            _q.Completed = scriptedQuests[i].Completed;

            // Entries are matched by position: save entry i is overwritten, or appended while the
            // save list is shorter, so an empty save list grows to one entry per scripted quest. A
            // longer save list keeps its trailing entries.
            if (Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.ScriptedQuests.Count <= i)
            {
                Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.ScriptedQuests.Add(_q);
            }
            else
            {
                Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.ScriptedQuests[i] = _q;
            }
        }
    }
    void AddCommonToSave()
    {
        for (int i = 0; i < commonQuests.Count; i++)
        {
            // Common entries carry no Completed flag; only their state is stored.
            QuestSaveData _q = new QuestSaveData();
            _q.ID = commonQuests[i].ID;
            _q.Amount = commonQuests[i].Amount;
            _q.Target = commonQuests[i].Target;
            _q.State = commonQuests[i].CurrentState;

            if (Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.CommonQuests.Count <= i)
            {
                Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.CommonQuests.Add(_q);
            }
            else
            {
                Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.CommonQuests[i] = _q;
            }
        }

    }

    public void Load()
    {
        // Until common quests are unlocked, every level change runs WaitForCommonQuests.
        if (!Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.readyForCommonQuests)
        {
            Singleton<EnemyShipManager>.Instance.LevelData.LevelChangedEvent += WaitForCommonQuests;
        }

        // Save entry i is paired with scriptedQuests[i], so the list order from
        // PopulateScriptedQuests must match the order used when saving.
        for (int i = 0; i < Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.ScriptedQuests.Count; i++)
        {
            QuestBase _q = scriptedQuests.Find(item => item.ID == scriptedQuests[i].ID);
            // Every entry, the first one included, gets back its saved Amount.
            _q.Amount = Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.ScriptedQuests[i].Amount;
            _q.Target = Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.ScriptedQuests[i].Target;
            // The saved state goes into savedState, not CurrentState; CheckScriptedQuests turns it
            // into a live state later.
            _q.savedState = Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.ScriptedQuests[i].State;
            _q.Completed = Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.ScriptedQuests[i].Completed;

            //Less than 3
            if (_q.savedState < QuestState.Ready)
            {
                // States before Ready come back as Locked, which CheckScriptedQuests turns into
                // Listening for quests not yet completed.
                _q.savedState = QuestState.Locked;
            }
            else if (_q.savedState == QuestState.Intro)
            {
                // A quest saved during its intro comes back Active, skipping the intro.
                _q.savedState = QuestState.Active;
            }
            //Greater than 5
            else if (_q.savedState >= QuestState.Removed)
            {
                // Removed or later states count as finished: Locked and Completed, so
                // CheckScriptedQuests skips them.
                _q.savedState = QuestState.Locked;
                _q.Completed = true;
            }

            // The cinematic is not replayed once it has started: any saved state past Locked marks
            // it done.
            if (_q.ID == (int)ScriptedQuestType.FTUE_Cinematic && _q.savedState != QuestState.Locked)
            {
                _q.savedState = QuestState.Locked;
                _q.Completed = true;
            }
            if (_q.ID == (int)ScriptedQuestType.LevelUpMainShip)
            {
                // The fleet overlay stays on until the main-ship level-up quest is completed.
                Singleton<FleetManager>.Instance.SetLockedOverlay(!_q.Completed);
            }
        }


        for (int i = 0; i < Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.CommonQuests.Count; i++)
        {
            // As in the scripted loop, the pairing is by position in commonQuests.
            QuestBase _q = commonQuests.Find(item => item.ID == commonQuests[i].ID);
            _q.Amount = Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.CommonQuests[i].Amount;
            _q.Target = Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.CommonQuests[i].Target;
            _q.savedState = Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.CommonQuests[i].State;

            //Less than 3
            if (_q.savedState < QuestState.Ready || _q.savedState >= QuestState.Removed)
            {
                // Unlike scripted quests, a removed common quest is not marked completed; it
                // returns to Locked so it can be offered again.
                _q.savedState = QuestState.Locked;
            }
            else if (_q.savedState == QuestState.Intro)
            {
                _q.savedState = QuestState.Active;
            }
        }

        for (int i = 0; i < Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.AssignmentList.Count; i++)
        {
            // Each saved ID is looked up in commonQuests, restoring the same objects that were on
            // offer.
            QuestBase _q = commonQuests.Find(item => item.ID == Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.AssignmentList[i]);
            CommonQuestAssignmentList.Add(_q);
        }
        RefreshAssignmentListTime = DateTime.FromBinary(CodeStage.AntiCheat.ObscuredTypes.ObscuredLong.Decrypt(Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.AssignmentListRefreshTime));

        // If the refresh time is still ahead of server time, the saved offers stay and a DOTween
        // delayed call that ignores time scale redraws them when it arrives, e.g. 2.5 hours ahead
        // gives a 9000-second delay. Otherwise the offers are redrawn now, which also sets the
        // next refresh time.
        if (DateTime.Compare(RefreshAssignmentListTime, Singleton<TimeManager>.Instance.ServerTime) > 0)
        {
            DOVirtual.DelayedCall((float)(RefreshAssignmentListTime - Singleton<TimeManager>.Instance.ServerTime).TotalSeconds, AssignAndAdd, true);
        }
        else
        {
            AssignCommonQuests();
        }

        // Runs after the scripted states are restored, so its Completed flags override them.
        UpgradeFTUEToQuests();
    }
    #endregion

    void QuestStateChange(QuestBase quest, QuestState state)
    {
        // Only Ready, Active and Removed do any work; the other states pass through.
        switch (state)
        {
            case QuestState.Locked:
                break;
            case QuestState.Ready:
                // A quest becoming Ready may fill a slot at once, and a scripted quest in Ready
                // takes priority.
                CheckForAvailableSlots();
                break;
            case QuestState.Active:
                // Progress reaches the panel only while this subscription exists, from Active
                // until Removed.
                quest.OnQuestProgress += UpdateActiveQuestProgress;
                break;
            case QuestState.Completed:
                break;
            case QuestState.Removed:
                quest.OnQuestProgress -= UpdateActiveQuestProgress;
                // Removing from the slot first lets RemoveFromQuestSlot pick the next current
                // quest before Reset is called on this one.
                RemoveFromQuestSlot(quest);
                if (activeQuests.Count <= 0)
                {
                    jeeves.HideQuests();
                }
                quest.Reset();
                break;
            case QuestState.Discarded:
                break;
            default:
                break;
        }
    }

    public void HandleCurrentQuestState()
    {
        // Read once, because the state changes below can change the selection.
        QuestBase _curQuest = currentSelectedQuest;

        if (_curQuest == null)
        {
            return;
        }
        // The selected quest only has its layout refreshed; the others move on: Intro goes to
        // Active, Completed redraws, and Exit is removed.
        for (int i = 0; i < activeQuests.Count; i++)
        {
            if (activeQuests[i].ID == _curQuest.ID)
            {
                activeQuests[i].UIComponent.ChangeLayout(activeQuests[i].currentDialogue.layout);
            }
            else
            {
                if (activeQuests[i].CurrentState == QuestState.Intro)
                {
                    activeQuests[i].CurrentState = QuestState.Active;
                    activeQuests[i].GoToQuestDialogue();
                }
                else if (activeQuests[i].CurrentState == QuestState.Completed)
                {
                    activeQuests[i].UIComponent.ChangeLayout(activeQuests[i].currentDialogue.layout);
                }
                else if (activeQuests[i].CurrentState == QuestState.Exit)
                {
                    // Setting Removed fires QuestStateChange, which takes the quest out of
                    // activeQuests while this loop is still going over it; the index steps back so
                    // the next entry is not skipped.
                    activeQuests[i].CurrentState = QuestState.Removed;
                    i--;
                }
            }
        }
    }

    void CheckScriptedQuests()
    {
        for (int i = 0; i < scriptedQuests.Count; i++)
        {
            if (scriptedQuests[i].Completed)
            {
                continue;
            }
            if (scriptedQuests[i].savedState == QuestState.Locked)
            {
                // Unfinished quests saved as Locked are set to Listening; Active or Completed ones
                // are put back in the panel; other saved states are left alone.
                scriptedQuests[i].CurrentState = QuestState.Listening;
            }
            else if (scriptedQuests[i].savedState == QuestState.Active || scriptedQuests[i].savedState == QuestState.Completed)
            {
                AddActiveQuest(scriptedQuests[i]);
            }
        }
    }

    void UpgradeFTUEToQuests()
    {
        // Older saves with no research and a level past 1 have the early scripted quests marked
        // done: IDs 1 to 13 below level 50, IDs 1 to 15 from level 50 on. Any research marks IDs 1
        // to 17 done, whatever the save version.
        if (!Singleton<SaveHandler>.Instance.IsLatestSaveVersion && Singleton<ResearchHandler>.Instance.ResearchLevel == 0 && Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel > 1)
        {
            if (Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel < 50)
            {
                for (int p = 1; p < 14; p++)
                {
                    QuestBase _q = scriptedQuests.Find(item => item.ID == p);
                    _q.savedState = QuestState.Locked;
                    _q.Completed = true;
                }
            }
            else
            {
                for (int p = 1; p < 16; p++)
                {
                    QuestBase _q = scriptedQuests.Find(item => item.ID == p);
                    _q.savedState = QuestState.Locked;
                    _q.Completed = true;
                }
            }
        }
        else if (Singleton<ResearchHandler>.Instance.ResearchLevel > 0)
        {
            for (int p = 1; p < 18; p++)
            {
                QuestBase _q = scriptedQuests.Find(item => item.ID == p);
                _q.savedState = QuestState.Locked;
                _q.Completed = true;
            }
        }
    }

    public bool isScriptedQuestComplete(ScriptedQuestType type)
    {
        // Expects the scripted list to hold a quest with that ID.
        return scriptedQuests.Find(q => q.ID == (int)type).Completed;
    }

    void CheckCommonQuests()
    {
        for (int i = 0; i < commonQuests.Count; i++)
        {
            // Common quests saved as Locked stay Locked rather than Listening; they start only
            // when drawn into a slot or offered.
            if (commonQuests[i].savedState == QuestState.Locked)
            {
                commonQuests[i].CurrentState = QuestState.Locked;
            }
            else if (commonQuests[i].savedState == QuestState.Active || commonQuests[i].savedState == QuestState.Completed)
            {
                AddActiveQuest(commonQuests[i]);
            }
        }
    }

    /// <summary>
    /// Called on level change during FTUE; shows common quests once the player has researched or travelled far enough
    /// </summary>
    void WaitForCommonQuests()
    {
        // Waits while any quest is in the panel, e.g. with one active quest at level 200 nothing
        // happens until a later level change finds the panel empty.
        if (activeQuests.Count == 0)
        {
            if (Singleton<ResearchHandler>.Instance.ResearchLevel > 0 || Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel >= distanceForCommonQuests)
            {
                Singleton<EnemyShipManager>.Instance.LevelData.LevelChangedEvent -= WaitForCommonQuests;

                // The flag is saved at once, so the next Load does not hook this method again.
                Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.readyForCommonQuests = true;

                AssignCommonQuests();
                AddCommonQuests();
                Singleton<SaveHandler>.Instance.SaveData(true);
            }
        }
        
    }

    public void AddCommonQuests()
    {
        for (int i = 0; i < CommonQuestAssignmentList.Count; i++)
        {
            questWindow.AddQuest(CommonQuestAssignmentList[i]);

            // The notification lights only when offers are added while the window is closed.
            if (!questWindow.gameObject.activeInHierarchy)
            {
                newQuestsNotif.SetActive(true);
            }
        }

        if (Singleton<SaveHandler>.Instance.WorkingGameData.QuestSave.readyForCommonQuests)
        {
            ShowCommonQuestButton();
        }
    }

    public void AssignCommonQuests()
    {
        // Old offers are dropped from both the list and the window before new ones are drawn.
        CommonQuestAssignmentList.Clear();

        questWindow.RemoveAll();

        // Draws until three distinct quests are picked that are not in the panel, so commonQuests
        // must hold at least three quests outside activeQuests for the loop to end.
        while (CommonQuestAssignmentList.Count < 3)
        {
            // Random.Range with int arguments excludes the upper bound, so with 19 common quests
            // this picks an index from 0 to 18, the last entry in commonQuests included.
            QuestBase temp = commonQuests[UnityEngine.Random.Range(0, commonQuests.Count)];

            if (!CommonQuestAssignmentList.Contains(temp) && !activeQuests.Contains(temp))
            {
                CommonQuestAssignmentList.Add(temp);
            }
        }

        // Each fresh draw moves the refresh time to the next period boundary.
        CalculateNextRefreshmentTime();
    }

    public void AssignAndAdd()
    {
        AssignCommonQuests();
        AddCommonQuests();
    }

    public void CalculateNextRefreshmentTime()
    {
        // With the default of 8 hours, 24 / 8 gives 3 periods a day. At 10:00, 10 / 8 + 1 = 2, so
        // the next refresh is today at 16:00; at 03:00 the result is 1, giving 08:00; at 17:00 it
        // is 3, which wraps to 0 and gives midnight of the next day.
        int _maxNumberOfRefreshForTheDay = Mathf.FloorToInt(24 / NumberOfHoursToRefreshQuest);

        int _currentRefreshNumber = (Singleton<TimeManager>.Instance.ServerTime.Hour / NumberOfHoursToRefreshQuest) + 1;

        if (_currentRefreshNumber >= _maxNumberOfRefreshForTheDay)
        {
            _currentRefreshNumber = 0;
        }

        if (_currentRefreshNumber > 0)
        {
            RefreshAssignmentListTime = Singleton<TimeManager>.Instance.ServerTime.Date.AddHours(NumberOfHoursToRefreshQuest * _currentRefreshNumber);
        }
        else
        {
            RefreshAssignmentListTime = Singleton<TimeManager>.Instance.ServerTime.Date.AddDays(1);
        }
    }

    public void AcceptCommonQuest(int ID)
    {
        // Only quests still on offer can be accepted; the accepted one leaves the offered list,
        // which then stays below three until the next draw.
        QuestBase _q = CommonQuestAssignmentList.Find(q => q.ID == ID);
        AddToQuestSlot(_q);
        CommonQuestAssignmentList.Remove(_q);
    }

    /// <summary>
    /// Shows the button for the To Do List
    /// </summary>
    public void ShowCommonQuestButton()
    {
        newQuestsBtn.SetActive(true);
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_HELP_OPEN);
    }

    /// <summary>
    /// Hides the button for the To Do List.
    /// </summary>
    public void HideCommonQuestButton()
    {
        newQuestsBtn.SetActive(false);
    }

    /// <summary>
    /// Shows the list of quests
    /// </summary>
    public void ShowQuestWindow()
    {
        // Without a connection only the popup appears and the window stays closed.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<PopUpManager>.Instance.ShowInternetPopup();
            return;
        }

        // The assistant is shown if hidden, otherwise its quest messages are collapsed; the window
        // opens in both cases.
        if (!jeeves.appeared)
        {
            jeeves.Show();
        }
        else
        {
            jeeves.HideQuests();
        }

        newQuestsNotif.SetActive(false);
        questWindow.gameObject.SetActive(true);
    }



    #region SLOT_MANAGEMENT
    /// <summary>
    /// Adds a quest directly to the quest window
    /// </summary>
    /// <param name="quest"></param>
    /// <param name="isForced"></param>
    void AddToQuestSlot(QuestBase quest, bool isForced = false)
    {
        // The assistant is shown even when the quest is turned away below.
        if (!jeeves.appeared)
        {
            jeeves.Show();
        }

        // Adding a quest that is already in the panel does nothing.
        if (activeQuests.Contains(quest))
        {
            return;
        }

        // Forced adds, used for Ready scripted quests, ignore the slot limit.
        if (!isForced)
        {
            if (availableSlots <= 0)
            {
                Debug.LogError("Tried adding quest to slot when none available : ");
                return;
            }
        }

        activeQuests.Add(quest);
        quest.UIComponent = jeeves.AssignQuest(quest);
        quest.UIComponent.SetQuest(quest);
        _currentQuestID = quest.ID;
        // Quests whose dialogue starts with a last message or accept buttons go through Intro
        // first; HandleCurrentQuestState can later move them to Active.
        if (quest.currentDialogue.layout == QuestLayoutStyle.LastMessage || quest.currentDialogue.layout == QuestLayoutStyle.AcceptButtons)
        {
            quest.CurrentState = QuestState.Intro;
        }
        else
        {
            quest.CurrentState = QuestState.Active;
        }

        // An accepted common quest leaves the offer window, and when it fills the last slot the
        // remaining offers are deactivated.
        if (commonQuests.Contains(quest))
        {
            questWindow.RemoveQuestFromAssigned(quest.ID);
            if (availableSlots <= 0)
            {
                questWindow.DeactivateAll();
            }
        }

        if (isForced)
        {
            // Forced quests open the message panel straight away.
            jeeves.ShowQuests(false);
        }

    }
    /// <summary>
    /// Add a quest for loading
    /// </summary>
    /// <param name="quest"></param>
    void AddActiveQuest(QuestBase quest)
    {
        // Unlike AddToQuestSlot, this skips the slot limit and duplicate checks, and restores the
        // saved state instead of choosing Intro or Active.
        if (!jeeves.appeared)
        {
            jeeves.Show();
        }
        activeQuests.Add(quest);
        quest.UIComponent = jeeves.AssignQuest(quest);
        quest.UIComponent.SetQuest(quest);
        _currentQuestID = quest.ID;

        quest.GoToQuestDialogue();
        quest.UIComponent.UpdateProgress();

        // The saved state is applied last, after the dialogue and progress display are set up.
        quest.CurrentState = quest.savedState;
    }

    void RemoveFromQuestSlot(QuestBase quest)
    {
        if (!activeQuests.Contains(quest))
        {
            Debug.LogError("Tried removing quest to slot when none available : ");
            return;
        }
        activeQuests.Remove(quest);
        // The most recently added remaining quest becomes current; with none left, the selection
        // resets and the assistant hides.
        if (activeQuests.Count > 0)
        {
            _currentQuestID = activeQuests[activeQuests.Count - 1].ID;
            ShowQuest(_currentQuestID);
        }
        else
        {
            _currentQuestID = -1;
            jeeves.Hide();
        }


        // A freed slot re-enables the offer window's entries.
        if (availableSlots > 0)
        {
            questWindow.ActivateAll();
        }
    }
    void CheckForAvailableSlots()
    {
        // The first Ready scripted quest in list order takes a slot, forced, and ends the search.
        for (int i = 0; i < scriptedQuests.Count; i++)
        {
            if (scriptedQuests[i].CurrentState == QuestState.Ready)
            {
                AddToQuestSlot(scriptedQuests[i], true);
                return;
            }
        }
        if (availableSlots <= 0)
        {
            return;
        }

        // Makes commonQuests.Count random draws, e.g. 19, and takes the first Locked quest hit; a
        // quest can be drawn more than once, and if no draw hits a Locked quest, none is added.
        for (int i = commonQuests.Count; i > 0; i--)
        {
            QuestBase q = commonQuests[UnityEngine.Random.Range(0, commonQuests.Count)];
            if (q != null)
            {

                if (q.CurrentState == QuestState.Locked)
                {
                    AddToQuestSlot(q);
                    break;
                }
            }
        }
    }
    #endregion

    #region QUEST_MSG_FUNCTIONS

    public void ShowQuestTabs()
    {
        foreach (var item in activeQuests)
        {
            item.UIComponent.tab.gameObject.SetActive(true);
        }
    }

    public void HideQuestTabs()
    {
        foreach (var item in activeQuests)
        {
            item.UIComponent.tab.gameObject.SetActive(false);
        }
    }

    public void DisableQuestTabs()
    {
        foreach (var item in activeQuests)
        {
            item.UIComponent.tab.DisableTab();
        }
    }

    /// <summary>
    /// Only the current quest's tab stays usable; every other tab is disabled.
    /// </summary>
    public void EnableCurrentTab()
    {
        foreach (var item in activeQuests)
        {
            if (item.ID == _currentQuestID)
            {
                item.UIComponent.tab.EnableTab();
            }
            else
            {
                item.UIComponent.tab.DisableTab();
            }
        }
    }

    public void EnableQuestTabs()
    {
        foreach (var item in activeQuests)
        {
            item.UIComponent.tab.EnableTab();
        }
    }

    /// <summary>
    /// Selects by position in activeQuests, where ShowQuest selects by ID; both show one quest's UI
    /// and reward and hide the rest.
    /// </summary>
    public void SelectTab(int activeQuestNumber)
    {
        for (int i = 0; i < activeQuests.Count; i++)
        {
            if (i == activeQuestNumber)
            {
                activeQuests[i].UIComponent.gameObject.SetActive(true);
                activeQuests[i].UIComponent.tab.SetSelected();
                UpdateActiveQuestProgress(activeQuests[i]);

                if (activeQuests[i].rewardType != RewardType.None)
                {
                    jeeves.ShowReward(activeQuests[i].UIComponent.rewardTxt);
                }
                else
                {
                    jeeves.HideReward();
                }
            }
            else
            {
                activeQuests[i].UIComponent.gameObject.SetActive(false);
                activeQuests[i].UIComponent.tab.SetUnSelected();
            }
        }
    }

    /// <summary>
    /// Shows the quest passed as parameter 
    /// </summary>
    /// <param name="questID"></param>
    public void ShowQuest(int questID = -1)
    {
        ShowQuestTabs();

        // Passing -1 keeps the current selection and just redraws it.
        if (questID != -1)
        {
            _currentQuestID = questID;
        }

        foreach (var item in activeQuests)
        {
            if (_currentQuestID == item.ID)
            {
                item.UIComponent.gameObject.SetActive(true);
                item.UIComponent.tab.SetSelected();
                UpdateActiveQuestProgress(item);
                if (item.rewardType != RewardType.None)
                {
                    jeeves.ShowReward(item.UIComponent.rewardTxt);
                }
                else
                {
                    jeeves.HideReward();
                }
            }
            else
            {
                item.UIComponent.gameObject.SetActive(false);
                item.UIComponent.tab.SetUnSelected();
            }
        }
    }

    public void ShowQuestMessage()
    {
        if (!jeeves.appeared)
        {
            jeeves.Show();
        }
        jeeves.ShowQuests(false);
    }

    public void HideQuestMessage()
    {
        jeeves.HideQuests();
    }

    /// <summary>
    /// Updates progress of the quest being monitored
    /// </summary>
    /// <param name="quest"></param>
    public void UpdateActiveQuestProgress(QuestBase quest)
    {
        // Progress from quests that are not selected is ignored, so the bar always belongs to the
        // quest on show.
        if (quest.ID == _currentQuestID)
        {
            jeeves.UpdateProgress((float)(quest.Amount / quest.Target));
        }
    }
    #endregion

    public void ShowPointer(RectTransform goRect)
    {
        StartCoroutine(DelayedPointerShow(goRect));

        Singleton<InputHandler>.Instance.OnAnyTapEvent += HideOnClick;
    }

    IEnumerator DelayedPointerShow(RectTransform goRect)
    {
        // Anchors and pivot are copied at once, but the position waits until the bottom panel
        // stops tweening, so the arrow lands where the target ends up.
        arrowPointer.anchorMin = goRect.anchorMin;
        arrowPointer.anchorMax = goRect.anchorMax;
        arrowPointer.pivot = goRect.pivot;
        pointerShown = true;
        yield return new WaitForSeconds(.5f);
        yield return new WaitUntil(() => !Singleton<UIManager>.Instance.bottomPanel.isTweening);
        if (pointerShown)
        {
            arrowPointer.transform.position = new Vector3(goRect.transform.position.x, goRect.transform.position.y + 1.125f, goRect.transform.position.z);
            arrowPointer.gameObject.SetActive(true);
        }
    }

    public void HidePointer()
    {
        arrowPointer.gameObject.SetActive(false);
    }

    void HideOnClick()
    {
        pointerShown = false;
        // The first tap unsubscribes the handler, also during the delay, where it cancels the show.
        Singleton<InputHandler>.Instance.OnAnyTapEvent -= HideOnClick;
        // Hiding is skipped when the tap came before the arrow appeared.
        if (arrowPointer.gameObject.activeInHierarchy)
        {
            HidePointer();
        }
    }
    public void ClearActiveQuests()
    {
        // Relies on the Removed handler taking each quest out of activeQuests; each pass removes
        // the first entry until none remain.
        while (activeQuests.Count != 0)
        {
            activeQuests[0].CurrentState = QuestState.Removed;
        }
    }

    #endregion

}
