/*
 * Runs the start-up flow that ends in loading the "Base" scene. On first launch it shows the
 * language panel, and LanguageSelected continues from there; otherwise it shows the loading screen
 * and proceeds after half a second. StartTesting records that a language was chosen. When no
 * quality level is stored, it benchmarks the frame rate in two steps and stores Low, Medium or
 * High before the scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using TMPro;

public class SceneLoader : MonoBehaviour
{
    public GameObject LoadingScreen;
    public RectTransform LoadingScreenParent;
    public LanguagePanel LanguageSelectPanel;

    public TextMeshProUGUI LoadingScreenTexts;
    /// <summary>
    /// Counter shown in LoadingScreenTexts. It starts at 10 and each AddScreen raises it by one, so
    /// after FirstTest adds five screens it reads "15 screens".
    /// </summary>
    int NumberOfLoadingScreens = 10;

    // Start is called before the first frame update
    void Start()
    {
        Screen.fullScreen = true;
        if (ObscuredPrefs.GetBool("HasSelectedLanguage"))
        {
            LoadingScreenParent.gameObject.SetActive(true);
            DOVirtual.DelayedCall(0.5f, StartTesting);
        }
        else
        {
            LanguageSelectPanel.ShowPanel();
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:FirstLangugagePanelSeen");
        }
    }

    public void LanguageSelected()
    {
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:FirstLangugagePanelCompleted");
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:FirstLangugageSelected:" + LanguageSelectPanel.GetSelectedLanguage);
        LanguageSelectPanel.Hide();
        // The loading screen appears 0.5 s after the panel hides, and testing begins 0.5 s after
        // that.
        DOVirtual.DelayedCall(0.5f, delegate {
            LoadingScreenParent.gameObject.SetActive(true);
        });
        DOVirtual.DelayedCall(1.0f, StartTesting);
    }

    void StartTesting()
    {
        ObscuredPrefs.SetBool("HasSelectedLanguage", true);
        // Benchmarks run only while no quality value is stored, so later launches go straight to
        // the scene.
        if (ObscuredPrefs.GetInt("Quality", (int)QualityMode.NotBenchmarked) == (int)QualityMode.NotBenchmarked)
        {
            StartCoroutine(FirstTest());
        }
        else
        {
            NextScene();
        }
    }


    /// <summary>
    /// Adds another loading-screen prefab instance under the parent; FirstTest uses this to raise
    /// the rendering load before the second frame-rate sample.
    /// </summary>
    public void AddScreen()
    {
        RectTransform loadingScreen = Instantiate(LoadingScreen).GetComponent<RectTransform>();
        loadingScreen.anchoredPosition = Vector2.zero;
        loadingScreen.SetParent(LoadingScreenParent);
        loadingScreen.localScale = Vector3.one;
        NumberOfLoadingScreens++;
        LoadingScreenTexts.text = NumberOfLoadingScreens.ToString() + " screens";
    }

    public void NextScene()
    {
        SceneManager.LoadScene("Base");
    }

    System.Collections.IEnumerator FirstTest()
    {
        yield return new WaitForSeconds(0.5f);
        // Frame rate is estimated from a single frame's delta: 0.016 s gives 62.5 fps and passes
        // the 59 threshold, while 0.02 s gives 50 fps and stores Low.
        float fPS = 1.0f / Time.deltaTime;
        if (fPS >= 59)
        {
            for (int i = 0; i < 5; i++)
            {
                AddScreen();
            }
            StartCoroutine(SecondTest());
        }
        else
        {
            ObscuredPrefs.SetInt("Quality", (int)QualityMode.Low);
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QualityEvent:Low");
            NextScene();
        }
    }
    System.Collections.IEnumerator SecondTest()
    { 
        yield return new WaitForSeconds(0.5f);
        float fPS = 1.0f / Time.deltaTime;
        // The same 59 fps threshold, now under the extra screens, decides between High and Medium.
        if (fPS >= 59)
        {
            ObscuredPrefs.SetInt("Quality", (int)QualityMode.High);
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QualityEvent:High");
        }
        else
        {
            ObscuredPrefs.SetInt("Quality", (int)QualityMode.Medium);
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QualityEvent:Medium");
        }
        NextScene();
    }
}
