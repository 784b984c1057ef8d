using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the Base scene's menu and popup windows are laid out with: labelled buttons, private serialized
/// fields set as the inspector sets them, and windows whose "Close" animation hides them.
/// </summary>
public static class PopupsKit
{
    /// <summary>Length of a window's closing animation; the window is hidden when it ends.</summary>
    public const float CloseTime = 0.25f;

    /// <summary>A text showing the string of the key, shown again in the new language when the language changes.</summary>
    public static TextMeshProUGUI Label(string name, Transform parent, string key)
    {
        TextMeshProUGUI label = SceneKit.Text(name, parent, Language.Get(key));
        LocalizedLabel localized = label.gameObject.AddComponent<LocalizedLabel>();
        localized.Key = key;
        localized.Listen();
        return label;
    }

    public static Button Button(string name, Transform parent, string key, UnityAction onClick = null)
    {
        Button button = SceneKit.Button(name, parent, onClick);
        Label("Label", button.transform, key);
        return button;
    }

    public static TextMeshProUGUI ButtonLabel(Button button)
    {
        return button.transform.Find("Label").GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// A hidden window with its Animator and the DisableObjectOnAnimation its closing animation calls:
    /// a popup is hidden once the animation has run (when it was not shown again meanwhile), any other
    /// window at once.
    /// </summary>
    public static T Window<T>(string name, Transform parent) where T : Component
    {
        GameObject obj = SceneKit.Ui(name, parent).gameObject;
        obj.SetActive(false);
        Animator animator = obj.AddComponent<Animator>();
        DisableObjectOnAnimation disabler = obj.AddComponent<DisableObjectOnAnimation>();
        T window = obj.GetComponent<T>() ?? obj.AddComponent<T>();
        Popup popup = window as Popup;
        animator.OnTrigger = trigger =>
        {
            if (trigger != "Close")
            {
                return;
            }
            if (popup == null)
            {
                disabler.DisableThisObject();
                return;
            }
            DOVirtual.DelayedCall(CloseTime, () =>
            {
                if (popup != null && !Singleton<GameManager>.Instance.GetPauseRequesters<Popup>().Contains(popup))
                {
                    disabler.DisablePopup();
                }
            });
        };
        return window;
    }

    /// <summary>Lets the back key close the window through its close button.</summary>
    public static void Modal(Component window, Button closeButton)
    {
        window.gameObject.AddComponent<ModalWindow>().CloseButton = closeButton;
    }
}

/// <summary>
/// The key of a PopupsKit.Label; the label listens from the start, even while hidden, and a copy made
/// from a template (a prefab row) listens from its own Awake.
/// </summary>
public class LocalizedLabel : MonoBehaviour
{
    public string Key;
    private bool listening;

    public void Listen()
    {
        if (!listening)
        {
            listening = true;
            Language.LanguageChangeEvent += Refresh;
        }
    }

    private void Awake()
    {
        Listen();
    }

    private void OnDestroy()
    {
        Language.LanguageChangeEvent -= Refresh;
    }

    private void Refresh()
    {
        GetComponent<TMP_Text>().text = Language.Get(Key);
    }
}
