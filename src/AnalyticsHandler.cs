/*
 * Assigns players to analytics segments and reports design events to GameAnalytics, and optionally
 * to PlayFab. SetupSegments builds the Segments keys from JSON with empty values. Load fills those
 * values from save data, picks a weighted dimension for any value still empty, and sends each one
 * as a GameAnalytics custom dimension. Save copies the values back into save data. Events raised
 * before Load are held in QueuedEvents and replayed once Load marks analytics as ready.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GameAnalyticsSDK;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class AnalyticsHandler : Singleton<AnalyticsHandler>, ISaveable
{
    /// <summary>
    /// Maps each segment definition to the dimension name chosen for it. An empty string means none
    /// has been chosen yet, and the map is null until SetupSegments runs.
    /// </summary>
    public Dictionary<SegmentData, string> Segments;

    /// <summary>
    /// Keyed by event name, so an event raised twice before Load keeps only its last value.
    /// </summary>
    public Dictionary<string, float?> QueuedEvents = new Dictionary<string, float?>();

    private bool IsAnalyticsInitialized;

    /// <summary>
    /// True only when the first Enemy segment holds "Mixed". False when there are no segments or no
    /// Enemy segment; IsComic below follows the same pattern.
    /// </summary>
    public bool SpawnMixed
    {
        get
        {
            if (Segments != null)
            {
                foreach (var entry in Segments)
                {
                    if (entry.Key.Type == SegmentType.Enemy)
                    {
                        return entry.Value == "Mixed";
                    }
                }
            }

            return false;
        }
    }

    public bool IsComic
    {
        get
        {
            if (Segments != null)
            {
                foreach (var entry in Segments)
                {
                    if (entry.Key.Type == SegmentType.Comic)
                    {
                        return entry.Value == "Comic";
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Parses the SectorNumber segment's value, and returns 0 when there is no such segment.
    /// int.Parse throws on a non-number, including the empty string a segment holds before a
    /// dimension is picked.
    /// </summary>
    public int BaseSectorLevel
    {
        get
        {
            if (Segments != null)
            {
                foreach (KeyValuePair<SegmentData, string> entry in Segments)
                {
                    if (entry.Key.Type == SegmentType.SectorNumber)
                    {
                        return int.Parse(entry.Value);
                    }
                }
            }

            return 0;
        }
    }

    public void Init()
    {
        var config = Singleton<GameManager>.Instance.AnalyticsConfiguration;
        // Takes the first entry whose Store is TargetStore.Test; its key and secret go into the
        // GameAnalytics settings.
        var configData = config.Analytics.Find(item => item.Store == TargetStore.Test);

        GameAnalytics.SettingsGA.UpdateGameKey(1, configData.Key);
        GameAnalytics.SettingsGA.UpdateSecretKey(1, configData.Secret);

        GameAnalytics.SetBuildNumberAllPlatforms(Application.version);
    }

    /// <summary>
    /// Writes each chosen value into the save entry of the same type. A type with no existing
    /// SegmentSaveData entry is not added.
    /// </summary>
    public void Save()
    {
        if (Segments != null)
        {
            var keys = Segments.Keys.ToList();
            foreach (var segment in keys)
            {
                SegmentSaveData existing = Singleton<SaveHandler>.Instance.WorkingGameData.SegmentSave.Find(item => item.Type == segment.Type);
                if (existing != null)
                {
                    existing.DimensionSet = Segments[segment];
                }
            }
        }
    }

    public void Load()
    {
        GameAnalytics.SetCustomId(Singleton<LoginHandler>.Instance.PlayFabID);

        // The flag is set before DeployQueuedEvents, so the replayed RaiseAnalyticsEvent calls
        // send directly. Otherwise they would write back into QueuedEvents while it is being
        // enumerated, which throws.
        IsAnalyticsInitialized = true;

        DeployQueuedEvents();

        if (Segments != null)
        {
            // Saved values replace the empty ones from SetupSegments, so a player keeps the same
            // dimension across sessions.
            var keys = Segments.Keys.ToList();
            foreach (var segment in keys)
            {
                SegmentSaveData savedSegment = Singleton<SaveHandler>.Instance.WorkingGameData.SegmentSave.Find(item => item.Type == segment.Type);
                if (savedSegment != null)
                {
                    Segments[segment] = savedSegment.DimensionSet;
                }
            }

            SetSegments();
        }
    }

    /// <summary>
    /// Replaces Segments with entries parsed from the JSON, one for each type whose int value is 0,
    /// 1 or 2, taking the first matching entry. A parse exception is only logged, which leaves the
    /// empty SegmentSerializable created above.
    /// </summary>
    public void SetupSegments(string newSegments)
    {
        SegmentSerializable segmentSerializable = new SegmentSerializable();
        try
        {
            segmentSerializable = JsonUtility.FromJson<SegmentSerializable>(newSegments);
        }
        catch (Exception exception)
        {
            Debug.Log("Exception caught : " + exception.Message);
        }

        this.Segments = new Dictionary<SegmentData, string>();

        for (var x = 0; x < 3; x++)
        {
            var correspondingData = segmentSerializable.Segments.Find(item => (int)item.Type == x);
            if (correspondingData != null)
            {
                Segments.Add(correspondingData, string.Empty);
            }
        }
    }

    /// <summary>
    /// For each segment, picks a dimension when its value is empty, then sends the value to that
    /// type's GameAnalytics custom dimension.
    /// </summary>
    private void SetSegments()
    {
        var keys = Segments.Keys.ToList();

        foreach (var key in keys)
        {
            // Weighted pick. With weights 3 and 5, total is 8 and item is 0 to 7; item 0 to 2
            // selects the first, 3 to 7 the second, so a zero weight is never picked.
            if (Segments[key] == string.Empty)
            {
                int totalWeight = 0;
                foreach (var dim in key.Info)
                {
                    totalWeight += dim.DimensionWeight;
                }

                int item = UnityEngine.Random.Range(0, totalWeight);

                string dimension = string.Empty;
                foreach (var info in key.Info)
                {
                    if (item < info.DimensionWeight)
                    {
                        dimension = info.DimensionName;
                        break;
                    }
                    else
                    {
                        item -= info.DimensionWeight;
                    }
                }

                // If no weight matched, for example with an empty Info list, the error is logged
                // and continue skips sending this segment, leaving its value empty.
                if (dimension == string.Empty)
                {
                    Debug.LogError("No dimension found!");
                    continue;
                }

                Segments[key] = dimension;
            }

            // Comic goes to dimension 01, Enemy to 02 and SectorNumber to 03. Values restored from
            // save are sent here again.
            switch (key.Type)
            {
                case SegmentType.Comic:
                    GameAnalytics.SetCustomDimension01(Segments[key]);
                    break;
                case SegmentType.Enemy:
                    GameAnalytics.SetCustomDimension02(Segments[key]);
                    break;
                case SegmentType.SectorNumber:
                    GameAnalytics.SetCustomDimension03(Segments[key]);
                    break;
            }
        }
    }

    /// <summary>
    /// Skipped entirely during simulation. Before Load, only the name and value are queued, so
    /// writeToPlayFab is dropped and the replayed event goes only to GameAnalytics.
    /// </summary>
    public void RaiseAnalyticsEvent(string eventName, float? eventValue = null, bool writeToPlayFab = false)
    {
        if (Singleton<SimulationManager>.Instance.IsSimulated)
        {
            return;
        }

        if (IsAnalyticsInitialized == false)
        {
            QueuedEvents[eventName] = eventValue;
            return;
        }

        if (eventValue.HasValue)
        {
            GameAnalytics.NewDesignEvent(eventName, eventValue.Value);
        }
        else
        {
            GameAnalytics.NewDesignEvent(eventName);
        }

        if (writeToPlayFab)
        {
            WriteToPlayFab(eventName, eventValue);
        }
    }

    private void DeployQueuedEvents()
    {
        foreach (var queuedEvent in QueuedEvents)
        {
            RaiseAnalyticsEvent(queuedEvent.Key, queuedEvent.Value);
        }

        QueuedEvents.Clear();
    }

    /// <summary>
    /// Returns without sending when the PlayFab client is not logged in. Colons become underscores,
    /// so "UIEvent:SFXToggledOn" is sent as "UIEvent_SFXToggledOn". The value goes as a string
    /// under "Data", or as an empty string when there is none.
    /// </summary>
    public void WriteToPlayFab(string eventName, float? eventValue)
    {
        if (PlayFabClientAPI.IsClientLoggedIn() == false)
        {
            return;
        }
        var playFabEventName = eventName.Replace(':', '_');
        var request = new WriteClientPlayerEventRequest
        {
            EventName = playFabEventName,
            Body = new Dictionary<string, object>(),
            Timestamp = Singleton<TimeManager>.Instance.ServerTime
        };
        request.Body.Add("Data", eventValue.HasValue ? eventValue.Value.ToString() : string.Empty);
        
        PlayFabClientAPI.WritePlayerEvent(request, WriteSuccess, WriteFailed);
    }

    /// <summary>
    /// Both PlayFab callbacks only log, so a failed write is not retried.
    /// </summary>
    void WriteSuccess(WriteEventResponse result)
    {
        Debug.Log("Write Event success : " + result.EventId);
    }

    void WriteFailed(PlayFabError error)
    {
        Debug.Log("Write Event failed : " + error.Error);
    }
}
