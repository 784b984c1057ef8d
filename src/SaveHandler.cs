/*
 * Owns WorkingGameData, the single save object that the other handlers read from and write into.
 * Init loads the local ObscuredPrefs copy and resolves it against any online copy already
 * received. The winner is chosen by a force flag, then save version, research level, distance
 * level and last save time. SaveData has GameManager write its state, stamps the time and version,
 * stores the data locally, and can push it to a PlayFab cloud script after a 2-second debounce.
 * DeleteData wipes everything, pushes an empty save at once, blocks further saves and quits when
 * the online call returns.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine.Analytics;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class SaveHandler : Singleton<SaveHandler>
{
    /// <summary>
    /// When true, SaveData does nothing; DeleteData sets it so nothing overwrites the wiped state
    /// before the app quits.
    /// </summary>
    public bool StopSaving;
    public bool autoSave;
    public float AutoSaveDuration;

    public bool ClearDataOnStart;
    private bool QuitGameAfterSave;
    /// <summary>
    /// The version of the data as it was loaded, captured before any save re-stamps it.
    /// </summary>
    private string PreviousSaveVersion;

    [ReadOnly]
    public bool HasGameLoaded;
    [ReadOnly]
    public GameData WorkingGameData;
    [ReadOnly]
    public bool IsCloudSaveEnabled;

    private const string localSaveKey = "Cookie";
    /// <summary>
    /// Written into every save by SaveData; IsLatestSaveVersion compares the loaded version with
    /// it.
    /// </summary>
    private const string SaveVersion = "1.2";

    private GameData OnlineData;
    private GameData OfflineData;

    public bool IsLatestSaveVersion => PreviousSaveVersion == SaveVersion;

    /// <summary>
    /// The pending online-save coroutine, kept so a newer request can cancel it.
    /// </summary>
    private Coroutine OnlineSave;

    /// <summary>
    /// Turns true once a load reply or failure has set OnlineData, even if only to an empty
    /// GameData.
    /// </summary>
    public bool ReceivedOnlineSaveData => OnlineData != null;

    public void Init()
    {
        WorkingGameData = new GameData();
        // The order matters: the local data must be read before resolving, and the version must be
        // captured from the resolved data.
        LoadDataLocally();
        ResolveData();
        CaptureSaveVersion();
        HasGameLoaded = true;
    }

    public void ResolveData()
    {
        // A null side means no save from that source; if both are null, a fresh GameData is used.
        if (OfflineData == null)
        {
            if (OnlineData == null)
            {
                WorkingGameData = new GameData();
            }
            else
            {
                WorkingGameData = OnlineData;
            }
        }
        else
        {
            if (OnlineData == null)
            {
                WorkingGameData = OfflineData;
            }
            else
            {
                if (OnlineData.ForceTakeOnlineSave)
                {
                    WorkingGameData = OnlineData;
                    // The flag is cleared on the chosen copy, so the next save does not force the
                    // online copy again.
                    WorkingGameData.ForceTakeOnlineSave = false;
                }
                else
                {
                    // A positive result takes the online copy, a negative one takes the offline
                    // copy, and equal versions fall through to SaveCompare.
                    var result = OfflineData.SaveVersion.CompareVersion(OnlineData.SaveVersion);
                    if (result > 0)
                    {
                        WorkingGameData = OnlineData;
                    }
                    else if (result < 0)
                    {
                        WorkingGameData = OfflineData;
                    }
                    else
                    {
                        SaveCompare();
                    }
                }
            }
        }
    }

    private void CaptureSaveVersion()
    {
        PreviousSaveVersion = WorkingGameData.SaveVersion;
    }

    private void SaveCompare()
    {
        // Tie-breaks in order: the higher research level, then the higher enemy distance level,
        // then the strictly later LastSaveTime; a full tie goes online.
        var offlineResearchLevel = ObscuredInt.Decrypt(OfflineData.ResearchSave.ResearchLevel);
        var onlineResearchLevel = ObscuredInt.Decrypt(OnlineData.ResearchSave.ResearchLevel);

        if (offlineResearchLevel > onlineResearchLevel)
        {
            WorkingGameData = OfflineData;
        }
        else if (offlineResearchLevel < onlineResearchLevel)
        {
            WorkingGameData = OnlineData;
        }
        else
        {
            var offlineDistanceLevel = ObscuredInt.Decrypt(OfflineData.EnemyShipSave.CurrentLevel);
            var onlineDistanceLevel = ObscuredInt.Decrypt(OnlineData.EnemyShipSave.CurrentLevel);

            if (offlineDistanceLevel > onlineDistanceLevel)
            {
                WorkingGameData = OfflineData;
            }
            else if (onlineDistanceLevel > offlineDistanceLevel)
            {
                WorkingGameData = OnlineData;
            }
            else if (DateTime.FromBinary(ObscuredLong.Decrypt(OfflineData.GameSave.LastSaveTime)).CompareTo(
                         DateTime.FromBinary(ObscuredLong.Decrypt(OnlineData.GameSave.LastSaveTime))) > 0)
            {
                WorkingGameData = OfflineData;
            }
            else
            {
                WorkingGameData = OnlineData;
            }
        }
    }

    public void SaveData(bool onlineSave = false)
    {
        if (StopSaving)
        {
            return;
        }
        GameManager.Instance.Save();
        // Every save is tagged with the GooglePlay store value.
        WorkingGameData.GameSave.TargettedStore = TargetStore.GooglePlay;
        WorkingGameData.GameSave.LastSaveTime = ObscuredLong.Encrypt(TimeManager.Instance.ServerTime.ToBinary());
        WorkingGameData.SaveVersion = SaveVersion;
        SaveDataLocally();

        // Goes online only when cloud saving is enabled, the caller asked for it, and the game is
        // not simulated.
        if (IsCloudSaveEnabled && onlineSave && !SimulationManager.Instance.IsSimulated)
        {
            SaveDataOnline();
        }
    }

    public void StartAutoSave()
    {
        StartCoroutine(AutoSave());
    }

    /// <summary>
    /// Each frame checks autoSave while it is off; once it is on, waits AutoSaveDuration, skips the
    /// save if the game is paused, and otherwise saves with an online push.
    /// </summary>
    private IEnumerator AutoSave()
    {
        var wait = new WaitForSeconds(AutoSaveDuration);

        while (true)
        {
            while (!autoSave)
            {
                yield return null;
            }

            yield return wait;

            if (GameManager.Instance.IsPaused)
            {
                continue;
            }

            SaveData(true);
        }
    }

    private void SaveDataLocally()
    {
        ObscuredPrefs.SetString(localSaveKey, JsonUtility.ToJson(WorkingGameData));
    }

    private void SaveDataOnline(bool isImmediate = false)
    {
        // Restarting the coroutine means repeated calls within its 2-second delay send one
        // request, not one per call.
        if (OnlineSave != null)
        {
            StopCoroutine(OnlineSave);
        }

        OnlineSave = StartCoroutine(OnlineSaveCoroutine(isImmediate));
    }

    private IEnumerator OnlineSaveCoroutine(bool isImmediate)
    {
        var wait = new WaitForSeconds(2);

        if (!isImmediate)
        {
            // DeleteData passes isImmediate so the wiped save is sent without the delay.
            yield return wait;
        }

        var saveData = string.Empty;

        // Converts to DGameData before serializing, and retries every 2 seconds for as long as the
        // JSON comes out empty.
        while (saveData == string.Empty)
        {
            var decryptedData = new DGameData();
            decryptedData.ConvertFrom(WorkingGameData);
            saveData = JsonUtility.ToJson(decryptedData);

            if (saveData == string.Empty)
            {
                Debug.Log("Save data is empty. Waiting...");
                yield return wait;
            }
        }


        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "SaveData",
            FunctionParameter = new { JsonString = saveData },
            GeneratePlayStreamEvent = true
        };

        PlayFabClientAPI.ExecuteCloudScript(request, OnSaveDataSuccess,
            OnSaveDataFailed, null, null);
    }

    private void OnSaveDataSuccess(ExecuteCloudScriptResult result)
    {
        // QuitGameAfterSave is set only by DeleteData, so a normal save never quits; a failed save
        // quits too.
        if (QuitGameAfterSave)
        {
            Application.Quit();
        }
    }

    private void OnSaveDataFailed(PlayFabError error)
    {
        Debug.LogError("Error while saving online data : " + error.Error);
        if (QuitGameAfterSave)
        {
            Application.Quit();
        }
    }

    private void LoadDataLocally()
    {
        // With ClearDataOnStart, OfflineData stays as an empty GameData rather than null, so
        // ResolveData treats it as a real save.
        OfflineData = new GameData();
        if (ClearDataOnStart)
        {
            return;
        }

        if (ObscuredPrefs.HasKey(localSaveKey))
        {
            // The fallback passed to GetString is an empty GameData serialized to JSON.
            OfflineData = JsonUtility.FromJson<GameData>(
                ObscuredPrefs.GetString(localSaveKey,
                    JsonUtility.ToJson(OfflineData)));
        }
        else
        {
            // Null tells ResolveData that there is no local save.
            OfflineData = null;
        }
    }

    public void LoadOnlineSaveData()
    {
        if (ClearDataOnStart)
        {
            OnlineData = new GameData();
            return;
        }
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "LoadData",
            GeneratePlayStreamEvent = true
        };

        PlayFabClientAPI.ExecuteCloudScript(request, OnLoadDataSuccess, OnLoadDataFailed, null,
            null);
    }

    private void OnLoadDataSuccess(ExecuteCloudScriptResult result)
    {
        try
        {
            // Expects the cloud result to be a JsonObject with a "Value" entry; a result of any
            // other shape ends in the catch.
            var jsonResult = (JsonObject)result.FunctionResult;
            if (jsonResult["Value"] != null)
            {
                var finalResult = jsonResult["Value"].ToString();
                var saveData = JsonUtility.FromJson<DGameData>(finalResult);
                // Saves marked "1.0" are parsed straight as GameData; all other versions are
                // parsed as DGameData and converted with ConvertTo.
                if (saveData.SaveVersion == "1.0")
                {
                    Debug.Log("Save with older version");
                    AnalyticsHandler.Instance.RaiseAnalyticsEvent("SaveEvent:SaveUpdatedFrom" + saveData.SaveVersion + "To" + SaveVersion);
                    OnlineData = JsonUtility.FromJson<GameData>(finalResult);
                }
                else
                {
                    OnlineData = saveData.ConvertTo();
                }
            }
            else
            {
                Debug.Log("Cloud script result returned null");
            }
        }
        catch (Exception)
        {
            Debug.LogError("Exception while loading from cloudscript. Function result was " + result.FunctionResult);
        }
        finally
        {
            // Guarantees a non-null OnlineData after any reply, so a missing or corrupt cloud save
            // ends as an empty GameData.
            if (OnlineData == null)
            {
                Debug.LogError("No Online Data or corrupted online Data ");
                OnlineData = new GameData();
            }
        }
        
    }

    private void OnLoadDataFailed(PlayFabError error)
    {
        Debug.Log("Error in receiving cloudscript data : " + error.Error);
        ResetOnlineData();
    }

    public void DeleteData()
    {
        // Steps in order: fresh data, wipe prefs, write the empty save locally, push it online at
        // once, then block saving and arm the quit.
        WorkingGameData = new GameData();
        DeleteLocal();
        SaveDataLocally();
        SaveDataOnline(true);
        StopSaving = true;
        QuitGameAfterSave = true;
    }

    public void DeleteLocal()
    {
        ObscuredPrefs.DeleteKey(localSaveKey);
        // DeleteAll on both ObscuredPrefs and PlayerPrefs removes every stored key, not just the
        // save.
        ObscuredPrefs.DeleteAll();
        ObscuredPrefs.Save();

        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Debug.Log("Local data cleared");
    }

    public void ResetOnlineData()
    {
        OnlineData = new GameData();
    }
}
