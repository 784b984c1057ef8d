/*
 * Runs the research (prestige) cycle and pays out data for it. A normal research is
 * PerformResearch: it logs analytics, stamps the time, raises ResearchLevel, then
 * ShowResearchEffect hangs Perform_PreResearch, Perform_PostResearch and GiveData on the warp
 * drive's reverse-warp callbacks. Those callbacks pause and wipe the run, reset the game, save,
 * and show the payout. Advanced research costs crystals and plays its own coroutine instead of the
 * warp effect. CalculateDataPoints must run first to fill DataGained, which GiveData shows and
 * then zeroes. Load and Save move the level and time through SaveHandler's WorkingGameData.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;

public class ResearchHandler : Singleton<ResearchHandler>, ISaveable
{
    public delegate void ResearchedPerformed();

    /// <summary>
    /// A flag any caller can set to request the effect; Update runs ShowResearchEffect once on the
    /// next frame and clears it, without raising the level.
    /// </summary>
    public bool toPerformResearch;
    public ResearchedPerformed OnResearchPerformedEvent;
    public ResearchStrip researchStrip;
    public ObscuredInt ResearchLevel;
    /// <summary>
    /// Set by CalculateDataPoints and consumed by GiveData, which resets it to 0.
    /// </summary>
    private ObscuredInt DataGained;
    /// <summary>
    /// Holds the server time of the last research, not a duration; PerformResearch subtracts it
    /// from now to get the gap it reports to analytics.
    /// </summary>
    public DateTime TimeSinceLastResearch;

    [SerializeField]
    private int crystalsForAdvancedResearch = 500;

    public void Init()
    {
        toPerformResearch = false;
        // The strip label is built with Language.Get, so it is rebuilt whenever the language
        // changes.
        Language.LanguageChangeEvent += UpdateStrip;
    }

    public void Load()
    {
        ResearchLevel = ObscuredInt.Decrypt(SaveHandler.Instance.WorkingGameData.ResearchSave.ResearchLevel);
        // The time is saved as DateTime.ToBinary in an encrypted long, so it is decoded the same
        // way here.
        TimeSinceLastResearch = DateTime.FromBinary(ObscuredLong.Decrypt(SaveHandler.Instance.WorkingGameData.ResearchSave.LastResearchTime));
        researchStrip.UpdateValues(ResearchLevel, GameManager.Instance.Config.GameConstants.MinimumResearchDistance);
        UIManager.Instance.topPanel.ResearchLvlTxt.text = Language.Get("RESEARCH_LVL") + " " + ResearchLevel;
    }

    public void Save()
    {
        SaveHandler.Instance.WorkingGameData.ResearchSave.ResearchLevel = ObscuredInt.Encrypt(ResearchLevel);
        SaveHandler.Instance.WorkingGameData.ResearchSave.LastResearchTime = ObscuredLong.Encrypt(TimeSinceLastResearch.ToBinary());
    }

    private void Update()
    {
        if (toPerformResearch)
        {
            ShowResearchEffect();
            toPerformResearch = false;
        }
    }

    public void UpdateStrip()
    {
        researchStrip.UpdateValues(ResearchLevel, GameManager.Instance.Config.GameConstants.MinimumResearchDistance);
        UIManager.Instance.topPanel.ResearchLvlTxt.text = Language.Get("RESEARCH_LVL") + " " + ResearchLevel;
    }

    public void PerformResearch()
    {
        // The research effect itself runs a reverse warp, so research is refused while a warp is
        // already running.
        if (GameManager.Instance.WarpDriveObj.isWarping)
        {
            Debug.Log("Cannot perform research when warp drive is on");
            return;
        }

        AudioManager.Instance.PlaySFX(AudioConstants.SFX_RESEARCH);

        // Per-level analytics only for levels 0 to 9; the level is appended to the event name, so
        // level 3 logs "ResearchEvent:Normal:TimeBetweenResearch3".
        if (ResearchLevel < 10)
        {
            var currentTime = TimeManager.Instance.ServerTime;
            var timeDifference = currentTime.Subtract(TimeSinceLastResearch);
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("ResearchEvent:Normal:TimeBetweenResearch" + ResearchLevel,
                (float)timeDifference.TotalSeconds);
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("ResearchEvent:Normal:Distance" + ResearchLevel,
                (int)EnemyShipManager.Instance.LevelData.CurrentLevel);
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("ResearchEvent:Normal:FleetLevels" + ResearchLevel,
                FleetManager.Instance.CumulativeLevels);
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("ResearchEvent:Normal:PlayerShipLevel" + ResearchLevel,
                (int)GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel);
        }

        // Stamped before the level changes, so the next research measures its gap from this
        // moment.
        TimeSinceLastResearch = TimeManager.Instance.ServerTime;
        IncrementResearchLevel();
        // The reset happens later in the warp callbacks, so OnResearchPerformedEvent below fires
        // before the game has actually been reset.
        ShowResearchEffect();

        AnalyticsHandler.Instance.RaiseAnalyticsEvent("ResearchEvent:Normal:ResearchConducted", null, true);

        if (OnResearchPerformedEvent != null)
        {
            OnResearchPerformedEvent();
        }
    }

    public void PerformAdvancedResearch()
    {
        // Only a balance check; nothing is spent here.
        if (CurrencyManager.Instance.Crystals.Hidden >= crystalsForAdvancedResearch)
        {
            if (ResearchLevel < 10)
            {
                var currentTime = TimeManager.Instance.ServerTime;
                var timeDifference = currentTime.Subtract(TimeSinceLastResearch);
                AnalyticsHandler.Instance.RaiseAnalyticsEvent("ResearchEvent:Advanced:TimeBetweenResearch" + ResearchLevel,
                    (float)timeDifference.TotalSeconds);
                AnalyticsHandler.Instance.RaiseAnalyticsEvent("ResearchEvent:Advanced:Distance" + ResearchLevel,
                    (int)EnemyShipManager.Instance.LevelData.CurrentLevel);
                AnalyticsHandler.Instance.RaiseAnalyticsEvent("ResearchEvent:Advanced:FleetLevels" + ResearchLevel,
                    FleetManager.Instance.CumulativeLevels);
                AnalyticsHandler.Instance.RaiseAnalyticsEvent("ResearchEvent:Advanced:PlayerShipLevel" + ResearchLevel,
                    (int)GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel);
            }

            TimeSinceLastResearch = TimeManager.Instance.ServerTime;
            IncrementResearchLevel();

            AnalyticsHandler.Instance.RaiseAnalyticsEvent("ResearchEvent:Advanced:ResearchConducted", null, true);
            // This path does not call ShowResearchEffect, so Perform_PreResearch and
            // Perform_PostResearch are not registered; the coroutine handles the visuals and the
            // payout.
            StartCoroutine(AdvancedResearch());

            if (OnResearchPerformedEvent != null)
            {
                OnResearchPerformedEvent();
            }
        }
        else
        {
            PopUpManager.Instance.ShowNoCrystalsPopup();
        }
    }

    private IEnumerator AdvancedResearch()
    {
        UIManager.Instance.HideInGameUI(true, true);
        BGManager.Instance.StartIntroScroll();
        BGManager.Instance.BeginSuperBlackOut();

        GameManager.Instance.WarpDriveObj.stars.SetActive(false);

        GameManager.Instance.PlayerShipObject.AdvancedResearchEffect.gameObject.SetActive(true);
        GameManager.Instance.PlayerShipObject.AdvancedResearchEffect.Play();
        GameManager.Instance.PlayerShipObject.DeActivateShip();

        // Paused under this object as owner; StopPausing(this) below releases the same request.
        GameManager.Instance.RequestPause(this);

        // Waits for the particle system's main duration plus 2 seconds, e.g. a 3-second effect
        // holds the scene for 5 seconds.
        var wait = new WaitForSeconds(GameManager.Instance.PlayerShipObject.AdvancedResearchEffect.main.duration + 2);
        yield return wait;

        GameManager.Instance.PlayerShipObject.AdvancedResearchEffect.Stop();
        GameManager.Instance.PlayerShipObject.AdvancedResearchEffect.gameObject.SetActive(false);
        GameManager.Instance.PlayerShipObject.ReActivateShip();

        BGManager.Instance.ResetBG();
        BGManager.Instance.StartAll();
        BGManager.Instance.EndBlackOut();

        GameManager.Instance.StopPausing(this);
        // Crystals are taken only now, after the effect and the unpause, just before the data
        // payout.
        CurrencyManager.Instance.Crystals.Decrement(crystalsForAdvancedResearch);

        GiveData();
        UIManager.Instance.ShowInGameUI();
    }

    public void ShowResearchEffect()
    {
        // Perform_PreResearch runs at the white-out, and Perform_PostResearch and GiveData are
        // passed for the fade-complete step; the callbacks are registered before BeginReverseWarp
        // so they are in place when it starts.
        GameManager.Instance.WarpDriveObj.RegisterWhiteOutEvents(Perform_PreResearch);
        GameManager.Instance.WarpDriveObj.RegisterFadeCompleteEvents(Perform_PostResearch, GiveData);
        GameManager.Instance.WarpDriveObj.BeginReverseWarp();
    }

    public void Perform_PreResearch()
    {
        GameManager.Instance.RequestPause(this);
        QTEManager.Instance.DestroyQTE();
        UIManager.Instance.distMeter.StopReducingDistance();
        PopUpManager.Instance.CloseAllPopups();

        // Gold is zeroed in both its visible and hidden values, and any idle gold is dropped, so
        // no gold carries into the next run.
        CurrencyManager.Instance.Gold.Visual = 0;
        CurrencyManager.Instance.Gold.SetHidden(0);
        CurrencyManager.Instance.DiscardAllIdleGold();
        GameManager.Instance.PlayerShipObject.Perform_PreResearch();
        EnemyShipManager.Instance.Perform_PreResearch();
        FleetManager.Instance.Perform_PreResearch();

        AbilityManager.Instance.PerformResearch();
    }

    private void GiveData()
    {
        UIManager.Instance.TechnologyPanel.dataExplosion.StartCoinsParticle(DataGained, 0);

        UIManager.Instance.ShowFeedback(FeedbackType.DataReward, DataGained.ToString());

        // Zeroed so that a second payout without a new CalculateDataPoints gives nothing.
        DataGained = 0;
    }

    public void Perform_PostResearch()
    {
        // Releases the pause taken in Perform_PreResearch before the game is reset.
        GameManager.Instance.StopPausing(this);
        GameManager.Instance.PlayerShipObject.Perform_PostResearch();
        GameManager.Instance.ResetGame();
        // Passing true also asks for an online save when cloud saving is enabled.
        SaveHandler.Instance.SaveData(true);
    }

    public void IncrementResearchLevel()
    {
        // Refreshes the strip and label the same way UpdateStrip does.
        ResearchLevel++;
        researchStrip.UpdateValues(ResearchLevel, GameManager.Instance.Config.GameConstants.MinimumResearchDistance);
        UIManager.Instance.topPanel.ResearchLvlTxt.text = Language.Get("RESEARCH_LVL") + " " + ResearchLevel;
    }

    public void CalculateDataPoints()
    {
        // Integer division: 2,500 cumulative fleet levels give 2 points, and 999 give 0.
        var fleetDataPoint = FleetManager.Instance.CumulativeLevels / 1000;
        // The enemy term grows as ((level - 550) / 150)^1.9, floored, with a minimum of 1; level
        // 850 gives 2^1.9 ≈ 3.73 → 3, and level 700 gives 1.
        var enemyShipDataPoint = Mathf.Max(1,
            Mathf.FloorToInt(Mathf.Pow(
                ((int)EnemyShipManager.Instance.LevelData.CurrentLevel - 550) / 150f,
                1.9f)));
        // Each researched technology is worth 2 points.
        var totalTechnologyPoints = TechnologyHandler.Instance.TotalTechnologiesResearched * 2;
        // The credit multiplier scales the sum of the three terms, e.g. (2 + 3 + 4) × 0.5 = 4.5 →
        // 4.
        var creditsMultiplierPoints =
            Mathf.FloorToInt((
                                 fleetDataPoint + enemyShipDataPoint + totalTechnologyPoints) * GameManager.Instance.GameVariables.CreditPayoutMultiplier);

        // Any positive multiplier is worth at least 1 point, even when the floor above gives 0.
        if (GameManager.Instance.GameVariables.CreditPayoutMultiplier > 0 && creditsMultiplierPoints < 1)
        {
            creditsMultiplierPoints = 1;
        }

        // The total adds the multiplier points on top of the base, e.g. 2 + 3 + 4 + 4 = 13, and
        // the research window shows each part.
        DataGained = fleetDataPoint + enemyShipDataPoint + totalTechnologyPoints + creditsMultiplierPoints;
        UIManager.Instance.TechnologyPanel.researchWindow.UpdateValues(ResearchLevel, fleetDataPoint, enemyShipDataPoint,
            totalTechnologyPoints, creditsMultiplierPoints, DataGained);
    }
}
