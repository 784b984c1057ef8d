using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The row of one ability in the Ship tab of the dock. AbilityBase sets its background, badge
/// and which texts show; the action button (wired in the scene) buys the next level of the attached ability.
/// </summary>
public class AbilityUpgradeStrip : MonoBehaviour
{
    public AbilityBase AttachedAbility;
    public Button ActionButton;
    public Image bg;
    public Image iconBG;
    public GameObject notif;
    /// <summary>
    /// Shown while the ship level is below the unlock level, in place of the two level-up texts.
    /// </summary>
    public TextMeshProUGUI upgradeMsgTxt;
    public TextMeshProUGUI LevelUpText;
    public TextMeshProUGUI LevelUpInformationText;

    [SerializeField] private TextMeshProUGUI nameTxt;
    [SerializeField] private TextMeshProUGUI descriptionTxt;
    [SerializeField] private TextMeshProUGUI levelTxt;

    /// <summary>
    /// abilityName is a localisation key; description and cost come already formatted.
    /// nextLevelGain is what one more level adds, e.g. "+0.5x DMG".
    /// </summary>
    public void UpdatePanelText(string abilityName, string description, int level, string cost, int unlockLevel, string nextLevelGain)
    {
        nameTxt.text = Language.Get(abilityName);
        descriptionTxt.text = description;
        levelTxt.text = Language.Get("INFO_LVL") + " " + level;

        upgradeMsgTxt.text = Language.Get("INFO_UNLOCK") + ": " + Language.Get("INFO_LVL") + " <b><color=white>" + unlockLevel + "</color></b>";
        LevelUpText.text = "<sprite=1>" + cost;
        LevelUpInformationText.text = "<color=#D4D4D4FF>" + Language.Get(level > 0 ? "INFO_LVL_UP" : "INFO_UNLOCK") + "</color>\n" + nextLevelGain;
    }

    public void OnActionButtonPressed()
    {
        AttachedAbility.OnActionButtonPressed();
    }
}
