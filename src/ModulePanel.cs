using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Info panel of the player ship: its stats and the module tree, one row per module set with a
/// left and a right choice. Chosen modules are shown lit, the others dimmed.
/// </summary>
public class ModulePanel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI shipLvlTxt;
    [SerializeField] private TextMeshProUGUI shipDmgTxt;
    [SerializeField] private TextMeshProUGUI critRateTxt;
    [SerializeField] private TextMeshProUGUI critDmgTxt;

    /// <summary>
    /// One entry per row: row i shows module set i. A set with a single module uses only the left
    /// slot.
    /// </summary>
    [SerializeField] private GameObject[] rows;
    [SerializeField] private Image[] leftIcons;
    [SerializeField] private Image[] rightIcons;
    [SerializeField] private TextMeshProUGUI[] unlockLvlTxts;

    [SerializeField] private Color lockedColor = new Color(0.35f, 0.35f, 0.35f, 1f);
    [SerializeField] private Color activeColor = Color.white;

    /// <summary>
    /// Fills the rows from the config: icons and unlock levels, every module locked. Rows past the
    /// number of sets are hidden.
    /// </summary>
    public void InitModules(List<ModuleSetData> moduleSets)
    {
        for (int i = 0; i < rows.Length; i++)
        {
            if (i >= moduleSets.Count || moduleSets[i].Modules.Count == 0)
            {
                rows[i].SetActive(false);
                continue;
            }

            rows[i].SetActive(true);
            unlockLvlTxts[i].text = Language.Get("INFO_LVL") + " " + moduleSets[i].RequiredUnlockLevel;

            leftIcons[i].sprite = moduleSets[i].Modules[0].Icon;
            leftIcons[i].color = lockedColor;

            bool hasRight = moduleSets[i].Modules.Count > 1;
            rightIcons[i].gameObject.SetActive(hasRight);
            if (hasRight)
            {
                rightIcons[i].sprite = moduleSets[i].Modules[1].Icon;
                rightIcons[i].color = lockedColor;
            }
        }
    }

    /// <summary>
    /// Lights the chosen module of set setIndex. The icon is taken from the set, so a right-hand
    /// choice beyond the second module still shows its own icon.
    /// </summary>
    public void AddModule(int setIndex, ModulePosition position, ModuleSet set)
    {
        if (setIndex < 0 || setIndex >= rows.Length)
            return;

        Image chosen = position == ModulePosition.LEFT ? leftIcons[setIndex] : rightIcons[setIndex];
        Image other = position == ModulePosition.LEFT ? rightIcons[setIndex] : leftIcons[setIndex];

        for (int i = 0; i < set.Modules.Count; i++)
        {
            if (set.Modules[i].IsActivated)
            {
                chosen.sprite = set.Modules[i].icon;
                break;
            }
        }

        chosen.gameObject.SetActive(true);
        chosen.color = activeColor;
        other.color = lockedColor;
    }

    /// <summary>
    /// Research drops every module, so all rows go back to locked.
    /// </summary>
    public void ResetModules()
    {
        for (int i = 0; i < rows.Length; i++)
        {
            leftIcons[i].color = lockedColor;
            rightIcons[i].color = lockedColor;
        }
    }

    /// <summary>
    /// Fills the stats from the ship and redraws the tree from its module sets.
    /// </summary>
    public void SetValues(PlayerShip ship)
    {
        shipLvlTxt.text = Language.Get("INFO_LVL") + " " + ship.LevelData.CurrentLevel;
        shipDmgTxt.text = Language.Get("INFO_DMG") + ": " + ship.GetCurrentLevelDamage().DoubleToFormattedString();
        // A rate of 0.125 is shown as "12.5%", like the fleet panel.
        critRateTxt.text = (ship.GetTotalCriticalRate() * 100f).ToString("F1") + "<color=#BBBBBB>%</color>";
        critDmgTxt.text = ship.GetShipCriticalDamageMultiplier().ToString("F2") + "<color=#BBBBBB>x</color>";

        ResetModules();
        List<ModuleSet> sets = ship.ModuleHandlerObject.ModuleSets;
        for (int i = 0; i < sets.Count && i < rows.Length; i++)
        {
            if (!sets[i].IsActivated)
                continue;

            for (int j = 0; j < sets[i].Modules.Count; j++)
            {
                if (sets[i].Modules[j].IsActivated)
                {
                    AddModule(i, j == 0 ? ModulePosition.LEFT : ModulePosition.RIGHT, sets[i]);
                    break;
                }
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
