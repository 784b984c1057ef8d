/*
 * Runs the bottom menu's tab bar, where each Tab value indexes the buttons, the side-by-side
 * scroll panels and BottomMenuState, so selecting a tab highlights one button, shows one panel and
 * sets the static CurrentState. Init subscribes UpdateDPSBar to currency, fleet, module and level
 * events, lays the panels out and selects Ship without sound. The header text shows DPS or a
 * currency depending on the tab and whether BottomPanel is open. A fleet scroll target stored by
 * SetFleetScrollTarget is used up the next time the Fleet tab is picked with sound, and
 * ScrollToElement tweens the active panel's content.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MenuTab : MonoBehaviour
{
    [SerializeField]
    BottomPanel parentPanel;

    [SerializeField]
    MenuBtn[] buttons;

    [SerializeField]
    private float scrollOffset;

    [SerializeField]
    ScrollRect[] ScrollPanels;

    /// <summary>
    /// Static, so the selected tab can be read without a reference; SelectButton sets it from the
    /// Tab index.
    /// </summary>
    [ReadOnly]
    public static BottomMenuState CurrentState = BottomMenuState.Ship;

    [SerializeField]
    TextMeshProUGUI dpsText;
    public Vector3 dpsTxtPosition { get { return dpsText.transform.position; } }

    /// <summary>
    /// -1 means no pending scroll; otherwise the lowest ship index passed to SetFleetScrollTarget
    /// since the last scroll.
    /// </summary>
    int fleetScrollTarget = -1;

    private Tab _selectedTab;
    public Tab selectedTab { get { return _selectedTab; } }

    /// <summary>
    /// True while a DOTween tween runs on the selected panel's content, such as the one started by
    /// ScrollToElement.
    /// </summary>
    public bool isScrolling { get { return DOTween.IsTweening(ScrollPanels[(int)_selectedTab].content); } }

    public void Init()
    {
        CurrencyManager.Instance.Crystals.OnCurrencyChangedEvent += UpdateDPSBar;

        FleetManager.Instance.DPSCalculationEvent += UpdateDPSBar;

        GameManager.Instance.PlayerShipObject.OnPlayerUnlockedModuleEvent += UpdateDPSBar;

        GameManager.Instance.PlayerShipObject.LevelData.LevelChangedEvent += UpdateDPSBar;

        ArrangePanels();

        ShowPanel(0);

        SelectButton(Tab.Ship, false);

        fleetScrollTarget = -1;
    }

    private void ArrangePanels()
    {
        for (int i = 0; i < ScrollPanels.Length; i++)
        {
            // Panels sit one panel width apart: with panelWidth 1080, panel 2 is placed at x =
            // 2160.
            ScrollPanels[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(parentPanel.panelWidth * i, 0);
        }
    }

    public void SelectButton(int index)
    {
        // The int overload serves button events and always plays the tab sound.
        SelectButton((Tab)index, true);
    }
    
    public void SelectButton(Tab targetTab, bool playSFX = true)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // Every button is cleared first so only the target stays highlighted.
            buttons[i].SetUnSelected();
        }

        _selectedTab = targetTab;

        int castIndex = (int)_selectedTab;

        buttons[castIndex].SetSelected();

        UIManager.Instance.bottomPanel.SetList(castIndex);

        ShowPanel(castIndex);

        //Set current state accordingly
        CurrentState = (BottomMenuState)castIndex;

        UpdateDPSBar();

        if (playSFX)
        {
            switch (_selectedTab)
            {
                case Tab.Ship:
                    AudioManager.Instance.PlaySFX(AudioConstants.UI_TAB_SHIP);
                    break;
                case Tab.Fleet:
                    AudioManager.Instance.PlaySFX(AudioConstants.UI_TAB_FLEET);
                    // Only a selection with sound reaches this, so SelectButton(Tab.Fleet, false)
                    // keeps any pending scroll target.
                    ScrollToNewFleet();
                    break;
                case Tab.Tech:
                    AudioManager.Instance.PlaySFX(AudioConstants.UI_TAB_TECH);
                    break;
                case Tab.Shop:
                    AudioManager.Instance.PlaySFX(AudioConstants.UI_TAB_SHOP);
                    break;
            }
        }
    }

    public Button GetButton(Tab tab)
    {
        int castIndex = (int)tab;

        return buttons[castIndex].GetComponent<Button>();
    }

    public bool CheckForUpgrade()
    {
        bool upgAvailable = false;

        // Buttons are reached here by fixed indices 0, 1 and 2 while SelectButton indexes them by
        // Tab value, so the array order must match the Tab values; the index 0 badge covers both
        // new abilities and available research.
        foreach (MenuBtn b in buttons)
        {
            b.HideUpgradeAlert();
        }

        if (FleetManager.Instance.NewShipAvailable)
        {
            buttons[1].ShowUpgradeAlert();
            upgAvailable = true;
        }

        if (AbilityManager.Instance.NewAbilityAvailable || GameManager.Instance.PlayerShipObject.researchStrip.ResearchAvailable)
        {
            buttons[0].ShowUpgradeAlert();
            upgAvailable = true;
        }

        if (UIManager.Instance.TechnologyPanel.TechAvailable)
        {
            buttons[2].ShowUpgradeAlert();
            upgAvailable = true;
        }

        return upgAvailable;
    }

    /// <summary>
    /// Only the lowest ship index is kept (ShipIndex, 1 for the first ship), and -1 means there is no target.
    /// </summary>
    public void SetFleetScrollTarget(int shipIndex)
    {
        if (fleetScrollTarget == -1 || shipIndex < fleetScrollTarget)
        {
            fleetScrollTarget = shipIndex;
        }
    }

    void ScrollToNewFleet()
    {
        // This covers no target (-1) and the first ship (ShipIndex 1, the list's top row), used up here with no scroll.
        if (fleetScrollTarget <= 1)
        {
            fleetScrollTarget = -1;
            return;
        }

        // ShipIndex is 1-based, so target 3 scrolls to Ships[2].
        ScrollToElement(FleetManager.Instance.Ships[fleetScrollTarget - 1].UIComponent.GetComponent<RectTransform>());

        // Cleared after use so the next visit does not scroll again unless a new target is set.
        fleetScrollTarget = -1;
    }

    public void UpdateDPSBar()
    {
        // Show total DPS
        if (!BottomPanel.IsOpen)
        {
            // With the panel closed, the bar sums fleet DPS and player ship DPS.
            dpsText.text = "DPS: " + (FleetManager.Instance.EffectiveDPS + GameManager.Instance.PlayerShipObject.GetShipDPS()).DoubleToFormattedString();
            return;
        }

        switch (_selectedTab)
        {
            case Tab.Ship:
                dpsText.text = "Ship DPS: " + (GameManager.Instance.PlayerShipObject.GetShipDPS()).DoubleToFormattedString();
                break;
            case Tab.Fleet:
                dpsText.text = "Fleet DPS: " + (FleetManager.Instance.EffectiveDPS).DoubleToFormattedString();
                break;
            case Tab.Tech:
                // The Tech and Shop tabs show a currency balance instead of DPS, behind inline
                // sprites 2 and 0.
                dpsText.text = "<sprite=2> " + ((double)CurrencyManager.Instance.Data.Visual).DoubleToFormattedString();
                break;
            case Tab.Shop:
                dpsText.text = "<sprite=0> " + ((double)CurrencyManager.Instance.Crystals.Visual).DoubleToFormattedString();
                break;
        }
    }

    public void ShowPanel(int panelIndex)
    {
        for (int i = 0; i < ScrollPanels.Length; i++)
        {
            ScrollPanels[i].gameObject.SetActive(false);
        }

        // panelIndex must lie within ScrollPanels, otherwise the array access throws after every
        // panel has already been hidden.
        ScrollPanels[panelIndex].gameObject.SetActive(true);
    }

    public void ScrollToElement(RectTransform elementToShow)
    {
        // Rebuilds layout so the positions read below are current.
        Canvas.ForceUpdateCanvases();

        int castIndex = (int)_selectedTab;

        // offset is the content's position minus the element's, both taken in the scroll view's
        // local space.
        Vector2 offset = ScrollPanels[castIndex].transform.InverseTransformPoint(ScrollPanels[castIndex].content.position)
                     - ScrollPanels[castIndex].transform.InverseTransformPoint(elementToShow.position);

        if (DOTween.IsTweening(ScrollPanels[castIndex].content))
        {
            // Completing a running tween keeps two tweens from fighting over the content's
            // position.
            DOTween.Complete(ScrollPanels[castIndex].content);
        }

        Rect scrollWindow = ScrollPanels[castIndex].GetComponent<RectTransform>().rect;
        // The offset that puts the window at the end of the content.
        float endOffset = ScrollPanels[castIndex].content.rect.height - scrollWindow.height - scrollOffset;

        // In case the element is below the current visible distance, move the window up.
        if (offset.y <= 0)
        {
            offset = new Vector2(offset.x, -scrollOffset);
        }

        // In case the element is too near the end to come to the top, move the window to the end.
        else if (offset.y > endOffset)
        {
            offset = new Vector2(offset.x, endOffset);
        }

        // With content height 1000, window 400 and scrollOffset 20, endOffset is 580: offset.y 300
        // tweens to 320, offset.y 700 is clamped to 580 and tweens to 600, the very end, and
        // offset.y -50 becomes -20 and tweens to 0, each over 0.25 s.
        ScrollPanels[castIndex].content.DOAnchorPosY(offset.y + scrollOffset, 0.25f);
    }

    public delegate void MenuStateChanged();
    public static MenuStateChanged OnMenuStateChangedEvent;
}
