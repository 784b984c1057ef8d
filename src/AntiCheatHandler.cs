/*
 * Reports detected cheats to PlayFab. Each detection method logs, then runs the CloudScript
 * function "CheatDetected" with its cheat type and creates a PlayStream event; no result callbacks
 * are passed.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class AntiCheatHandler : Singleton<AntiCheatHandler>
{
    public bool TriggerInjection = false;
    public bool TriggerSpeedHack = false;
    public bool TriggerObscuredCheat = false;

    /// <summary>
    /// Each inspector flag is cleared before its report is sent, so setting it once sends exactly
    /// one report on the next frame.
    /// </summary>
    void Update()
    {
        if (TriggerInjection)
        {
            TriggerInjection = false;
            InjectionCheatDetected();
        }
        if (TriggerSpeedHack)
        {
            TriggerSpeedHack = false;
            SpeedHackDetected();
        }
        if (TriggerObscuredCheat)
        {
            TriggerObscuredCheat = false;
            ObscuredCheatDetected();
        }
    }

    public void InjectionCheatDetected()
    {
        Debug.Log("Injection Cheat detected");
        SendCheatReport("InjectionCheat");
    }
    public void SpeedHackDetected()
    {
        Debug.Log("Speed hack detected");
        SendCheatReport("SpeedCheat");
    }

    public void ObscuredCheatDetected()
    {
        Debug.Log("Obscured Cheat detected");
        SendCheatReport("ObscuredCheat");
    }

    void SendCheatReport(string cheatType)
    {
        // The anonymous object becomes the function parameter, so the script receives a CheatType
        // field.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
        {
            FunctionName = "CheatDetected",
            FunctionParameter = new { CheatType = cheatType },
            GeneratePlayStreamEvent = true,
        }, null, null);
    }
}
