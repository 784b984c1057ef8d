/*
 * Drives the research entry in the bottom panel. It locks or unlocks the entry by comparing the
 * player ship's level to a configured threshold, and it re-checks each time the ship's level
 * changes. The first unlock shows a notification dot when research is still at level 0 and its
 * introduction is unfinished. Opening the window clears the dot and raises a static event shared
 * by every strip.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResearchStrip : MonoBehaviour
{
    public delegate void OnResearchClicked();

    [SerializeField]
    private Image bg;
    public Button researchBtn;
    public Button researchIconBtn;
    [SerializeField]
    private TextMeshProUGUI requiredLvlTxt;
    [SerializeField]
    private TextMeshProUGUI researchlvlTxt;
    [SerializeField]
    private TextMeshProUGUI researchTitileTxt;
    [SerializeField]
    private GameObject notif;
    /// <summary>
    /// Guards the dot so it is raised at most once per strip instance, even though the check reruns
    /// often.
    /// </summary>
    private bool notifShown;
    public static OnResearchClicked OnResearchClickedEvent;

    //THIS IS USED FOR OUTSIDE CLASSES TO QUERY IF RESEARCH HAS NEW PROMPT
    public bool ResearchAvailable
    {
        get { return notif.activeSelf; }
    }

    void Awake()
    {
        // This subscription makes the lock state follow level changes without polling.
        Singleton<GameManager>.Instance.PlayerShipObject.LevelData.LevelChangedEvent += PlayerShipUpgraded;
    }

    public void Init()
    {
        // The second value here is the same threshold that PlayerShipUpgraded compares against.
        UpdateValues(0, Singleton<GameManager>.Instance.Config.GameConstants.MinimumResearchDistance);
        PlayerShipUpgraded();
    }

    private void PlayerShipUpgraded()
    {
        if ((int)Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel >= Singleton<GameManager>.Instance.Config.GameConstants.MinimumResearchDistance)
        {
            bg.sprite = Singleton<UIManager>.Instance.bottomPanel.activeTab;
            researchBtn.interactable = true;
            researchIconBtn.interactable = true;
            requiredLvlTxt.gameObject.SetActive(false);
            // The title sits at y 1 when unlocked and moves to y 28 when locked, alongside the
            // required-level text that is shown in that case.
            researchTitileTxt.rectTransform.anchoredPosition = new Vector2(0f, 1f);
            if ((int)Singleton<ResearchHandler>.Instance.ResearchLevel == 0 && !Singleton<SaveHandler>.Instance.WorkingGameData.FTUESave.IsResearchFTUEFinished && !notifShown)
            {
                notif.SetActive(true);
                notifShown = true;
            }
        }
        else
        {
            bg.sprite = Singleton<UIManager>.Instance.bottomPanel.inactiveTab;
            researchBtn.interactable = false;
            researchIconBtn.interactable = false;
            requiredLvlTxt.gameObject.SetActive(true);
            researchTitileTxt.rectTransform.anchoredPosition = new Vector2(0f, 28f);
        }
    }

    public void ShowResearchWindow()
    {
        Singleton<UIManager>.Instance.TechnologyPanel.ShowResearchWindow();
        notif.SetActive(false);
        if (OnResearchClickedEvent != null)
            OnResearchClickedEvent();
    }

    public void UpdateValues(int currentLevel, int requiredLevel)
    {
        requiredLvlTxt.text = Language.Get("RESEARCH_UNLOCK") + " " + requiredLevel;
        researchlvlTxt.text = Language.Get("INFO_LVL") + currentLevel;
        // The lock check reruns after the texts are set, so the visibility of the required-level
        // label matches its new text.
        PlayerShipUpgraded();
    }
}
