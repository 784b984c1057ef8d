/*
 * Shows a random localized tip and schedules the next one after TipShuffleTimer, so the tips keep
 * chaining until StopTips stops every coroutine on this object.
 */
using System.Collections;
using UnityEngine;

public class TipsHandler : Singleton<TipsHandler>
{
    public float TipShuffleTimer;
    public void ShowRandomTip()
    {
        // The integer Random.Range excludes its maximum, so the ids run from 1 to 19.
        var id = Random.Range(1, 20);
        UIManager.Instance.introManager.infoImg.gameObject.SetActive(true);
        UIManager.Instance.introManager.TipsText.text = Language.Get("TIP_" + id);
        StartCoroutine(ShowNextTip());
    }

    public void StopTips()
    {
        StopAllCoroutines();
    }

    IEnumerator ShowNextTip()
    {
        yield return new WaitForSeconds(TipShuffleTimer);
        ShowRandomTip();
    }
}
