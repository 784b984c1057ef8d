using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The dock at the bottom of the in-game screen. GetIn slides its tab bar onto the screen, Show
/// opens it to full height, Hide closes it back to the tab bar and Remove slides it off the
/// screen. isOnScreen and OnBottomPanelStateChangedEvent follow the settled position, so they
/// change only once a move has finished.
/// </summary>
public class BottomPanel : MonoBehaviour
{
    /// <summary>
    /// True from the moment the dock is asked to open until it is asked to close or is removed.
    /// </summary>
    public static bool IsOpen { get; private set; }

    /// <summary>
    /// Raised when an open or a close has finished moving; IsOpen tells which one it was.
    /// </summary>
    public static Action OnBottomPanelStateChangedEvent;

    public MenuTab menuBtns;

    /// <summary>
    /// Shared strip backgrounds: active when the strip's action can be bought now, inactive when
    /// it cannot, disabled while it is still locked.
    /// </summary>
    public Sprite activeTab, inactiveTab, disabledTab;
    public Sprite activeIcon, inactiveIcon, disabledIcon;

    /// <summary>
    /// Width of one tab list; the lists sit side by side this far apart inside listHolder.
    /// </summary>
    public float panelWidth = 1080f;

    [SerializeField] private RectTransform listHolder;
    [SerializeField] private GameObject upgradeAlert;

    /// <summary>
    /// Anchored y of the dock when it is off the screen, showing only its tab bar, and open.
    /// </summary>
    [SerializeField] private float hiddenY = -1300f;
    [SerializeField] private float closedY = -900f;
    [SerializeField] private float openY = 0f;
    [SerializeField] private float moveDuration = 0.25f;
    [SerializeField] private float listSlideDuration = 0.2f;

    private RectTransform _selfRect;
    private bool _isOnScreen;
    private bool _isTweening;
    /// <summary>
    /// Where the last move is taking the dock: on the screen (GetIn, Show) or off it (Remove).
    /// </summary>
    private bool goingOnScreen;
    /// <summary>
    /// Counts the moves started, so a move that has been replaced by a newer one does not
    /// report its end.
    /// </summary>
    private int moveCount;

    public bool isOnScreen { get { return _isOnScreen; } }
    public bool isTweening { get { return _isTweening; } }

    private RectTransform selfRect
    {
        get
        {
            if (_selfRect == null)
                _selfRect = GetComponent<RectTransform>();
            return _selfRect;
        }
    }

    private void Awake()
    {
        // The flag is static, so a reloaded scene must not inherit the old dock's state.
        IsOpen = false;
    }

    /// <summary>
    /// Call once: MenuTab.Init subscribes to events it never leaves. The dock starts off the
    /// screen and closed.
    /// </summary>
    public void Init()
    {
        menuBtns.Init();

        IsOpen = false;
        _isOnScreen = false;
        goingOnScreen = false;
        _isTweening = false;
        selfRect.DOKill();
        selfRect.anchoredPosition = new Vector2(selfRect.anchoredPosition.x, hiddenY);
    }

    /// <summary>
    /// Slides the dock onto the screen, keeping it open if it was left open.
    /// </summary>
    public void GetIn()
    {
        gameObject.SetActive(true);
        goingOnScreen = true;
        MoveTo(IsOpen ? openY : closedY, () => { _isOnScreen = true; });
    }

    public void Show()
    {
        if (IsOpen)
            return;

        IsOpen = true;
        goingOnScreen = true;
        gameObject.SetActive(true);
        menuBtns.UpdateDPSBar();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_DOCK_OPEN);

        MoveTo(openY, () =>
        {
            _isOnScreen = true;
            RaiseStateChanged();
        });
    }

    public void Hide()
    {
        if (!IsOpen)
            return;

        IsOpen = false;
        menuBtns.UpdateDPSBar();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_DOCK_CLOSE);

        // A dock that was off the screen stays off it; only its open state is dropped.
        MoveTo(goingOnScreen ? closedY : hiddenY, RaiseStateChanged);
    }

    /// <summary>
    /// Closes the dock and slides it off the screen. Ends when it has arrived, or early when
    /// another move replaces this one.
    /// </summary>
    public IEnumerator Remove()
    {
        bool wasOpen = IsOpen;
        IsOpen = false;
        goingOnScreen = false;

        bool arrived = false;
        int move = MoveTo(hiddenY, () => { arrived = true; });

        yield return new WaitUntil(() => arrived || move != moveCount);

        if (move != moveCount)
            yield break;

        _isOnScreen = false;

        if (wasOpen)
        {
            menuBtns.UpdateDPSBar();
            RaiseStateChanged();
        }
    }

    /// <summary>
    /// For the dock button: opens a closed dock and closes an open one.
    /// </summary>
    public void Toggle()
    {
        if (IsOpen)
            Hide();
        else
            Show();
    }

    /// <summary>
    /// Runs on every Gold change: MenuTab refreshes the badges of its tab buttons, and the dock
    /// button shows a badge while any tab has something to buy.
    /// </summary>
    public void CheckForUpgradeAlert()
    {
        bool upgradeAvailable = menuBtns.CheckForUpgrade();
        upgradeAlert.SetActive(upgradeAvailable);
    }

    /// <summary>
    /// Slides the lists so the one at index fills the dock, then tells the listeners of
    /// MenuTab.OnMenuStateChangedEvent that the menu has switched.
    /// </summary>
    public void SetList(int index)
    {
        listHolder.DOKill();
        listHolder.DOAnchorPosX(-panelWidth * index, listSlideDuration).OnComplete(RaiseMenuStateChanged);
    }

    private int MoveTo(float y, TweenCallback onArrived)
    {
        moveCount++;
        selfRect.DOKill();
        _isTweening = true;

        selfRect.DOAnchorPosY(y, moveDuration).OnComplete(() =>
        {
            _isTweening = false;
            if (onArrived != null)
                onArrived();
        });

        return moveCount;
    }

    private void RaiseStateChanged()
    {
        if (OnBottomPanelStateChangedEvent != null)
            OnBottomPanelStateChangedEvent();
    }

    private void RaiseMenuStateChanged()
    {
        if (MenuTab.OnMenuStateChangedEvent != null)
            MenuTab.OnMenuStateChangedEvent();
    }
}
