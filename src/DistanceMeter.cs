using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how far the player has travelled: the enemy level as light years, and a bar filling
/// through the current area up to its boss.
/// </summary>
public class DistanceMeter : MonoBehaviour
{
    public TextMeshProUGUI distanceTxt;
    public Image areaProgress;

    /// <summary>
    /// Anchored y of the meter on the screen; Remove slides it back to the y it had in Awake.
    /// </summary>
    [SerializeField] private float onScreenY = -160f;
    [SerializeField] private float scaleTweenDuration = 0.5f;
    /// <summary>
    /// Seconds the count-down takes to reach the research start distance during the reverse
    /// warp.
    /// </summary>
    [SerializeField] private float reduceDuration = 2.5f;

    private RectTransform selfRect;
    private float startY;
    private Tweener reduceTweener;
    private int reduceTarget;

    private void Awake()
    {
        selfRect = GetComponent<RectTransform>();
        startY = selfRect.anchoredPosition.y;
    }

    public void GetIn()
    {
        gameObject.SetActive(true);
        selfRect.DOKill();
        selfRect.DOAnchorPosY(onScreenY, 0.25f);
    }

    public void Remove()
    {
        selfRect.DOKill();
        selfRect.DOAnchorPosY(startY, 0.25f);
    }

    /// <summary>
    /// Shows the current level at once, e.g. after loading or a jump.
    /// </summary>
    public void SetScale()
    {
        int level = Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel;
        areaProgress.DOKill();
        ShowDistance(level);
        areaProgress.fillAmount = GetAreaProgress(level);
    }

    /// <summary>
    /// Moves the bar to the current level after a kill. Entering a new area starts the bar from
    /// empty rather than running it backwards.
    /// </summary>
    public void UpdateScale()
    {
        int level = Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel;
        float target = GetAreaProgress(level);

        areaProgress.DOKill();
        if (target < areaProgress.fillAmount)
        {
            areaProgress.fillAmount = 0f;
        }

        ShowDistance(level);
        areaProgress.DOFillAmount(target, scaleTweenDuration);
    }

    /// <summary>
    /// Research sends the ship back: the distance counts down to where the next run starts, and
    /// the bar drains with it.
    /// </summary>
    public void StartReducingDistance()
    {
        int from = Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel;
        reduceTarget = Singleton<GameManager>.Instance.GameVariables.StartingDistanceReduction;

        if (reduceTweener != null && reduceTweener.IsPlaying())
        {
            reduceTweener.Kill();
        }

        areaProgress.DOKill();
        areaProgress.DOFillAmount(0f, reduceDuration);
        reduceTweener = DOVirtual.Float(from, reduceTarget, reduceDuration, value =>
        {
            ShowDistance(Mathf.RoundToInt(value));
        });
    }

    /// <summary>
    /// Ends the count-down at the start distance, where the level is about to be reset.
    /// </summary>
    public void StopReducingDistance()
    {
        if (reduceTweener != null && reduceTweener.IsPlaying())
        {
            reduceTweener.Kill();
        }
        reduceTweener = null;

        areaProgress.DOKill();
        ShowDistance(reduceTarget);
        areaProgress.fillAmount = GetAreaProgress(reduceTarget);
    }

    private void ShowDistance(int level)
    {
        distanceTxt.text = Mathf.Max(level, 0) + " LY";
    }

    /// <summary>
    /// Share of the area passed at this level; the boss at the last level of an area fills the
    /// bar. With an area size of 10, level 13 gives 0.3 and level 20 gives 1.
    /// </summary>
    private float GetAreaProgress(int level)
    {
        if (level <= 0)
            return 0f;

        int areaSize = Singleton<GameManager>.Instance.GameVariables.GetAreaSize();
        if (areaSize <= 0)
            return 1f;

        return ((level - 1) % areaSize + 1) / (float)areaSize;
    }
}
