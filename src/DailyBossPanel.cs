using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Daily boss window: the week of streak rewards with today's highlighted, and the button that
/// starts the fight.
/// </summary>
public class DailyBossPanel : MonoBehaviour
{
    [SerializeField] private Button fightButton;
    /// <summary>
    /// One per streak day, in order; Config.dailyRewards holds the reward for each day.
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] dayRewardTxts;
    [SerializeField] private Image[] dayBGs;
    [SerializeField] private GameObject[] dayCollectedMarks;
    [SerializeField] private Sprite todaySprite, otherDaySprite;

    private bool initialised;

    /// <summary>
    /// Call once: each call adds another listener to the fight button.
    /// </summary>
    public void Init()
    {
        fightButton.onClick.AddListener(StartDailyBoss);
        initialised = true;
    }

    private void OnEnable()
    {
        // The panel is built before the game data is loaded; it is only filled once opened
        // after Init.
        if (initialised)
        {
            Refresh();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Days before the current streak day are marked collected and today's reward is
    /// highlighted.
    /// </summary>
    private void Refresh()
    {
        int today = Singleton<EnemyShipManager>.Instance.NumberOfDaysInARow;

        for (int i = 0; i < dayRewardTxts.Length; i++)
        {
            if (i < Singleton<GameManager>.Instance.Config.dailyRewards.Count)
            {
                dayRewardTxts[i].text = GetRewardString(Singleton<GameManager>.Instance.Config.dailyRewards[i]);
            }
            dayBGs[i].sprite = i == today ? todaySprite : otherDaySprite;
            dayCollectedMarks[i].SetActive(i < today);
        }

        fightButton.interactable = true;
    }

    private void StartDailyBoss()
    {
        fightButton.interactable = false;
        Hide();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON);
        Singleton<EnemyShipManager>.Instance.SwitchDailyBoss(true);
    }

    /// <summary>
    /// The sprite indexes follow the currency icons used elsewhere: 0 crystals, 1 gold, 2 data.
    /// </summary>
    private string GetRewardString(DailyRewardData data)
    {
        double value = data.val;
        switch (data.reward)
        {
            case RewardType.Gold:
                return "<sprite=1> " + value.DoubleToFormattedString();
            case RewardType.Crystals:
                return "<sprite=0> " + value.DoubleToFormattedString();
            case RewardType.Credits:
                return "<sprite=2> " + value.DoubleToFormattedString();
        }
        return string.Empty;
    }
}
