using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The first scene, "Loader", laid out in code as the Unity editor would have it: the language panel a new
/// player picks from, and the loading screens the frame-rate test stacks up before "Base" loads.
/// </summary>
public static class LoaderScene
{
    public static Camera Camera;
    public static Canvas Canvas;
    public static SceneLoader SceneLoader;
    public static LanguagePanel LanguagePanel;

    public static void Build()
    {
        Camera = SceneKit.Obj<Camera>("Main Camera", null);
        Camera.tag = "MainCamera";
        Camera.transform.position = new Vector3(0f, 0f, -10f);
        Canvas = SceneKit.Ui<Canvas>("Canvas", null);
        Transform prefabs = SceneKit.Obj("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);

        SceneLoader = SceneKit.Obj<SceneLoader>("SceneLoader", null);

        RectTransform loadingParent = SceneKit.Ui("LoadingScreens", Canvas.transform);
        SceneLoader.LoadingScreenParent = loadingParent;
        SceneLoader.LoadingScreenTexts = SceneKit.Text("LoadingText", loadingParent, "Loading...");
        loadingParent.gameObject.SetActive(false);

        RectTransform loadingScreen = SceneKit.Ui("LoadingScreen", prefabs);
        SceneKit.Image("Background", loadingScreen);
        SceneLoader.LoadingScreen = loadingScreen.gameObject;

        LanguagePanel = BuildLanguagePanel(Canvas.transform, prefabs, SceneLoader.LanguageSelected);
        SceneLoader.LanguageSelectPanel = LanguagePanel;
    }

    /// <summary>
    /// The language panel, hidden: one button per language made from the LanguageBtn template on the first
    /// show, and a confirm button that switches to the picked language, then calls onConfirmed. Its
    /// "Close" animation ends with the panel hidden.
    /// </summary>
    public static LanguagePanel BuildLanguagePanel(Transform parent, Transform prefabs, UnityAction onConfirmed)
    {
        RectTransform root = SceneKit.Ui("LanguagePanel", parent);
        LanguagePanel panel = root.gameObject.AddComponent<LanguagePanel>();
        Animator animator = root.gameObject.AddComponent<Animator>();
        animator.OnTrigger = trigger =>
        {
            if (trigger == "Close")
            {
                root.gameObject.SetActive(false);
            }
        };
        PopupsKit.Label("Title", root, "MENU_LANGUAGE");
        RectTransform buttons = SceneKit.Ui("Languages", root);
        Button confirm = SceneKit.Button("ConfirmBtn", root, panel.SwitchLanguage);
        if (onConfirmed != null)
        {
            confirm.onClick.AddPersistentListener(onConfirmed);
        }
        PopupsKit.Label("Label", confirm.transform, "BTN_OK");

        RectTransform template = SceneKit.Ui("LanguageBtn", prefabs);
        LanguageBtn languageBtn = template.gameObject.AddComponent<LanguageBtn>();
        languageBtn.btn = SceneKit.Image("Frame", template);
        languageBtn.languageNameTxt = SceneKit.Text("Name", template);
        Button button = template.gameObject.AddComponent<Button>();
        button.onClick.AddPersistentListener(languageBtn.SetLanguage);

        SceneKit.Set(panel, "btnParent", buttons);
        SceneKit.Set(panel, "languageBtnPrefab", template.gameObject);
        SceneKit.Set(panel, "unSelectedImg", SceneKit.Sprite("LanguageBtnOff"));
        SceneKit.Set(panel, "selectedImg", SceneKit.Sprite("LanguageBtnOn"));
        root.gameObject.SetActive(false);
        return panel;
    }
}
