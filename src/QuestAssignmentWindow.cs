/*
 * Keeps a window of available quests as pooled strips keyed by quest ID. It shows a placeholder
 * text when the dictionary is empty and a no-slot message when strips exist but QuestManager
 * reports zero available slots. Strips are spawned from and returned to the shared UIPool, and
 * each removal path despawns the strip before dropping its key. A countdown to QuestManager's
 * refresh time redraws once a second through a self-rescheduling DOTween delayed call, restarted
 * each time the window is enabled.
 */
using DG.Tweening;
using PathologicalGames;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestAssignmentWindow : MonoBehaviour
{
    [SerializeField] private CanvasGroup bg;
    [SerializeField] private TextMeshProUGUI timerTxt;

    [Space]
    [SerializeField] private GameObject noSlotMsg;

    [Space]
    [SerializeField] private RectTransform newQuestHolder;
    [SerializeField] private GameObject newQuestStripPrefab;
    [SerializeField] private GameObject noQuestTxt;

    [SerializeField] private AnimationCurve _animationCurve;
    public AnimationCurve animationCurve
    {
        get
        {
            return _animationCurve;
        }
    }

    private TimeSpan timeTillReset;

    /// <summary>
    /// One strip per quest ID; AddQuest and RemoveQuestFromAssigned log an error instead of adding
    /// a duplicate or removing an unknown ID.
    /// </summary>
    private Dictionary<int, AvailableQuestStrip> assignedQuests = new Dictionary<int, AvailableQuestStrip>();

    /// <summary>
    /// Holds the pending one-second call so UpdateTimer can kill it before scheduling the next,
    /// keeping a single timer chain.
    /// </summary>
    private DG.Tweening.Tween TimerTween;

    private void OnEnable()
    {
        UpdateTimer();

        // The message needs at least one strip and zero slots; with no strips it stays off even
        // when the slots are full.
        noSlotMsg.gameObject.SetActive(assignedQuests.Count > 0 && Singleton<QuestManager>.Instance.availableSlots == 0);
    }

    public void AddQuest(QuestBase quest)
    {
        if (assignedQuests.ContainsKey(quest.ID))
        {
            Debug.LogError("Quest already present in list of assigned quests");
            return;
        }

        Transform stripTransform = PoolManager.Pools["UIPool"].Spawn(newQuestStripPrefab.transform, Vector3.zero, Quaternion.identity);
        stripTransform.SetParent(newQuestHolder.transform);
        // The newest quest goes to the top of the holder.
        stripTransform.SetAsFirstSibling();
        stripTransform.localScale = Vector3.one;
        stripTransform.localRotation = Quaternion.identity;
        AvailableQuestStrip newQuestStrip = stripTransform.GetComponent<AvailableQuestStrip>();
        newQuestStrip.SetParams(quest.ID, quest.questIcon, quest.missionTxt, quest.missionSubTxt, quest.stars);

        assignedQuests.Add(quest.ID, newQuestStrip);

        noQuestTxt.SetActive(assignedQuests.Count <= 0);
    }

    public void RemoveQuestFromAssigned(int ID)
    {
        if (!assignedQuests.ContainsKey(ID))
        {
            Debug.LogError("Quest " + ID + "has not been assigned");
            return;
        }

        // The strip is despawned before Remove, since it is looked up through the dictionary
        // entry.
        PoolManager.Pools["UIPool"].Despawn(assignedQuests[ID].transform);
        assignedQuests.Remove(ID);

        noQuestTxt.SetActive(assignedQuests.Count <= 0);
    }

    public void RemoveAll()
    {
        // Despawns every strip, and the dictionary is cleared only after the loop, so it is not
        // changed while being enumerated.
        foreach (var pair in assignedQuests)
        {
            PoolManager.Pools["UIPool"].Despawn(assignedQuests[pair.Key].transform);
        }
        assignedQuests.Clear();
        noQuestTxt.SetActive(assignedQuests.Count <= 0);
    }

    public void Hide()
    {
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_DOCK_OPEN);
        // Jeeves is also hidden when no quests are active.
        if (Singleton<QuestManager>.Instance.activeQuestCount == 0)
        {
            Singleton<QuestManager>.Instance.jeeves.Hide();
        }

        GetComponent<Animator>().SetTrigger("Close");
	}

    public void ActivateAll()
    {
        foreach (var pair in assignedQuests)
        {
            pair.Value.Activate();
        }

        noSlotMsg.gameObject.SetActive(assignedQuests.Count > 0 && Singleton<QuestManager>.Instance.availableSlots == 0);
    }

    public void DeactivateAll()
    {
        foreach (var pair in assignedQuests)
        {
            pair.Value.Deactivate();
        }

        noSlotMsg.gameObject.SetActive(assignedQuests.Count > 0 && Singleton<QuestManager>.Instance.availableSlots == 0);
    }

    public void FadeOut()
    {
        // The Animator is switched off while bg slides out to x = 250, and RemoveFade switches it
        // back on when sliding bg back to 0.
        GetComponent<Animator>().enabled = false;
        bg.GetComponent<RectTransform>().DOAnchorPosX(250, 0.25f);
    }

    public void RemoveFade()
    {
        GetComponent<Animator>().enabled = true;
        bg.GetComponent<RectTransform>().DOAnchorPosX(0, 0.25f);
    }

    private void UpdateTimer()
    {
        timeTillReset = Singleton<QuestManager>.Instance.refreshTime.Subtract(Singleton<TimeManager>.Instance.ServerTime);
        // Only hours, minutes and seconds are shown, so 1 day, 2 h and 5 min remaining reads
        // 02:05:00.
        timerTxt.text = string.Format("{0:00}:{1:00}:{2:00}", timeTillReset.Hours, timeTillReset.Minutes, timeTillReset.Seconds);

        TimerTween.Kill();
        // The true argument makes the delay ignore Time.timeScale, so the countdown keeps running
        // when it is 0.
        TimerTween = DG.Tweening.DOVirtual.DelayedCall(1, UpdateTimer, true);
	}
}
