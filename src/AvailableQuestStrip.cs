/*
 * Shows one offered quest as a strip with an icon, localized objective and subtext, and a star
 * rating, and animates its acceptance. SetParams resets the strip to its active state. AcceptQuest
 * runs ChangeState, which disables the quest window, cross-fades to the accepted state and, after
 * 0.4s, brings the jeeves panel to the front. When the 1s accepted-state fade completes,
 * SendToJeeves detaches the icon and flies it along a curve to jeeves. EndAnimation then restores
 * the window and panel order and accepts the quest by ID. jeevesPanelIndex carries the panel's
 * sibling index from ShowJeeves to EndAnimation.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AvailableQuestStrip : MonoBehaviour
{
    [SerializeField] private CanvasGroup activeState;
    [SerializeField] private CanvasGroup acceptedState;
    [SerializeField] private Image icon;
    [SerializeField] private TextMeshProUGUI objectiveTxt;
    [SerializeField] private TextMeshProUGUI subTxt;
    [SerializeField] private TextMeshProUGUI acceptBtnText;
    [SerializeField] private Button acceptBtn;
    [SerializeField] private Image[] stars;

    /// <summary>
    /// These hold localization keys, not display text; GetLanguageStrings resolves them again on
    /// each language change.
    /// </summary>
    string Objective;
    string SubText;
    int ID;

    /// <summary>
    /// ShowJeeves saves this index before moving the panel last, and EndAnimation puts the panel
    /// back at it.
    /// </summary>
    private int jeevesPanelIndex;

    public void SetParams(int id, Sprite img, string objective, string subText, int stars)
    {
        ID = id;
        acceptedState.alpha = 0f;
        activeState.alpha = 1f;
        activeState.gameObject.SetActive(true);
        acceptedState.gameObject.SetActive(false);

        // SendToJeeves reparents the icon to the UI manager and scales it to zero, so a reused
        // strip takes the icon back and resets its scale, position and rotation.
        icon.transform.SetParent(transform);
        icon.sprite = img;
        icon.rectTransform.localScale = Vector3.one;
        icon.rectTransform.anchoredPosition = new Vector2(50f, 0f);
        icon.rectTransform.localRotation = Quaternion.identity;


        Objective = objective;

        SubText = subText;
        SetStars(stars);

        
        // Unsubscribes first, so a reused strip keeps a single handler; OnDestroy removes it.
        Language.LanguageChangeEvent -= GetLanguageStrings;
        Language.LanguageChangeEvent += GetLanguageStrings;
        GetLanguageStrings();
    }

    void OnDestroy()
    {
        Language.LanguageChangeEvent -= GetLanguageStrings;
    }

    void GetLanguageStrings()
    {
        objectiveTxt.text = Language.Get(Objective);
        subTxt.text = Language.Get(SubText);

        if (acceptBtnText)
        {
            acceptBtnText.text = Language.Get("QUESTS_NEW_MISSION UI_ACCEPT");
        }
    }


    public void Activate()
    {
        // Accept is enabled only while the quest manager reports a free slot; with zero slots the
        // button stays off.
        acceptBtn.interactable = Singleton<QuestManager>.Instance.availableSlots > 0;
    }

    public void Deactivate()
    {
        acceptBtn.interactable = false;
    }

    public void AcceptQuest()
    {
        ChangeState();
    }

    void SetStars( int starsToShow)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            // Example: with 5 star images and starsToShow 3, indices 0 to 2 get the active sprite
            // and 3 to 4 the disabled one; any count at or above the array length fills them all.
            stars[i].sprite = i < starsToShow ? Singleton<QuestManager>.Instance.activeStar : Singleton<QuestManager>.Instance.disabledStar;
        }
    }

    void ChangeState()
    {
        
        // This stops the window's other strips from starting a second accept during the animation;
        // EndAnimation's ActivateAll undoes it.
        Singleton<QuestManager>.Instance.questWindow.DeactivateAll();
        acceptedState.gameObject.SetActive(true);

        // SendToJeeves waits for this full 1s fade, which ends after the 0.75s fade-out and
        // scale-up have finished.
        acceptedState.DOFade(1f, 1f).OnComplete(SendToJeeves);
        activeState.DOFade(0f, 0.75f);

        icon.rectTransform.DOScale(Vector3.one * 1.5f, 0.75f);        

        // At 0.4s, while the fades still run, the window fades out and the jeeves panel is raised.
        DOVirtual.DelayedCall(0.4f, ShowJeeves);

    }

    void ShowJeeves()
    {
        Singleton<QuestManager>.Instance.questWindow.FadeOut();
        // The index is read before SetAsLastSibling; read afterwards, EndAnimation would restore
        // the last position.
        jeevesPanelIndex = Singleton<QuestManager>.Instance.jeevesPanel.GetSiblingIndex();
        Singleton<QuestManager>.Instance.jeevesPanel.SetAsLastSibling();
    }

    void SendToJeeves()
    {
        activeState.gameObject.SetActive(false);
        // Reparenting to the UI manager keeps the icon visible while the strip's window is faded
        // out; SetParent keeps its world position by default.
        icon.transform.SetParent(Singleton<UIManager>.Instance.transform);

        Vector3 iPos = icon.transform.position;
        Vector3 mid1 = iPos + new Vector3(-1.5f, 1.5f, 0);

        var mid2 = (iPos + mid1) / 2f;

        // Example: icon at (0,0) and jeeves at (3,0) give mid1 (-1.5,1.5), mid2 (-0.75,0.75)
        // shifted right to (-0.05,0.75), and mid4 (0.75,0.75) shifted left to (0.45,0.75), ending
        // at (3,0).
        Vector3 mid4 = (mid1 + Singleton<QuestManager>.Instance.jeeves.transform.position) / 2f;


        Sequence mySequence = DOTween.Sequence();
        // Add a movement tween at the beginning
        mySequence.Append(icon.rectTransform
            .DOPath(
            new[] { mid2 + Vector3.right * 0.7f, mid1, mid4 + Vector3.left * 0.3f, Singleton<QuestManager>.Instance.jeeves.transform.position },
            0.4f, PathType.CatmullRom, PathMode.Full3D)
            .SetEase(Singleton<QuestManager>.Instance.questWindow.animationCurve));

        // Inserted times are relative to the sequence start. The 0.4s path ends before the
        // scale-to-zero (0.35 to 0.6s) and the flash at 0.5s; the sequence ends at 0.6s.
        mySequence.Insert(0.1f, icon.rectTransform.DOScale(Vector3.one * 0.8f, 0.15f));
        mySequence.Insert(0.35f, icon.rectTransform.DOScale(Vector3.zero, 0.25f));
        mySequence.InsertCallback(0.5f, Singleton<QuestManager>.Instance.jeeves.FlashJeeves);
        mySequence.OnComplete(EndAnimation);
    }

    /// <summary>
    /// Runs when the sequence completes, at 0.6s after the flash: undoes the fade and panel order,
    /// then accepts the quest by ID.
    /// </summary>
    void EndAnimation()
    {
        Singleton<QuestManager>.Instance.questWindow.RemoveFade();
        Singleton<QuestManager>.Instance.jeeves.HideFlash();
        Singleton<QuestManager>.Instance.jeevesPanel.SetSiblingIndex(jeevesPanelIndex);
        Singleton<QuestManager>.Instance.questWindow.ActivateAll();

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
        // The quest is accepted only after the window, flash and panel order are restored.
        Singleton<QuestManager>.Instance.AcceptCommonQuest(ID);
    }
}
