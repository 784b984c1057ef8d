using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Jeeves with his quest box, the quest strip and tab prefabs, the common-quest window, the quest manager
/// (the quests themselves are added by QuestManager.Init) and the achievements window.
/// </summary>
public static partial class BaseScene
{
    static RectTransform jeevesPanel;

    static void BuildJeeves(Transform canvas)
    {
        jeevesPanel = SceneKit.Ui("Jeeves", canvas);
        jeevesPanel.anchorMin = jeevesPanel.anchorMax = new Vector2(0f, 0f);
        jeevesPanel.anchoredPosition = new Vector2(0f, 330f);
        JeevesController = jeevesPanel.gameObject.AddComponent<JeevesController>();
        JeevesController jeeves = JeevesController;

        RectTransform holder = SceneKit.Ui("Holder", jeevesPanel);
        holder.anchoredPosition = new Vector2(-25f, 0f);
        Button portrait = SceneKit.Button("Portrait", holder, jeeves.ToggleJeeves);
        Animator anim = portrait.gameObject.AddComponent<Animator>();
        anim.OnTrigger = trigger =>
        {
            if (trigger == JeevesState.Appear.ToString())
            {
                DOVirtual.DelayedCall(0.5f, jeeves.OnAppear);
            }
        };
        Wire(jeeves, "anim", anim);
        Wire(jeeves, "jeevesHolder", holder);
        GameObject exclaim = SceneKit.Image("Exclaim", portrait.transform).gameObject;
        exclaim.SetActive(false);
        Wire(jeeves, "exclaim", exclaim);

        RectTransform progressHolder = SceneKit.Ui("ProgressBarHolder", holder);
        Wire(jeeves, "progressBarHolder", progressHolder);
        Wire(jeeves, "progressBar", Bar("ProgressBar", progressHolder));
        Wire(jeeves, "defaultProgressPosY", 0f);
        Wire(jeeves, "targetProgressPosY", -60f);

        Image box = SceneKit.Image("QuestBox", holder);
        RectTransform questBox = box.rectTransform;
        questBox.anchoredPosition = new Vector2(300f, 0f);
        questBox.sizeDelta = new Vector2(480f, 50f);
        questBox.localRotation = Quaternion.Euler(0f, 0f, -90f);
        Wire(jeeves, "questBox", questBox);
        Wire(jeeves, "questBoxCanvas", box.gameObject.AddComponent<CanvasGroup>());
        Wire(jeeves, "questBoxTargetSize", new Vector2(480f, 240f));
        Wire(jeeves, "questBoxDefaultSize", new Vector2(480f, 50f));
        Wire(jeeves, "questHolderBG", SceneKit.Image("Glow", questBox));
        Wire(jeeves, "questStripParent", SceneKit.Ui<VerticalLayoutGroup>("Strips", questBox));
        RectTransform tabs = SceneKit.Ui("Tabs", questBox);
        Wire(jeeves, "tabCanvas", tabs.gameObject.AddComponent<CanvasGroup>());
        Wire(jeeves, "questTabParent", tabs.gameObject.AddComponent<HorizontalLayoutGroup>());
        TextMeshProUGUI noQuest = Label("NoQuest", questBox, "QUESTS_NEW_NOQUEST");
        noQuest.gameObject.SetActive(false);
        Wire(jeeves, "noQuestTxt", noQuest);
        RectTransform rewardHolder = SceneKit.Ui("RewardHolder", questBox);
        rewardHolder.anchoredPosition = new Vector2(0f, 20f);
        Wire(jeeves, "rewardHolder", rewardHolder);
        TextMeshProUGUI rewardTxt = SceneKit.Text("Reward", rewardHolder);
        rewardTxt.gameObject.SetActive(false);
        Wire(jeeves, "rewardTxt", rewardTxt);
        box.gameObject.SetActive(false);

        ParticleSystem flash = SceneKit.Ui<ParticleSystem>("Flash", holder);
        flash.gameObject.SetActive(false);
        Wire(jeeves, "flash", flash);
        Wire(jeeves, "questStripPrefab", QuestStripPrefab().gameObject);
        Wire(jeeves, "questTabPrefab", QuestTabPrefab().gameObject);
        holder.gameObject.SetActive(false);
    }

    /// <summary>A fixed label in the current language.</summary>
    static TextMeshProUGUI Label(string name, Transform parent, string key)
    {
        return SceneKit.Text(name, parent, Language.Get(key));
    }

    static QuestStrip QuestStripPrefab()
    {
        QuestStrip strip = Prefab<QuestStrip>("QuestStrip");
        Transform t = strip.transform;

        RectTransform quest = SceneKit.Ui("Quest", t);
        Wire(strip, "questState", quest.gameObject);
        Wire(strip, "objectiveTxt", SceneKit.Text("Objective", quest));
        RectTransform progressHolder = SceneKit.Ui("Progress", quest);
        Wire(strip, "progressBarHolder", progressHolder);
        Wire(strip, "progressBar", Bar("Bar", progressHolder));
        Wire(strip, "progressTxt", SceneKit.Text("Amount", progressHolder));
        Wire(strip, "subText", SceneKit.Text("SubText", quest));
        Button action = SceneKit.Button("ActionButton", quest, strip.OnButtonPressed);
        Wire(strip, "actionButton", action);
        Wire(strip, "btnImg", action.GetComponent<Image>());
        Wire(strip, "btnTxt", SceneKit.Text("Text", action.transform));
        GameObject pulse = SceneKit.Image("ClaimPulse", action.transform).gameObject;
        pulse.SetActive(false);
        Wire(strip, "claimPulse", pulse);

        RectTransform message = SceneKit.Ui("Message", t);
        TypewriterText typewriter = message.gameObject.AddComponent<TypewriterText>();
        Wire(typewriter, "txtBox", SceneKit.Text("Text", message));
        Wire(typewriter, "_letterDelay", 0.02f);
        Wire(strip, "endTxt", typewriter);
        Button next = SceneKit.Button("NextButton", message, strip.NextDialogue);
        Wire(strip, "messageBoxButton", SceneKit.Text("Text", next.transform));
        Wire(strip, "messageState", message.gameObject);
        quest.gameObject.SetActive(false);
        message.gameObject.SetActive(false);
        return strip;
    }

    static QuestTab QuestTabPrefab()
    {
        QuestTab tab = Prefab<QuestTab>("QuestTab");
        Transform t = tab.transform;
        Wire(tab, "selfRect", (RectTransform)t);
        Image bg = SceneKit.Image("Background", t);
        Wire(tab, "bg", bg);
        Button button = SceneKit.Button("Button", t, tab.ShowQuest);
        Wire(tab, "actionButton", button);
        Wire(tab, "iconHolder", SceneKit.Image("Icon", button.transform));
        RectTransform progress = SceneKit.Ui("Progress", t);
        Wire(tab, "progressBarHolder", progress.gameObject);
        tab.progressBar = Bar("Bar", progress);
        GameObject pointer = SceneKit.Image("Pointer", t).gameObject;
        pointer.SetActive(false);
        Wire(tab, "pointer", pointer);
        ParticleSystem pulse = SceneKit.Ui<ParticleSystem>("Pulse", t);
        pulse.gameObject.SetActive(false);
        Wire(tab, "pulse", pulse);
        QuestTab = tab;
        return tab;
    }

    static void BuildQuestWindow(Transform canvas)
    {
        RectTransform window = SceneKit.Ui("QuestWindow", canvas);
        window.gameObject.AddComponent<Animator>().OnTrigger = trigger =>
        {
            if (trigger == "Close")
            {
                window.gameObject.SetActive(false);
            }
        };
        QuestAssignmentWindow = window.gameObject.AddComponent<QuestAssignmentWindow>();
        QuestAssignmentWindow questWindow = QuestAssignmentWindow;
        Image bg = SceneKit.Image("Background", window);
        Wire(questWindow, "bg", bg.gameObject.AddComponent<CanvasGroup>());
        Label("Title", bg.transform, "QUESTS_NEW_TITLE");
        Wire(questWindow, "timerTxt", SceneKit.Text("Timer", bg.transform));
        TextMeshProUGUI noSlot = Label("NoSlot", bg.transform, "QUESTS_NEW_NOSLOT");
        noSlot.gameObject.SetActive(false);
        Wire(questWindow, "noSlotMsg", noSlot.gameObject);
        Wire(questWindow, "newQuestHolder", SceneKit.Ui<VerticalLayoutGroup>("Quests", bg.transform).GetComponent<RectTransform>());
        TextMeshProUGUI noQuest = Label("NoQuest", bg.transform, "QUESTS_NEW_NOQUEST");
        Wire(questWindow, "noQuestTxt", noQuest.gameObject);
        Wire(questWindow, "_animationCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
        SceneKit.Button("CloseButton", bg.transform, questWindow.Hide);

        AvailableQuestStrip strip = Prefab<AvailableQuestStrip>("AvailableQuest");
        Transform t = strip.transform;
        RectTransform active = SceneKit.Ui("Active", t);
        Wire(strip, "activeState", active.gameObject.AddComponent<CanvasGroup>());
        RectTransform accepted = SceneKit.Ui("Accepted", t);
        Wire(strip, "acceptedState", accepted.gameObject.AddComponent<CanvasGroup>());
        Label("Text", accepted, "QUESTS_NEW_ACCEPTED");
        accepted.gameObject.SetActive(false);
        Wire(strip, "icon", SceneKit.Image("Icon", active));
        Wire(strip, "objectiveTxt", SceneKit.Text("Objective", active));
        Wire(strip, "subTxt", SceneKit.Text("SubText", active));
        Button accept = SceneKit.Button("AcceptButton", active, strip.AcceptQuest);
        Wire(strip, "acceptBtn", accept);
        Wire(strip, "acceptBtnText", SceneKit.Text("Text", accept.transform));
        Image[] stars = new Image[3];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = SceneKit.Image("Star" + i, active);
        }
        Wire(strip, "stars", stars);
        Wire(questWindow, "newQuestStripPrefab", strip.gameObject);
        window.gameObject.SetActive(false);
    }

    static void BuildQuestManager(Transform root, Transform canvas)
    {
        QuestManager = SceneKit.Obj<QuestManager>("QuestManager", root);
        QuestManager quests = QuestManager;
        quests.config = QuestConfig;
        quests.selectedTab = SceneKit.Sprite("TabSelected");
        quests.unSelectedTab = SceneKit.Sprite("TabUnselected");
        quests.claimSprite = SceneKit.Sprite("ClaimButton");
        quests.goToSprite = SceneKit.Sprite("GoToButton");
        quests.activeStar = SceneKit.Sprite("StarActive");
        quests.disabledStar = SceneKit.Sprite("StarDisabled");
        quests.selectedColor = Color.white;
        quests.unSelectedColor = new Color(0.6f, 0.6f, 0.6f, 1f);
        quests.defaultProgressColor = new Color(0.2f, 0.6f, 1f, 1f);
        quests.defaultProgressColor2 = new Color(0.2f, 0.8f, 1f, 1f);
        quests.completeProgressColor = new Color(0.3f, 1f, 0.3f, 1f);
        quests.feedbackObj = QuestFeedbackObj;
        quests.jeeves = JeevesController;
        quests.jeevesPanel = jeevesPanel;
        quests.questWindow = QuestAssignmentWindow;

        RectTransform arrow = SceneKit.Image("QuestArrow", canvas).rectTransform;
        arrow.gameObject.SetActive(false);
        Wire(quests, "arrowPointer", arrow);
        GameObject tapRing = SceneKit.Image("TapRing", canvas).gameObject;
        tapRing.SetActive(false);
        Wire(quests, "tapRing", tapRing);
        Button newQuests = SceneKit.Button("NewQuestsButton", InGameScreen.transform, quests.ShowQuestWindow);
        GameObject notif = SceneKit.Image("Notification", newQuests.transform).gameObject;
        notif.SetActive(false);
        Wire(quests, "newQuestsBtn", newQuests.gameObject);
        Wire(quests, "newQuestsNotif", notif);

        RectTransform overlay = SceneKit.Image("TutorialOverlay", canvas).rectTransform;
        overlay.anchorMin = Vector2.zero;
        overlay.anchorMax = Vector2.one;
        overlay.sizeDelta = Vector2.zero;
        quests.bgOverlay = overlay.gameObject.AddComponent<Duplicator>();
        for (int i = 1; i <= 2; i++)
        {
            RectTransform pointer = SceneKit.Image("Pointer" + i, overlay).rectTransform;
            pointer.gameObject.SetActive(false);
            Wire(quests.bgOverlay, i == 1 ? "pointer" : "pointer_2", pointer);
        }
        overlay.gameObject.SetActive(false);
    }

    static void BuildAchievements(Transform root, Transform canvas)
    {
        RectTransform panel = SceneKit.Ui("AchievementPanel", canvas);
        AchievementPanel = panel.gameObject.AddComponent<AchievementPanel>();
        Label("Title", panel, "ACHIEVEMENTS_TITLE");
        Wire(AchievementPanel, "crystalTarget", SceneKit.Image("Crystals", panel).rectTransform);
        RectTransform list = SceneKit.Ui<VerticalLayoutGroup>("List", panel).GetComponent<RectTransform>();

        AchievementStrip prefab = AchievementStripObject(Prefab<AchievementStrip>("AchievementStrip"));
        AchievementManager = SceneKit.Obj<AchievementManager>("AchievementManager", root);
        AchievementManager.Config = AchievementConfig;
        AchievementManager.emptyStar = SceneKit.Sprite("StarEmpty");
        AchievementManager.filledStar = SceneKit.Sprite("StarFilled");
        Wire(AchievementManager, "achievementUIPanelParent", list);
        Wire(AchievementManager, "achievementStripPrefab", prefab);
        SceneKit.Button("PlayGamesButton", panel, AchievementManager.ShowAchievementUI);
        AchievementManager.RepeatableAchievementStrip = AchievementStripObject(SceneKit.Ui<AchievementStrip>("RepeatableAchievement", list));
        panel.gameObject.SetActive(false);
    }

    static AchievementStrip AchievementStripObject(AchievementStrip strip)
    {
        Transform t = strip.transform;
        Wire(strip, "nameTxt", SceneKit.Text("Name", t));
        Wire(strip, "descriptionTxt", SceneKit.Text("Description", t));
        Wire(strip, "progressTxt", SceneKit.Text("Progress", t));
        Wire(strip, "rewardTxt", SceneKit.Text("Reward", t));
        Wire(strip, "progressBar", Bar("ProgressBar", t));
        Image[] stars = new Image[5];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = SceneKit.Image("Star" + i, t);
        }
        Wire(strip, "stars", stars);
        Wire(strip, "claimButton", SceneKit.Button("ClaimButton", t));
        GameObject done = SceneKit.Image("AllDone", t).gameObject;
        done.SetActive(false);
        Wire(strip, "allDoneMark", done);
        return strip;
    }
}
