using UnityEngine;
using TMPro;

public class DPSCalculator : MonoBehaviour
{
    /// <summary>
    /// The text object to display the DPS.
    /// </summary>
    public TextMeshProUGUI DPSText;

    #region Unity Callbacks
    // Use this for initialization
    private void Awake()
    {
        Singleton<FleetManager>.Instance.DPSCalculationEvent += ChangeDPS;
    }
    #endregion

    /// <summary>
    /// Called by the ship manager upon calculating a new sum DPS value.
    /// </summary>
    private void ChangeDPS()
    {
        // The readout is not updated while the bottom panel is open, so it can stay stale until
        // the next DPS event.
        if (BottomPanel.IsOpen)
            return;

        // The displayed value is the fleet's effective DPS plus the player ship's own DPS.
        DPSText.text = "DPS: " + (Singleton<FleetManager>.Instance.EffectiveDPS + Singleton<GameManager>.Instance.PlayerShipObject.GetShipDPS()).DoubleToFormattedString();
    }
}
