/*
 * Drives an on-screen helper character and its quest panel through tweens. Show and Hide slide the
 * holder in and out, while ShowQuests and HideQuests rotate, resize and fade the quest box, and
 * each tween's completion callback is what advances panelState. Coroutines wait on questBox tweens
 * and on panelState, so a hide request made while the box is open or still animating runs only
 * after the earlier motion settles. SetAnimation keeps jeevesState in step with the Animator and
 * re-arms a timed SetIdle call. AssignQuest builds pooled strip and tab objects for a quest, and
 * the progress bar and reward label slide between two fixed positions.
 */
using System;
using System.Collections;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JeevesController : MonoBehaviour
{
	/// <summary>
	/// True only while an animation state other than None is set and the holder object is active;
	/// the end of Hide's slide clears both.
	/// </summary>
	public bool appeared{ get { return jeevesState != JeevesState.None && jeevesHolder.gameObject.activeSelf; } }
	public bool isShowingQuests{ get { return panelState == JeevesPanelState.QuestsShown; } }
	/// <summary>
	/// Tracks the quest box separately from jeevesState, and is only changed inside tween
	/// completion callbacks, never when a tween starts.
	/// </summary>
	private enum JeevesPanelState
	{
		Hidden,
		JeevesVisible,
		QuestsShown
	}

	#region Inspector
	[SerializeField] private Animator anim;
	[SerializeField] private RectTransform jeevesHolder;
	[SerializeField] private Image progressBar;
	[SerializeField] private RectTransform progressBarHolder;
	/// <summary>
	/// Anchored Y used by HideProgressBar; targetProgressPosY is the Y used by ShowProgressBar.
	/// </summary>
	[SerializeField] private float defaultProgressPosY;
	[SerializeField] private float targetProgressPosY;

	[Space]
    [SerializeField] private RectTransform questBox;
    [SerializeField] private CanvasGroup questBoxCanvas;
    [SerializeField] private Vector2 questBoxTargetSize;
    [SerializeField] private Vector2 questBoxDefaultSize;
	[SerializeField] private CanvasGroup tabCanvas;
	[SerializeField] private GameObject questStripPrefab;
	[SerializeField] private VerticalLayoutGroup questStripParent;
	[SerializeField] private GameObject questTabPrefab;
    [SerializeField] private HorizontalLayoutGroup questTabParent;
	[SerializeField] private GameObject exclaim;
    [SerializeField] private TextMeshProUGUI noQuestTxt;
	[SerializeField] private RectTransform rewardHolder;
	[SerializeField] private TextMeshProUGUI rewardTxt;

    [Space]
    [SerializeField] private Image questHolderBG;

	[Space]
	[SerializeField] private ParticleSystem flash;
	#endregion

	private JeevesState jeevesState;
	private JeevesPanelState panelState;
	[SerializeField] private float rotateDuration = .5f;
	private QuestBase currentQuest;

	/// <summary>
	/// Reward holder width stays 215 while its height tweens between 0 when hidden and 30 when
	/// shown.
	/// </summary>
	private Vector2 rewardMinSize = new Vector2(215, 0);
	private Vector2 rewardMaxSize = new Vector2(215, 30);

	/// <summary>
	/// Z rotation the quest box turns to while hiding; showing rotates it back to zero.
	/// </summary>
	private Vector3 downRotation = new Vector3(0, 0, -90);

	public void Hide()
	{
		// Nothing to animate when the holder is already inactive, so no coroutine is started.
		if (!jeevesHolder.gameObject.activeInHierarchy)
		{
			return;
		}

		StartCoroutine(WaitAndHide());
	}

	private IEnumerator WaitAndHide()
	{
		if (panelState == JeevesPanelState.QuestsShown)
		{
			HideQuests();
		}

		// panelState leaves QuestsShown only when the quest box's rotate tween completes, so the
		// slide-out waits for the panel to finish closing.
		yield return new WaitUntil(() => { return panelState != JeevesPanelState.QuestsShown; });

		// Slides to x = -25 over 0.2 s; the state is reset and the object deactivated only when
		// the slide ends, so appeared stays true during it.
		jeevesHolder.DOAnchorPosX(-25f, .2f).OnComplete(() =>
		{
			jeevesState = JeevesState.None;

			panelState = JeevesPanelState.Hidden;
			jeevesHolder.gameObject.SetActive(false);
		});
	}

	public void Show()
	{
		jeevesHolder.gameObject.SetActive(true);
		// The Appear animation and the JeevesVisible state are set only after the 0.2 s slide to x
		// = 167 finishes.
		jeevesHolder.DOAnchorPosX(167f, .2f).OnComplete(() =>
		{
			panelState = JeevesPanelState.JeevesVisible;
			SetAnimation(JeevesState.Appear);
			
		});
	}

	public void SlideUp()
	{
		jeevesHolder.DOAnchorPosY(115f, 0.5f);
	}

	public void SlideDown()
	{
		jeevesHolder.DOAnchorPosY(0f, 0.5f);
	}


	public void ToggleJeeves()
	{
		// An open panel is closed and QuestManager re-evaluates the current quest; otherwise the
		// panel opens as a manual show, which skips the entry sound.
		if (panelState == JeevesPanelState.QuestsShown)
		{
			HideQuests();
			Singleton<QuestManager>.Instance.HandleCurrentQuestState();
		}
		else
		{
			ShowQuests(true);
		}
	}


	public void OnAppear()
	{
		SetAnimation(JeevesState.Idle);
		// The progress bar appears only when Target is above 1, e.g. Target 3 shows it and Target
		// 1 does not.
		if (currentQuest != null && currentQuest.Target > 1)
		{
			ShowProgressBar();
		}
	}

	public void OnIdleComplete()
	{
		CancelInvoke();
		// Random.Range with ints excludes the upper bound, so the next SetIdle comes after 5 to 9
		// seconds; CancelInvoke drops any earlier pending call first.
		Invoke("SetIdle", UnityEngine.Random.Range(5, 10));
	}

	public void SetAnimation(JeevesState newState)
	{
		// A request for the current state is ignored, so the trigger is not re-fired and the idle
		// timer is not restarted.
		if (jeevesState == newState)
		{
			return;
		}

		jeevesState = newState;
		// The enum name serves as both trigger and state name, e.g. JeevesState.Appear fires
		// trigger "Appear" and plays state "Appear".
		anim.SetTrigger(newState.ToString());
		anim.Play(newState.ToString());
		CancelInvoke();
		Invoke("SetIdle", UnityEngine.Random.Range(5, 10));
	}

	private void SetIdle()
	{
		if (jeevesState == JeevesState.Idle)
		{
			SetAnimation(JeevesState.Idle);
		}
	}

	public QuestStrip AssignQuest(QuestBase quest)
	{
		currentQuest = quest;

		// Empties the fill for the newly assigned quest.
		ResetProgressBars();

		Transform qs = PoolManager.Pools["UIPool"].Spawn(questStripPrefab.transform, Vector3.zero, Quaternion.identity);
        qs.SetParent(questStripParent.transform);
		// New strips go to the top of the vertical layout.
		qs.SetAsFirstSibling();
		qs.GetComponent<RectTransform>().anchoredPosition = new Vector2(232.5f, 50);

		// SetParent keeps the world transform by default, so local scale and rotation are reset
		// after reparenting.
		qs.localScale = Vector3.one;
		qs.localRotation = Quaternion.identity;

		QuestStrip questStrip = qs.GetComponent<QuestStrip>();

		Transform tab = PoolManager.Pools["UIPool"].Spawn(questTabPrefab.transform, Vector3.zero, Quaternion.identity);
		tab.SetParent(questTabParent.transform);

		tab.localScale = Vector3.one;
		tab.localRotation = Quaternion.identity;

		questStrip.tab = tab.GetComponent<QuestTab>();
		questStrip.tab.Init(quest.ID, quest.questIcon);
		// Both tab and strip start inactive; the returned strip keeps a reference to its tab.
		tab.gameObject.SetActive(false);

        qs.gameObject.SetActive(false);

        // The exclamation mark shows only while Jeeves is visible with the panel closed.
        exclaim.SetActive(panelState == JeevesPanelState.JeevesVisible);

		return questStrip;
	}

	public void ShowQuests(bool manualShow = false)
	{
		StartCoroutine(WaitToShowQuests(manualShow));
	}

	private IEnumerator WaitToShowQuests(bool manualShow)
	{
		// Waits out any running questBox tween, such as a hide in progress, before deciding what
		// to do.
		yield return new WaitUntil(() => { return !questBox.IsTweening(); });
		currentQuest = Singleton<QuestManager>.Instance.currentSelectedQuest;

		// Already open: only the message is refreshed and no animation replays.
		if (panelState == JeevesPanelState.QuestsShown)
		{
			UpdateMessage();
			yield break;
		}
		questBox.gameObject.SetActive(true);
		if (currentQuest != null)
		{
			currentQuest.UIComponent.HideQuest();
		}

		// Kills leftover tweens so resize, fade and rotate start from the current values; the
		// resize takes 0.75 of rotateDuration, e.g. 0.375 s for the default 0.5 s.
		questBox.DOKill();
		questBox.DOSizeDelta(questBoxTargetSize, rotateDuration * .75f);
		questBoxCanvas.DOFade(1, rotateDuration);
		questBox.DORotate(Vector3.zero, rotateDuration).SetEase(Ease.OutBack).OnComplete(() =>
		{
			panelState = JeevesPanelState.QuestsShown;
			UpdateMessage();
			exclaim.SetActive(false);
		});

		// The entry sound plays only for automatic opens; ToggleJeeves passes true.
		if (!manualShow)
			Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_JEEVES_ENTRY);
	}

	public void HideQuests()
    {
		StartCoroutine(WaitToHideQuests());
    }

	private IEnumerator WaitToHideQuests()
	{
		yield return new WaitUntil(() => { return !questBox.IsTweening(); });
		Singleton<QuestManager>.Instance.HideQuestTabs();
		currentQuest = Singleton<QuestManager>.Instance.currentSelectedQuest;
		if (currentQuest != null)
		{
			currentQuest.UIComponent.HideQuest();
		}
		// The reward label is cleared before the box shrinks.
		HideReward();
		yield return new WaitUntil(() => { return !rewardTxt.gameObject.activeInHierarchy; });
		questBox.DOKill();
		questBox.DOSizeDelta(questBoxDefaultSize, 0.15f);
		questBoxCanvas.DOFade(0, rotateDuration * .4f);
		// Rotates to downRotation linearly; JeevesVisible is set at completion, which releases a
		// pending WaitAndHide.
		questBox.DORotate(downRotation, rotateDuration).SetEase(Ease.Linear).OnComplete(() =>
		{
			panelState = JeevesPanelState.JeevesVisible;
			questBox.gameObject.SetActive(false);
		});

		// The progress bar rises again as the panel closes, under the same Target above 1 rule as
		// OnAppear.
		if(currentQuest!=null && currentQuest.Target > 1)
		{
			ShowProgressBar();
		}

		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_SETTINGS_CLOSE);
	}

    public void UpdateMessage()
    {
		Singleton<QuestManager>.Instance.ShowQuest(-1);
		// The progress bar is lowered while a message shows, and the no-quest text covers a null
		// quest.
		HideProgressBar();

		noQuestTxt.gameObject.SetActive(currentQuest == null);

		if (currentQuest != null)
		{
			currentQuest.UIComponent.ChangeLayout(currentQuest.currentDialogue.layout);

			// A dialogue state of None leaves the current animation playing.
			if (currentQuest.currentDialogue.jeevesState != JeevesState.None)
			{
				Singleton<QuestManager>.Instance.jeeves.SetAnimation(currentQuest.currentDialogue.jeevesState);
			}
		}
	}

	public void UpdateProgress(float newValue)
    {
		// Decreases apply instantly while increases tween over 0.2 s, e.g. 0.4 to 0.7 fills
		// smoothly but 0.7 to 0.2 jumps.
		if (progressBar.fillAmount > newValue)
        {
			progressBar.fillAmount = newValue;
        }
        else
        {
			progressBar.DOKill();
			progressBar.DOFillAmount(newValue, .2f);
		}

		// The complete color is used only when fillAmount equals exactly 1 at this point.
		progressBar.color = (progressBar.fillAmount == 1)?Singleton<QuestManager>.Instance.completeProgressColor: Singleton<QuestManager>.Instance.defaultProgressColor2;
	}

	private void ShowProgressBar()
    {
		progressBarHolder.DOKill();
		progressBarHolder.DOAnchorPosY(targetProgressPosY, .15f);
		progressBar.color = (progressBar.fillAmount == 1) ? Singleton<QuestManager>.Instance.completeProgressColor : Singleton<QuestManager>.Instance.defaultProgressColor2;
	}

	private void HideProgressBar()
    {
		progressBarHolder.DOKill();
		progressBarHolder.DOAnchorPosY(defaultProgressPosY, .15f);
    }

	private void ResetProgressBars()
    {
		progressBar.fillAmount = 0;

		progressBarHolder.DOKill();
		// This uses QuestManager's defaultProgressColor, while UpdateProgress and ShowProgressBar
		// use defaultProgressColor2.
		progressBar.color = (progressBar.fillAmount == 1) ? Singleton<QuestManager>.Instance.completeProgressColor : Singleton<QuestManager>.Instance.defaultProgressColor;
    }

	public void SetExclaim(bool state)
	{
		// Outside the JeevesVisible state the mark is forced off, whatever is requested.
		if (panelState == JeevesPanelState.JeevesVisible)
		{
			exclaim.SetActive(state);
		}
		else
		{
			exclaim.SetActive(false);
		}
	}

	public void ShowReward(string msg)
	{
		rewardTxt.text = msg;
		rewardHolder.DOKill();
		// The text is enabled only after the holder reaches y = 6.25, while the size grows to 215
		// by 30 over the same 0.2 s.
		rewardHolder.DOAnchorPosY(6.25f, .2f).OnComplete(() => 
		{
			rewardTxt.gameObject.SetActive(true); 
		});
		rewardHolder.DOSizeDelta(rewardMaxSize, .2f);
    }

	public void HideReward()
    {
		// The text goes off at once; DOKill also drops a pending ShowReward completion, so it
		// cannot switch the text back on.
		rewardTxt.gameObject.SetActive(false);
		rewardHolder.DOKill();
		rewardHolder.DOAnchorPosY(20, .2f);
		rewardHolder.DOSizeDelta(rewardMinSize, .2f);
	}

	public void DisappearTabs()
	{
		tabCanvas.alpha = 0;
	}

	public void AppearTabs()
	{
		tabCanvas.alpha = 1;
	}

	public void Buzz()
    {
		// Ignored unless the object is active and the panel is open, and also while questBox is
		// tweening, so the pulse does not run during the open or close animation.
		if (!gameObject.activeInHierarchy || panelState != JeevesPanelState.QuestsShown)
			return;

		if (questBox.IsTweening())
			return;

		// Jumps to 105% scale and eases back to 100% over 0.1 s.
		questBox.transform.localScale = Vector3.one * 1.05f;
		questBox.DOScale(Vector3.one, 0.1f);
		Glow(2);
	}

	public void Glow(int loops)
    {
		// DOKill(true) completes any previous glow first; a yoyo fade with 2 loops goes up to full
		// alpha and back.
		questHolderBG.DOKill(true);
		questHolderBG.DOFade(1, 0.1f).SetLoops(loops, LoopType.Yoyo);
	}

	public void FlashJeeves()
    {
		flash.gameObject.SetActive(true);
		// Passing true also plays child particle systems; HideFlash stops them the same way.
		flash.Play(true);
    }

	public void HideFlash()
    {
		flash.Stop(true);
		flash.gameObject.SetActive(false);
    }
}
