/*
 * Lets the player pick a language from a list of buttons, built once on first show, and applies
 * the choice on confirm. ShowPanel clears the pending choice and highlights the current language.
 * A button press records its code as pending and moves the highlight. SwitchLanguage applies the
 * pending code, if there is one, and closes the panel through its animator.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LanguagePanel : MonoBehaviour
{
    [SerializeField] private RectTransform btnParent;
    [SerializeField] private GameObject languageBtnPrefab;
    [SerializeField] private Sprite unSelectedImg, selectedImg;
    private List<LanguageBtn> buttons;
    public delegate void OnLanguageChange(string langCode);
    private string langCode;
    private bool initDone;

    public string GetSelectedLanguage
    {
        get { return langCode; }
    }

    /// <summary>
    /// Creates one button per language returned by Language.GetLanguages, parents it under
    /// btnParent and subscribes SetLanguage to it; initDone keeps this from running twice.
    /// </summary>
    void Init()
    {
        buttons = new List<LanguageBtn>();

        string[] langs = Language.GetLanguages();

        for (int i = 0; i < langs.Length; i++)
        {
            RectTransform rt;

            GameObject instance = Instantiate(languageBtnPrefab, Vector3.zero, Quaternion.identity);
            rt = instance.GetComponent<RectTransform>();
            LanguageBtn btn = rt.GetComponent<LanguageBtn>();

            rt.SetParent(btnParent);
            rt.localScale = Vector3.one;
            btn.Init(langs[i]);
            btn.OnLanguageChangeEvent += SetLanguage;

            buttons.Add(btn);
        }
        initDone = true;
    }

    public void Show()
    {
        Singleton<UIManager>.Instance.menuPanel.HideMenu();
        ShowPanel();
    }

    public void ShowPanel()
    {
        if (!initDone)
        {
            Init();
        }
        this.gameObject.SetActive(true);
        langCode = string.Empty;

        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].SetButtonTexture(Language.CurrentLanguage().ToString() == buttons[i].langCode ? selectedImg : unSelectedImg);
        }
    }

    public void Hide()
    {
        GetComponent<Animator>().SetTrigger("Close");
    }

    private void SetLanguage(string langCode)
    {
        this.langCode = langCode;

        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].SetButtonTexture(langCode == buttons[i].langCode ? selectedImg : unSelectedImg);
        }
    }

    public void SwitchLanguage()
    {
        // An empty code means no button was pressed since the panel opened, so confirming only
        // closes the panel without switching.
        if(langCode != string.Empty)
        {
            Language.SwitchLanguage(langCode);
        }
        Hide();
    }

    void UpdateButonStates()
    {

    }
}
