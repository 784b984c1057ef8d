/*
 * Drives one quest's strip and its paired tab from a QuestBase. SetQuest must run before any other
 * call, since every method reads the stored quest. SetQuest fills the reward string and objective,
 * then UpdateProgress animates the strip bar and the tab bar together. ChangeLayout switches
 * between a message state and a quest state, sets the button's label, sprite and enabled flag, and
 * then raises LayoutChangeEvent. OnButtonPressed then either claims the reward or triggers the
 * quest's go-to action, depending on the stored layoutStyle, and Dismiss returns both strip and
 * tab to the UI pool.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class QuestStrip : MonoBehaviour
{
	[SerializeField]
	private GameObject questState;
	[SerializeField]
	private GameObject messageState;

	[SerializeField]
	private TMPro.TextMeshProUGUI objectiveTxt;
	[SerializeField]
	private RectTransform progressBarHolder;
	[SerializeField]
	private Image progressBar;
	[SerializeField]
	private TMPro.TextMeshProUGUI progressTxt;

	[SerializeField]
	private Button actionButton;
	[SerializeField]
	private Image btnImg;
	[SerializeField]
	private TMPro.TextMeshProUGUI btnTxt;

	[SerializeField]
	private TypewriterText endTxt;
	[SerializeField]
	private TMPro.TextMeshProUGUI messageBoxButton;

	[SerializeField]
	private TMPro.TextMeshProUGUI subText;

	[SerializeField]
	private GameObject claimPulse;

	/// <summary>
	/// Anchored layout values for the progress bar: the short pair leaves room beside the action
	/// button, and the long pair is used when the button is hidden.
	/// </summary>
	private Vector2 shortProgress = new Vector2(-127.8f, 18f);
	private Vector2 longProgress = new Vector2(-22f, 18f);
	private Vector2 shortPosition = new Vector2(-53.3f, -80.3f);
	private Vector2 longPosition = new Vector2(0f, -80.3f);


	public delegate void OnLayoutChanged (QuestLayoutStyle layout);
	public QuestTab tab;	//the tab view to complete this quest
	public OnLayoutChanged LayoutChangeEvent;

	/// <summary>
	/// Every method below dereferences this field, so it must be set by SetQuest first.
	/// </summary>
	private QuestBase quest;									//the quest that is currently shown
	private string _rewardTxt;
	/// <summary>
	/// Stays None until ChangeLayout runs, and OnButtonPressed branches on it.
	/// </summary>
	public QuestLayoutStyle layoutStyle = QuestLayoutStyle.None;

	public string rewardTxt { get { return _rewardTxt; }}		//the string containing the formatted version of the reward


	public void SetQuest(QuestBase newQuest) {
		quest = newQuest;

		//set progress variables initially
		progressBar.fillAmount = 0;
		tab.progressBar.fillAmount = 0;
		progressTxt.text = "0/" + HNExtensions.DoubleToFormattedString(quest.Target).Trim();
		// The fill was just zeroed, so this picks the default colours. UpdateObjective below then
		// animates the fill toward the real ratio.
		progressBar.color = ((progressBar.fillAmount >= 1) ? Singleton<QuestManager>.Instance.completeProgressColor : Singleton<QuestManager>.Instance.defaultProgressColor);
		tab.progressBar.color = ((progressBar.fillAmount >= 1) ? Singleton<QuestManager>.Instance.completeProgressColor : Singleton<QuestManager>.Instance.defaultProgressColor2);

		// The reward string must be built here, before any quest-state layout passes it to
		// jeeves.ShowReward.
		UpdateRewardTxt();
		UpdateObjective();
	}

	public void UpdateRewardTxt() {
		// Any reward type other than the three listed keeps this empty, so the text has no icon.
		string _spriteIndicator = string.Empty;
		switch(quest.rewardType) {
			case RewardType.Gold: 
				_spriteIndicator = "<sprite=1>"; 
				break;
			case RewardType.Crystals: 
				_spriteIndicator = "<sprite=0>"; 
				break;
			case RewardType.Credits: 
				_spriteIndicator = "<sprite=2>"; 
				break;
		}
		// Gives the localized label, two spaces, the icon tag and the formatted reward amount.
		_rewardTxt = string.Format("{0}  {1}{2}", Language.Get("ACHIEVEMENTS_REWARD"), _spriteIndicator, HNExtensions.DoubleToFormattedString(quest.reward));
	}

	public void UpdateObjective() {
		objectiveTxt.text = Language.Get(quest.currentDialogue.message).Replace("<TARGET>", HNExtensions.DoubleToFormattedString(quest.Target).Trim());
		UpdateProgress();
	}

	public void UpdateProgress() {
		// The fill ratio is Amount / Target, so an Amount of 30 with a Target of 120 gives 0.25.
		UpdateProgress((float)(quest.Amount / quest.Target), quest.Amount);
	}

	public void UpdateProgress(float newValue, double progressedAmt) {
		// A drop in progress stops the running tweens and snaps both bars and their colours at
		// once; only increases animate.
		if(progressBar.fillAmount > newValue) {
			DOTween.Kill(progressBar);
			DOTween.Kill(tab.progressBar);
			progressBar.fillAmount = newValue;
			tab.progressBar.fillAmount = newValue;
			SetBarColors();
		}
		else {
			// Only the strip bar's tweens are killed here. Its completion callback is the single
			// place where the colours are refreshed on an increase.
			DOTween.Kill(progressBar);
			progressBar.DOFillAmount(newValue, 0.15f).OnComplete(() => {
				SetBarColors();

				if(progressBar.fillAmount >= 1) {
					// Four yoyo loops go to white and back twice, which leaves each bar on the
					// colour SetBarColors just set.
					progressBar.DOColor(Color.white, 0.05f).SetLoops(4, LoopType.Yoyo);
					tab.progressBar.DOColor(Color.white, 0.05f).SetLoops(4, LoopType.Yoyo);
				}
			});
			// This tween runs in parallel with the strip bar's tween and has no callback of its
			// own.
			tab.progressBar.DOFillAmount(newValue, 0.15f);
		}

		// The clamp affects only the displayed count, not the fill value passed in.
		if(progressedAmt < 0) {
			progressedAmt = 0;
		}
		
		progressTxt.text = HNExtensions.DoubleToFormattedString(progressedAmt).Trim() + "/" + HNExtensions.DoubleToFormattedString(quest.Target).Trim();
	}

	// Both bars take the complete colour once the strip's bar is full, else their default ones.
	void SetBarColors() {
		progressBar.color = ((progressBar.fillAmount >= 1) ? Singleton<QuestManager>.Instance.completeProgressColor : Singleton<QuestManager>.Instance.defaultProgressColor);
		tab.progressBar.color = ((progressBar.fillAmount >= 1) ? Singleton<QuestManager>.Instance.completeProgressColor : Singleton<QuestManager>.Instance.defaultProgressColor2);
	}

	public void SetComplete() {
		ChangeLayout(QuestLayoutStyle.QuestComplete);
	}

	public void OnButtonPressed() {
		// Disabling the button before claiming ignores repeat presses until a later ChangeLayout
		// call sets it interactable again.
		if(layoutStyle == QuestLayoutStyle.QuestComplete || layoutStyle == QuestLayoutStyle.QuestCompleteWithoutProgress) {
			actionButton.interactable = false;
			quest.ClaimReward();
		}
		else {
			// Every other layout, including None, goes to the quest's go-to action.
			quest.OnGoToPressed.Invoke();
		}
	}

	public void NextDialogue() {
		quest.ProceedToNextDialogue();
	}

	//called when quest was already claimed
	//return the strip to the pool that holds it and reflect change
	public void Dismiss() {
		questState.SetActive(false);
		messageState.SetActive(false);
		// The tab is reset before both objects are despawned into the shared UI pool, tab first.
		tab.Reset();

		PathologicalGames.SpawnPool uiPool = PathologicalGames.PoolManager.Pools["UIPool"];
		uiPool.Despawn(tab.transform);
		uiPool.Despawn(this.transform);
	}


	private void ShowMessageState() {
		questState.SetActive(false);
		messageState.SetActive(true);

		// The message state never shows the reward panel.
		Singleton<QuestManager>.Instance.jeeves.HideReward();
	}

	private void ShowQuestState() {
		questState.SetActive(true);
		messageState.SetActive(false);

		// The tab keeps its full size only when more than one quest is active. With a single quest
		// it collapses.
		if(Singleton<QuestManager>.Instance.activeQuestCount > 1) {
			tab.Maximize();
		}
		else {
			tab.Minimize();
		}

		if(quest.rewardType != RewardType.None) {
			Singleton<QuestManager>.Instance.jeeves.ShowReward(_rewardTxt);
		}
		else {
			Singleton<QuestManager>.Instance.jeeves.HideReward();
		}
	}


	public void ChangeLayout(QuestLayoutStyle newLayout) {
		// The dialogue is read once here, so its message and subText come from the same step.
		QuestDialogue _data = quest.currentDialogue;

		switch(newLayout) {
			case QuestLayoutStyle.OnlyMessage:
				//Only show the message state. Button says NEXT "QUESTS_NEW_NEXT"
				ShowMessageState();
				messageBoxButton.text = Language.Get("QUESTS_NEW_NEXT");
				// The message goes to the typewriter as the dialogue's stored message, without
				// passing through Language.Get.
				endTxt.DoType(_data.message);
				break;
			case QuestLayoutStyle.LastMessage:
				//Only show the message state. Button says DISMISS "QUESTS_NEW_DISMISS"
				ShowMessageState();
				messageBoxButton.text = Language.Get("QUESTS_NEW_DISMISS");
				endTxt.DoType(_data.message);
				break;

			case QuestLayoutStyle.QuestWithProgress:
				ShowQuestState();
				progressBarHolder.gameObject.SetActive(true);
				subText.gameObject.SetActive(false);
				objectiveTxt.text = Language.Get(quest.currentDialogue.message).Replace("<TARGET>", HNExtensions.DoubleToFormattedString(quest.Target).Trim());
				actionButton.gameObject.SetActive(true);
				actionButton.interactable = true;
				// This layout always uses the short bar, because the go-to button is always shown.
				progressBarHolder.anchoredPosition = shortPosition;
				progressBarHolder.sizeDelta = shortProgress;
				btnTxt.text = Language.Get("QUESTS_NEW_SHOWME");
				btnImg.sprite = Singleton<QuestManager>.Instance.goToSprite;
				claimPulse.SetActive(false);
				break;

			case QuestLayoutStyle.QuestWithoutProgress:
				ShowQuestState();
				progressBarHolder.gameObject.SetActive(false);
				subText.gameObject.SetActive(true);
				objectiveTxt.text = Language.Get(quest.currentDialogue.message).Replace("<TARGET>", HNExtensions.DoubleToFormattedString(quest.Target).Trim());
				// Layouts without a bar show the dialogue's localized subText in its place.
				subText.text = Language.Get(_data.subText);
				actionButton.gameObject.SetActive(true);
				actionButton.interactable = true;
				btnTxt.text = Language.Get("QUESTS_NEW_SHOWME");
				btnImg.sprite = Singleton<QuestManager>.Instance.goToSprite;
				claimPulse.SetActive(false);
				break;

			case QuestLayoutStyle.QuestWithoutGoTo:
				ShowQuestState();
				progressBarHolder.gameObject.SetActive(true);
				subText.gameObject.SetActive(false);
				objectiveTxt.text = Language.Get(quest.currentDialogue.message).Replace("<TARGET>", HNExtensions.DoubleToFormattedString(quest.Target).Trim());
				// The claim button appears only when the quest has a reward, and it stays disabled
				// until the quest completes.
				actionButton.gameObject.SetActive(quest.rewardType != RewardType.None);
				actionButton.interactable = false;
				// The bar width follows the button: short when the button is visible, long so the
				// bar fills the gap when it is not.
				if(actionButton.gameObject.activeSelf) {
					progressBarHolder.anchoredPosition = shortPosition;
					progressBarHolder.sizeDelta = shortProgress;
				}
				else {
					progressBarHolder.anchoredPosition = longPosition;
					progressBarHolder.sizeDelta = longProgress;

				}
				btnTxt.text = "<b>" + Language.Get("QUESTS_NEW_CLAIM") + "</b>";
				btnImg.sprite = Singleton<QuestManager>.Instance.claimSprite;
				claimPulse.SetActive(false);
				break;

			case QuestLayoutStyle.QuestWithoutGoToAndProgress:
				ShowQuestState();
				progressBarHolder.gameObject.SetActive(false);
				subText.gameObject.SetActive(true);
				objectiveTxt.text = Language.Get(quest.currentDialogue.message).Replace("<TARGET>", HNExtensions.DoubleToFormattedString(quest.Target).Trim());
				subText.text = Language.Get(_data.subText);
				actionButton.gameObject.SetActive(quest.rewardType != RewardType.None);
				actionButton.interactable = false;
				btnTxt.text = "<b>" + Language.Get("QUESTS_NEW_CLAIM") + "</b>";
				btnImg.sprite = Singleton<QuestManager>.Instance.claimSprite;
				claimPulse.SetActive(false);
				break;

			case QuestLayoutStyle.QuestComplete:
				ShowQuestState();
				progressBarHolder.gameObject.SetActive(true);
				subText.gameObject.SetActive(false);
				objectiveTxt.text = Language.Get(quest.currentDialogue.message).Replace("<TARGET>", HNExtensions.DoubleToFormattedString(quest.Target).Trim());
				// This forces the complete colour directly, without waiting for a fill tween to
				// finish.
				progressBar.color = Singleton<QuestManager>.Instance.completeProgressColor;
				progressBarHolder.anchoredPosition = shortPosition;
				progressBarHolder.sizeDelta = shortProgress;
				actionButton.gameObject.SetActive(true);
				actionButton.interactable = true;
				btnTxt.text = "<b>" + Language.Get("QUESTS_NEW_CLAIM") + "</b>";
				btnImg.sprite = Singleton<QuestManager>.Instance.claimSprite;
				claimPulse.SetActive(true);
				break;

			case QuestLayoutStyle.QuestCompleteWithoutProgress:
				ShowQuestState();
				progressBarHolder.gameObject.SetActive(false);
				subText.gameObject.SetActive(true);
				objectiveTxt.text = Language.Get(quest.currentDialogue.message).Replace("<TARGET>", HNExtensions.DoubleToFormattedString(quest.Target).Trim());
				subText.text = Language.Get(_data.subText);
				actionButton.gameObject.SetActive(quest.rewardType != RewardType.None);
				// The button is enabled for claiming, but it is shown only when the quest carries
				// a reward.
				actionButton.interactable = true;
				progressBar.color = Singleton<QuestManager>.Instance.completeProgressColor;
				btnTxt.text = "<b>" + Language.Get("QUESTS_NEW_CLAIM") + "</b>";
				btnImg.sprite = Singleton<QuestManager>.Instance.claimSprite;
				claimPulse.SetActive(true);
				break;
		}

		// Styles with no case above still get stored, and the event still fires. The event also
		// fires when the layout did not change.
		layoutStyle = newLayout;
		if(LayoutChangeEvent != null) { LayoutChangeEvent(layoutStyle); }
	}

	public void HideQuest() {
		// The tab and the strip are hidden together, so they never show apart.
		tab.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
	}

	public void ShowQuest() {
		tab.gameObject.SetActive(true);
		this.gameObject.SetActive(true);
	}
}
