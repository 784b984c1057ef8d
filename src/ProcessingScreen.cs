/*
 * Overlay with a spinning circle and pulsing text that pauses the game until Hide shows success or
 * failure. Show starts a 32-second AutoHide that reports failure if Hide is not called first. Hide
 * stops that coroutine, releases the pause, and fades the screen out after showing the result for
 * half a second. Texts are localized in Awake and refreshed on each language change.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



public class ProcessingScreen : MonoBehaviour
{
    [SerializeField] private CanvasGroup cnvGrp;
    [SerializeField] private Image staticCircle, rotatingCircle;
    [SerializeField] private TextMeshProUGUI msgTxt;
    [SerializeField] private Color processingColor,successColor, failedColor;

    /// <summary>
    /// Cached localized strings, so Show and Hide need no lookups.
    /// </summary>
    private string processingStr, successStr, failedStr;
   

    void Awake()
    {
        UpdateTexts();

        Language.LanguageChangeEvent += UpdateTexts;

    }

    void OnDestroy()
    {
        Language.LanguageChangeEvent -= UpdateTexts;
    }

    public void UpdateTexts()
    {
        processingStr = Language.Get("AD_PROCESSING");
        successStr = Language.Get("AD_SUCCESS");
        failedStr = Language.Get("AD_FAILED");
    }

    public void Show()
    {
        cnvGrp.alpha = 0f;

        // Kills tweens from an earlier Show or Hide so a pending fade-out cannot deactivate the
        // screen after it is shown again.
        cnvGrp.DOKill();
        msgTxt.DOKill();
        rotatingCircle.rectTransform.DOKill();


        gameObject.SetActive(true);

        staticCircle.color = processingColor;
        rotatingCircle.color = processingColor;
        msgTxt.text = processingStr;
        msgTxt.color = processingColor;


        cnvGrp.DOFade(1f, 0.4f);
        // With -1 loops the text alpha yoyos between full and zero every 0.5s until Hide or the
        // next Show kills it.
        msgTxt.DOFade(0f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        // LocalAxisAdd adds -360 degrees over each 1.5s loop, one clockwise turn, restarting
        // without end.
        rotatingCircle.rectTransform.DORotate(new Vector3(0f, 0f, -360), 1.5f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Restart);

        StartCoroutine(AutoHide());

        Singleton<GameManager>.Instance.RequestPause(this);
    }

    public void Hide(bool isSuccessful)
    {
        // Stops the AutoHide started in Show (the screen's only coroutine), so it cannot call
        // Hide(false) on a later show.
        StopAllCoroutines();

        Singleton<GameManager>.Instance.StopPausing(this);

        cnvGrp.DOKill();
        msgTxt.DOKill();
        rotatingCircle.rectTransform.DOKill();


        if (isSuccessful)
        {
            staticCircle.color = successColor;
            rotatingCircle.color = successColor;
            msgTxt.text = successStr;
            // The text starts transparent in the result colour and then fades in over 0.5s.
            msgTxt.color = new Color(successColor.r, successColor.g, successColor.b, 0f);
        }
        else
        {
            staticCircle.color = failedColor;
            rotatingCircle.color = failedColor;
            msgTxt.text = failedStr;
            msgTxt.color = new Color(failedColor.r, failedColor.g, failedColor.b, 0f);
        }

        msgTxt.DOFade(1f, 0.5f).SetEase(Ease.Flash);

        // The 0.5s delay lets the result show before the 0.5s fade, so the screen deactivates
        // about 1s after Hide.
        cnvGrp.DOFade(0f, 0.5f).SetDelay(0.5f).OnComplete(()=>
        {
            gameObject.SetActive(false);
        });
    }

    IEnumerator AutoHide()
    {
        // 32 seconds is the longest the overlay waits for a result before reporting failure.
        WaitForSeconds wait = new WaitForSeconds(32f);
        yield return wait;
        Hide(false);
    }
}
