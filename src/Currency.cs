using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;
using System;

/// <summary>
/// Keeps a hidden real balance and a visual balance for UI display; the visual value is capped at
/// the hidden one when read.
/// </summary>
public class Currency
{
    public CurrencyType Type;

    public delegate void CurrencyChanged();
    public delegate void CurrencySpentOrEarned(double amount);

    public CurrencySpentOrEarned OnCurrencyEarnedEvent;

    public CurrencySpentOrEarned OnCurrencySpentEvent;

    public CurrencyChanged OnCurrencyChangedEvent;

    /// <summary>
    /// This variable is used to show the Currency numbers as they are.
    /// It is for testing and cheating purposes.
    /// Do not show this number anywhere!
    /// </summary>
    private ObscuredDouble _hidden;
    public ObscuredDouble Hidden
    {
        get
        {
            return _hidden;
        }

        private set
        {
            _hidden = value;

            // Values under 1000 are rounded, so 2.5 becomes 2 because Math.Round uses banker's
            // rounding.
            if (_hidden < 1000d) //We round smaller numbers to their integral part.
            {
                _hidden = Math.Round(_hidden); //Now, the code works badly for small values, so I just assume rounding them (can be an issue if we change player ship upgrade costs).
            }
        }
    }

    private ObscuredDouble _visual;
    /// <summary>
    /// This variable is used for UI display only.
    /// It is never larger than the Hidden counterpart.
    /// </summary>
    public ObscuredDouble Visual
    {
        get
        {
            // The cap is applied on read, so the stored value may be higher.
            return Math.Min(_visual, Hidden);
        }

        set
        {
            _visual = value;

            if (_visual < 1000d) //We round smaller numbers to their integral part.
            {
                _visual = Math.Round(_visual); //Now, the code works badly for small values, so I just assume rounding them (can be an issue if we change player ship upgrade costs).
            }

            // Every Visual set fires the change event, including the one in the constructor.
            if (OnCurrencyChangedEvent != null) OnCurrencyChangedEvent();
        }
    }

    public Currency()
    {
        this.Hidden = 0.0d;
        this.Visual = 0.0d;
    }

    /// <summary>
    /// This function is used to increment the visual currency amount.
    /// Note that the hidden currency amount will stay larger.
    /// </summary>
    /// <param name="amount"></param>
    public void IncrementVisual(double amount)
    {
        Visual += amount;

        if (OnCurrencyEarnedEvent != null) OnCurrencyEarnedEvent(amount);
    }

    /// <summary>
    /// This function is used to increment the hidden currency amount.
    /// </summary>
    /// <param name="amount"></param>
    public void IncrementHidden(double amount)
    {
        // Gold saves without the flag, while crystals and data log analytics and save with the
        // flag set to true.
        Hidden += amount;

        switch (Type)
        {
            case CurrencyType.Gold:
                Singleton<SaveHandler>.Instance.SaveData(false);
                break;
            case CurrencyType.Crystal:
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Crystal", (float)amount, "Unknown", "Crystal");
                Singleton<AnalyticsHandler>.Instance.WriteToPlayFab("CrystalGainEvent", (float)amount);
                Singleton<SaveHandler>.Instance.SaveData(true);
                break;
            case CurrencyType.Data:
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Data", (float)amount, "Unknown", "Data");
                Singleton<AnalyticsHandler>.Instance.WriteToPlayFab("DataGainEvent", (float)amount);
                Singleton<SaveHandler>.Instance.SaveData(true);
                break;
        }
    }

    public void Decrement(double amount)
    {
        // The spend is refused with only a log message if either balance is too low, and no event
        // fires.
        if (Hidden < amount)
        {
            UnityEngine.Debug.LogError("Hidden currency less than decrement amount : " + Hidden.ToString() + " -" + amount.ToString());
            return;
        }

        if (Visual < amount)
        {
            UnityEngine.Debug.LogError("Visual currency less than decrement amount : " + Hidden.ToString() + " -" + amount.ToString());
            return;
        }

        Hidden -= amount;
        // After spending, the visual balance snaps to the hidden one, which drops any pending
        // animated amount.
        Visual = Hidden; // Just to make sure there is no temporary incorrect visual value shown left

        if (OnCurrencySpentEvent != null) OnCurrencySpentEvent(amount);

        switch (Type)
        {
            case CurrencyType.Gold:
                Singleton<SaveHandler>.Instance.SaveData(false);
                break;
            case CurrencyType.Crystal:
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Crystal", (float)amount, "Unknown", "Crystal");
                Singleton<AnalyticsHandler>.Instance.WriteToPlayFab("CrystalSpendEvent", (float)amount);
                Singleton<SaveHandler>.Instance.SaveData(true);
                break;
            case CurrencyType.Data:
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Data", (float)amount, "Unknown", "Data");
                Singleton<AnalyticsHandler>.Instance.WriteToPlayFab("DataSpendEvent", (float)amount);
                Singleton<SaveHandler>.Instance.SaveData(true);
                break;
        }
    }

    /// <summary>
    /// Sets the balance with no event, save or analytics; call Sync to update the display.
    /// </summary>
    public void SetHidden(double amount)
    {
        Hidden = amount;
    }

    /// <summary>
    /// This function will set the Visual currency amount to the Hidden amount.
    /// </summary>
    public void Sync()
    {
        Visual = Hidden;
    }
}
