/*
 * One entry in the language list: it holds a language code, shows that language's display name,
 * swaps its sprite for selection, and passes its code to any subscribed handler on SetLanguage.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LanguageBtn : MonoBehaviour
{
    public TextMeshProUGUI languageNameTxt;
    public Image btn;
    public string langCode;
    public LanguagePanel.OnLanguageChange OnLanguageChangeEvent;

    public void Init(string lang)
    {
        langCode = lang;
        languageNameTxt.text = Language.Get(lang);
    }

    public void SetButtonTexture(Sprite newTex)
    {
        btn.sprite = newTex;
    }

    public void SetLanguage()
    {
        if(OnLanguageChangeEvent != null)
        {
            OnLanguageChangeEvent(langCode);
        }
    }
}
