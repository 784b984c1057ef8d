using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One achievement in the achievements window: its current milestone with progress and crystal
/// reward, a star per milestone reached, and the claim button once the milestone is completed.
/// </summary>
public class AchievementStrip : MonoBehaviour
{
    /// <summary>
    /// True while a completed milestone waits to be claimed; AchievementManager reads it for the
    /// menu badge.
    /// </summary>
    public bool upgradeAvailable;

    [SerializeField] private TextMeshProUGUI nameTxt;
    [SerializeField] private TextMeshProUGUI descriptionTxt;
    [SerializeField] private TextMeshProUGUI progressTxt;
    [SerializeField] private TextMeshProUGUI rewardTxt;
    [SerializeField] private Image progressBar;
    [SerializeField] private Image[] stars;
    [SerializeField] private Button claimButton;
    /// <summary>
    /// Shown in place of the claim button once every milestone has been claimed.
    /// </summary>
    [SerializeField] private GameObject allDoneMark;

    private SpaceTitanAchievement achievement;

    private void OnEnable()
    {
        // Progress is not pushed to the strip as it grows, so it is redrawn whenever the window
        // opens.
        if (achievement != null)
        {
            UpdateValues();
        }
    }

    /// <summary>
    /// Call once per strip: each call adds the claim listener again after removing it.
    /// </summary>
    public void SetValues(SpaceTitanAchievement newAchievement)
    {
        achievement = newAchievement;
        claimButton.onClick.RemoveListener(ClaimPressed);
        claimButton.onClick.AddListener(ClaimPressed);
        UpdateValues();
    }

    /// <summary>
    /// Redraws everything from the achievement; a completed milestone shows as claimable.
    /// </summary>
    public void UpdateValues()
    {
        int level = achievement.Level;
        int count = achievement.Milestones.Count;

        nameTxt.text = Language.Get(achievement.Name);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].sprite = i < level ? Singleton<AchievementManager>.Instance.filledStar : Singleton<AchievementManager>.Instance.emptyStar;
        }

        if (level >= count)
        {
            // Every milestone is claimed: the last one stays on show, full.
            if (count > 0)
            {
                descriptionTxt.text = Language.Get(achievement.Milestones[count - 1].Description);
                progressTxt.text = ((double)achievement.Milestones[count - 1].Target).DoubleToFormattedString();
            }
            progressBar.fillAmount = 1f;
            rewardTxt.text = string.Empty;
            upgradeAvailable = false;
            claimButton.gameObject.SetActive(false);
            allDoneMark.SetActive(true);
            return;
        }

        AchievementMilestone milestone = achievement.Milestones[level];
        double progress = achievement.Progress;
        double target = milestone.Target;
        double shown = progress < target ? progress : target;

        descriptionTxt.text = Language.Get(milestone.Description);
        progressTxt.text = shown.DoubleToFormattedString() + "/" + target.DoubleToFormattedString();
        progressBar.fillAmount = target > 0 ? (float)(shown / target) : 1f;
        rewardTxt.text = "<sprite=0> " + milestone.Reward;

        allDoneMark.SetActive(false);
        claimButton.gameObject.SetActive(true);
        SetClaimable(achievement.completed);
    }

    /// <summary>
    /// Called as the milestone is reached, before the achievement marks itself completed.
    /// </summary>
    public void SetUnlocked()
    {
        UpdateValues();
        progressBar.fillAmount = 1f;
        SetClaimable(true);
        Singleton<UIManager>.Instance.menuPanel.CheckForUpgrade();
    }

    private void ClaimPressed()
    {
        if (!upgradeAvailable)
            return;

        SetClaimable(false);

        int levelBefore = achievement.Level;
        achievement.ClaimReward(claimButton.transform.position);

        // A repeatable milestone keeps its level, so nothing else clears its completed flag;
        // it may only be claimed again after it is reached again.
        if (achievement.Level == levelBefore)
        {
            achievement.completed = false;
        }

        UpdateValues();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON);
        Singleton<UIManager>.Instance.menuPanel.CheckForUpgrade();
    }

    private void SetClaimable(bool claimable)
    {
        upgradeAvailable = claimable;
        claimButton.interactable = claimable;
    }
}
