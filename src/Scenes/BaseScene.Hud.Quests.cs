/*
 * Builds the quest interface in code: the Jeeves portrait with its expanding quest box, the
 * quest-strip and quest-tab templates, the window listing quests to accept, the QuestManager that
 * ties them together, and the achievements list. Each builder creates GameObjects, attaches the
 * controller and passes it child objects through SceneKit.Set under plain string names. The
 * compiler does not check those strings, so renaming a controller member means changing the string
 * too. Templates come from Prefab, so BuildHud must set the prefab holder first.
 */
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
    /// <summary>
    /// Kept after BuildJeeves so BuildQuestManager can pass this same panel to QuestManager.
    /// </summary>
    static RectTransform jeevesPanel;

    static void BuildJeeves(Transform canvas)
    {
        jeevesPanel = SceneKit.Ui("Jeeves", canvas);
        // Anchored to the canvas's bottom-left corner and raised 330 units from it.
        jeevesPanel.anchorMin = jeevesPanel.anchorMax = new Vector2(0f, 0f);
        jeevesPanel.anchoredPosition = new Vector2(0f, 330f);
        JeevesController = jeevesPanel.gameObject.AddComponent<JeevesController>();
        JeevesController jeeves = JeevesController;

        RectTransform holder = SceneKit.Ui("Holder", jeevesPanel);
        holder.anchoredPosition = new Vector2(-25f, 0f);
        Button portrait = SceneKit.Button("Portrait", holder, jeeves.ToggleJeeves);
        Animator anim = portrait.gameObject.AddComponent<Animator>();
        // The callback compares the trigger with the enum member's name, "Appear". On that trigger
        // OnAppear runs 0.5 s later through DOTween's DelayedCall; any other trigger is ignored.
        anim.OnTrigger = trigger =>
        {
            if (trigger == JeevesState.Appear.ToString())
            {
                DOVirtual.DelayedCall(0.5f, jeeves.OnAppear);
            }
        };
        SceneKit.Set(jeeves, "anim", anim);
        SceneKit.Set(jeeves, "jeevesHolder", holder);
        GameObject exclaim = SceneKit.Image("Exclaim", portrait.transform).gameObject;
        exclaim.SetActive(false);
        SceneKit.Set(jeeves, "exclaim", exclaim);

        RectTransform progressHolder = SceneKit.Ui("ProgressBarHolder", holder);
        SceneKit.Set(jeeves, "progressBarHolder", progressHolder);
        SceneKit.Set(jeeves, "progressBar", Bar("ProgressBar", progressHolder));
        // Two Y values are handed to the controller, 0 as the default and -60 as the target, 60
        // units apart.
        SceneKit.Set(jeeves, "defaultProgressPosY", 0f);
        SceneKit.Set(jeeves, "targetProgressPosY", -60f);

        Image box = SceneKit.Image("QuestBox", holder);
        RectTransform questBox = box.rectTransform;
        // The box is rotated -90 degrees about Z. Both of its sizes are 480 wide, and the height
        // goes from 50 (default) to 240 (target), so the two sizes differ only in height.
        questBox.anchoredPosition = new Vector2(300f, 0f);
        questBox.sizeDelta = new Vector2(480f, 50f);
        questBox.localRotation = Quaternion.Euler(0f, 0f, -90f);
        SceneKit.Set(jeeves, "questBox", questBox);
        SceneKit.Set(jeeves, "questBoxCanvas", box.gameObject.AddComponent<CanvasGroup>());
        SceneKit.Set(jeeves, "questBoxTargetSize", new Vector2(480f, 240f));
        SceneKit.Set(jeeves, "questBoxDefaultSize", new Vector2(480f, 50f));
        SceneKit.Set(jeeves, "questHolderBG", SceneKit.Image("Glow", questBox));
        SceneKit.Set(jeeves, "questStripParent", SceneKit.Ui<VerticalLayoutGroup>("Strips", questBox));
        RectTransform tabs = SceneKit.Ui("Tabs", questBox);
        SceneKit.Set(jeeves, "tabCanvas", tabs.gameObject.AddComponent<CanvasGroup>());
        SceneKit.Set(jeeves, "questTabParent", tabs.gameObject.AddComponent<HorizontalLayoutGroup>());
        // The no-quest message, the reward text and the whole box below all start hidden; nothing
        // in this method turns them on.
        TextMeshProUGUI noQuest = Label("NoQuest", questBox, "QUESTS_NEW_NOQUEST");
        noQuest.gameObject.SetActive(false);
        SceneKit.Set(jeeves, "noQuestTxt", noQuest);
        RectTransform rewardHolder = SceneKit.Ui("RewardHolder", questBox);
        rewardHolder.anchoredPosition = new Vector2(0f, 20f);
        SceneKit.Set(jeeves, "rewardHolder", rewardHolder);
        TextMeshProUGUI rewardTxt = SceneKit.Text("Reward", rewardHolder);
        rewardTxt.gameObject.SetActive(false);
        SceneKit.Set(jeeves, "rewardTxt", rewardTxt);
        box.gameObject.SetActive(false);

        ParticleSystem flash = SceneKit.Ui<ParticleSystem>("Flash", holder);
        flash.gameObject.SetActive(false);
        SceneKit.Set(jeeves, "flash", flash);
        // Each call builds a fresh template under the inactive prefab holder, and only its
        // GameObject is passed on.
        SceneKit.Set(jeeves, "questStripPrefab", QuestStripPrefab().gameObject);
        SceneKit.Set(jeeves, "questTabPrefab", QuestTabPrefab().gameObject);
        // The holder starts inactive, and with it the portrait and the quest box. jeevesPanel
        // itself stays active, so the JeevesController on it remains enabled.
        holder.gameObject.SetActive(false);
    }

    /// <summary>A fixed label in the current language.</summary>
    static TextMeshProUGUI Label(string name, Transform parent, string key)
    {
        return PopupsKit.Label(name, parent, key);
    }

    /// <summary>
    /// Builds one strip template with two child states: a quest view with objective, progress bar
    /// and action button, and a message view whose text goes through TypewriterText. Both states
    /// start inactive, so a copy shows neither until one is switched on.
    /// </summary>
    static QuestStrip QuestStripPrefab()
    {
        QuestStrip strip = Prefab<QuestStrip>("QuestStrip");
        Transform t = strip.transform;

        RectTransform quest = SceneKit.Ui("Quest", t);
        SceneKit.Set(strip, "questState", quest.gameObject);
        SceneKit.Set(strip, "objectiveTxt", SceneKit.Text("Objective", quest));
        RectTransform progressHolder = SceneKit.Ui("Progress", quest);
        SceneKit.Set(strip, "progressBarHolder", progressHolder);
        SceneKit.Set(strip, "progressBar", Bar("Bar", progressHolder));
        SceneKit.Set(strip, "progressTxt", SceneKit.Text("Amount", progressHolder));
        SceneKit.Set(strip, "subText", SceneKit.Text("SubText", quest));
        Button action = SceneKit.Button("ActionButton", quest, strip.OnButtonPressed);
        SceneKit.Set(strip, "actionButton", action);
        SceneKit.Set(strip, "btnImg", action.GetComponent<Image>());
        SceneKit.Set(strip, "btnTxt", SceneKit.Text("Text", action.transform));
        GameObject pulse = SceneKit.Image("ClaimPulse", action.transform).gameObject;
        pulse.SetActive(false);
        SceneKit.Set(strip, "claimPulse", pulse);

        RectTransform message = SceneKit.Ui("Message", t);
        TypewriterText typewriter = message.gameObject.AddComponent<TypewriterText>();
        SceneKit.Set(typewriter, "txtBox", SceneKit.Text("Text", message));
        SceneKit.Set(typewriter, "_letterDelay", 0.02f);
        SceneKit.Set(strip, "endTxt", typewriter);
        Button next = SceneKit.Button("NextButton", message, strip.NextDialogue);
        SceneKit.Set(strip, "messageBoxButton", SceneKit.Text("Text", next.transform));
        SceneKit.Set(strip, "messageState", message.gameObject);
        quest.gameObject.SetActive(false);
        message.gameObject.SetActive(false);
        return strip;
    }

    /// <summary>
    /// Builds the tab template and also stores it in the static QuestTab field. That field
    /// therefore points at the template under the inactive prefab holder, not at a tab shown on
    /// screen, and a second call would replace it.
    /// </summary>
    static QuestTab QuestTabPrefab()
    {
        QuestTab tab = Prefab<QuestTab>("QuestTab");
        Transform t = tab.transform;
        SceneKit.Set(tab, "selfRect", (RectTransform)t);
        Image bg = SceneKit.Image("Background", t);
        SceneKit.Set(tab, "bg", bg);
        Button button = SceneKit.Button("Button", t, tab.ShowQuest);
        SceneKit.Set(tab, "actionButton", button);
        SceneKit.Set(tab, "iconHolder", SceneKit.Image("Icon", button.transform));
        RectTransform progress = SceneKit.Ui("Progress", t);
        SceneKit.Set(tab, "progressBarHolder", progress.gameObject);
        tab.progressBar = Bar("Bar", progress);
        GameObject pointer = SceneKit.Image("Pointer", t).gameObject;
        pointer.SetActive(false);
        SceneKit.Set(tab, "pointer", pointer);
        ParticleSystem pulse = SceneKit.Ui<ParticleSystem>("Pulse", t);
        pulse.gameObject.SetActive(false);
        SceneKit.Set(tab, "pulse", pulse);
        QuestTab = tab;
        return tab;
    }

    static void BuildQuestWindow(Transform canvas)
    {
        RectTransform window = SceneKit.Ui("QuestWindow", canvas);
        // When the window's animator raises "Close", the window deactivates itself, so the close
        // sequence ends with the object hidden. Other triggers do nothing here.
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
        SceneKit.Set(questWindow, "bg", bg.gameObject.AddComponent<CanvasGroup>());
        Label("Title", bg.transform, "QUESTS_NEW_TITLE");
        SceneKit.Set(questWindow, "timerTxt", SceneKit.Text("Timer", bg.transform));
        TextMeshProUGUI noSlot = Label("NoSlot", bg.transform, "QUESTS_NEW_NOSLOT");
        noSlot.gameObject.SetActive(false);
        SceneKit.Set(questWindow, "noSlotMsg", noSlot.gameObject);
        // The window receives the layout group's RectTransform, not the group itself, as the
        // holder for new quest strips.
        SceneKit.Set(questWindow, "newQuestHolder", SceneKit.Ui<VerticalLayoutGroup>("Quests", bg.transform).GetComponent<RectTransform>());
        TextMeshProUGUI noQuest = Label("NoQuest", bg.transform, "QUESTS_NEW_NOQUEST");
        SceneKit.Set(questWindow, "noQuestTxt", noQuest.gameObject);
        SceneKit.Set(questWindow, "_animationCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
        SceneKit.Button("CloseButton", bg.transform, questWindow.Hide);

        // The accept-quest strip template has an Active and an Accepted state, each with its own
        // CanvasGroup. Accepted starts hidden and holds only a fixed label.
        AvailableQuestStrip strip = Prefab<AvailableQuestStrip>("AvailableQuest");
        Transform t = strip.transform;
        RectTransform active = SceneKit.Ui("Active", t);
        SceneKit.Set(strip, "activeState", active.gameObject.AddComponent<CanvasGroup>());
        RectTransform accepted = SceneKit.Ui("Accepted", t);
        SceneKit.Set(strip, "acceptedState", accepted.gameObject.AddComponent<CanvasGroup>());
        Label("Text", accepted, "QUESTS_NEW_ACCEPTED");
        accepted.gameObject.SetActive(false);
        SceneKit.Set(strip, "icon", SceneKit.Image("Icon", active));
        SceneKit.Set(strip, "objectiveTxt", SceneKit.Text("Objective", active));
        SceneKit.Set(strip, "subTxt", SceneKit.Text("SubText", active));
        Button accept = SceneKit.Button("AcceptButton", active, strip.AcceptQuest);
        SceneKit.Set(strip, "acceptBtn", accept);
        SceneKit.Set(strip, "acceptBtnText", SceneKit.Text("Text", accept.transform));
        // Exactly three star images, Star0 to Star2, are made and passed as one array; a copy of
        // the strip has only these three.
        Image[] stars = new Image[3];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = SceneKit.Image("Star" + i, active);
        }
        SceneKit.Set(strip, "stars", stars);
        SceneKit.Set(questWindow, "newQuestStripPrefab", strip.gameObject);
        window.gameObject.SetActive(false);
    }

    /// <summary>
    /// Gives QuestManager its config, sprites, colours and the quest objects built earlier. It
    /// reads QuestFeedbackObj, JeevesController, jeevesPanel, QuestAssignmentWindow and
    /// InGameScreen, so BuildFeedback, BuildJeeves, BuildQuestWindow and BuildInGameScreen must
    /// already have run, or those fields are null.
    /// </summary>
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
        // Unselected tabs get a 60% grey against white for the selected one. Progress has two
        // blues and a green complete colour of (0.3, 1, 0.3).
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
        SceneKit.Set(quests, "arrowPointer", arrow);
        GameObject tapRing = SceneKit.Image("TapRing", canvas).gameObject;
        tapRing.SetActive(false);
        SceneKit.Set(quests, "tapRing", tapRing);
        // The button goes on the in-game screen rather than the canvas and calls ShowQuestWindow;
        // its notification dot starts hidden.
        Button newQuests = SceneKit.Button("NewQuestsButton", InGameScreen.transform, quests.ShowQuestWindow);
        GameObject notif = SceneKit.Image("Notification", newQuests.transform).gameObject;
        notif.SetActive(false);
        SceneKit.Set(quests, "newQuestsBtn", newQuests.gameObject);
        SceneKit.Set(quests, "newQuestsNotif", notif);

        RectTransform overlay = SceneKit.Image("TutorialOverlay", canvas).rectTransform;
        // Anchors from 0 to 1 with a zero size delta make the overlay exactly fill the canvas,
        // whatever its size.
        overlay.anchorMin = Vector2.zero;
        overlay.anchorMax = Vector2.one;
        overlay.sizeDelta = Vector2.zero;
        quests.bgOverlay = overlay.gameObject.AddComponent<Duplicator>();
        // Two pointers are made: i = 1 is passed as "pointer" and i = 2 as "pointer_2". Both
        // pointers and the overlay start hidden.
        for (int i = 1; i <= 2; i++)
        {
            RectTransform pointer = SceneKit.Image("Pointer" + i, overlay).rectTransform;
            pointer.gameObject.SetActive(false);
            SceneKit.Set(quests.bgOverlay, i == 1 ? "pointer" : "pointer_2", pointer);
        }
        overlay.gameObject.SetActive(false);
    }

    static void BuildAchievements(Transform root, Transform canvas)
    {
        // Builds the achievements panel and its manager. The panel's close button is added in
        // LinkHud, since that button calls MenuPanel.
        RectTransform panel = SceneKit.Ui("AchievementPanel", canvas);
        AchievementPanel = panel.gameObject.AddComponent<AchievementPanel>();
        Label("Title", panel, "ACHIEVEMENTS_TITLE");
        SceneKit.Set(AchievementPanel, "crystalTarget", SceneKit.Image("Crystals", panel).rectTransform);
        RectTransform list = SceneKit.Ui<VerticalLayoutGroup>("List", panel).GetComponent<RectTransform>();

        // The same AchievementStripObject layout fills two strips. One is the template under the
        // inactive prefab holder, handed to the manager as its strip prefab. The other is an
        // active strip created directly in the list for the repeatable achievement.
        AchievementStrip prefab = AchievementStripObject(Prefab<AchievementStrip>("AchievementStrip"));
        AchievementManager = SceneKit.Obj<AchievementManager>("AchievementManager", root);
        AchievementManager.Config = AchievementConfig;
        AchievementManager.emptyStar = SceneKit.Sprite("StarEmpty");
        AchievementManager.filledStar = SceneKit.Sprite("StarFilled");
        SceneKit.Set(AchievementManager, "achievementUIPanelParent", list);
        SceneKit.Set(AchievementManager, "achievementStripPrefab", prefab);
        SceneKit.Button("PlayGamesButton", panel, AchievementManager.ShowAchievementUI);
        AchievementManager.RepeatableAchievementStrip = AchievementStripObject(SceneKit.Ui<AchievementStrip>("RepeatableAchievement", list));
        panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the given strip with name, description, progress and reward texts, a bar, five star
    /// images (Star0 to Star4) and a claim button, then returns that same strip. The claim button
    /// gets no listener here, and the all-done mark starts hidden.
    /// </summary>
    static AchievementStrip AchievementStripObject(AchievementStrip strip)
    {
        Transform t = strip.transform;
        SceneKit.Set(strip, "nameTxt", SceneKit.Text("Name", t));
        SceneKit.Set(strip, "descriptionTxt", SceneKit.Text("Description", t));
        SceneKit.Set(strip, "progressTxt", SceneKit.Text("Progress", t));
        SceneKit.Set(strip, "rewardTxt", SceneKit.Text("Reward", t));
        SceneKit.Set(strip, "progressBar", Bar("ProgressBar", t));
        Image[] stars = new Image[5];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = SceneKit.Image("Star" + i, t);
        }
        SceneKit.Set(strip, "stars", stars);
        SceneKit.Set(strip, "claimButton", SceneKit.Button("ClaimButton", t));
        GameObject done = SceneKit.Image("AllDone", t).gameObject;
        done.SetActive(false);
        SceneKit.Set(strip, "allDoneMark", done);
        return strip;
    }
}
