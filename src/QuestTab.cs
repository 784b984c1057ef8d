/*
 * Renders a quest's tab: its icon, selection look, height and attention pulse. QuestStrip drives
 * the tab's progress bar and calls Maximize or Minimize as quests change. SetSelected and
 * SetUnSelected swap sprites and colours, and the tab's height tweens between three sizes.
 * ShowQuest hands the tab's index back to QuestManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class QuestTab : MonoBehaviour
{
	[SerializeField]
	private GameObject progressBarHolder;
	[SerializeField]
	private RectTransform selfRect;
	[SerializeField]
	private Image bg;
	[SerializeField]
	private Image iconHolder;
	[SerializeField]
	private Button actionButton;
	[SerializeField]
	private GameObject pointer;
	[SerializeField]
	private ParticleSystem pulse;

	public Image progressBar;		//the bar showing quest completion progress
	public Sprite icon { set { iconHolder.sprite = value; } }
	public int questIndex;

	private ParticleSystem.SizeOverLifetimeModule particleSize;
	private bool selected = false;
	private Vector2 selectedSize = new Vector2(85f, 50f);
	private Vector2 unSelectedSize = new Vector2(85f, 46f);
	/// <summary>
	/// A zero height collapses the tab, which is used when only one quest is active.
	/// </summary>
	private Vector2 minimizedSize = new Vector2(85f, 0f);
	/// <summary>
	/// Turned off once the tab is selected while quests are showing, and restored only by Init.
	/// </summary>
	private bool showPulse = true;


	public void Init(int ID, Sprite img) {
		selected = false;
		showPulse = true;
		questIndex = ID;
		iconHolder.sprite = img;
	}

	public void SetSelected() {
		progressBarHolder.SetActive(false);
		bg.sprite = Singleton<QuestManager>.Instance.selectedTab;
		// Killing first stops an earlier colour fade from overriding this one.
		iconHolder.DOKill();
		iconHolder.DOColor(Singleton<QuestManager>.Instance.selectedColor, 0.15f);
		selected = true;

		if(Singleton<QuestManager>.Instance.activeQuestCount == 1) {
			Minimize();
		}
		else {
			Maximize();
		}

		if(Singleton<QuestManager>.Instance.jeeves.isShowingQuests) {
			showPulse = false;
		}

		pulse.gameObject.SetActive(false);
	}

	public void SetUnSelected() {
		progressBarHolder.SetActive(true);
		bg.sprite = Singleton<QuestManager>.Instance.unSelectedTab;
		iconHolder.DOKill();
		iconHolder.DOColor(Singleton<QuestManager>.Instance.unSelectedColor, 0.15f);
		selected = false;
		selfRect.DOKill();
		selfRect.DOSizeDelta(unSelectedSize, 0.2f);

		if(showPulse) {
			pulse.gameObject.SetActive(true);
			particleSize = pulse.sizeOverLifetime;
			// The particle width shrinks to 0.66 when exactly three quests are active, and stays
			// at 1 otherwise.
			particleSize.x = ((Singleton<QuestManager>.Instance.activeQuestCount == 3) ? 0.66f : 1f);
		}
	}

	public void Maximize() {
		selfRect.DOKill();
		// The target height depends on the current selection, and OutBack makes it overshoot
		// before settling.
		selfRect.DOSizeDelta(selected ? selectedSize : unSelectedSize, 0.5f).SetEase(Ease.OutBack);
	}

	public void Minimize() {
		selfRect.DOKill();
		selfRect.DOSizeDelta(minimizedSize, 0.1f);
	}

	public void ShowQuest() {
		Singleton<QuestManager>.Instance.ShowQuest(questIndex);
		// The quest is shown first, so the state handler works on the newly chosen index.
		Singleton<QuestManager>.Instance.HandleCurrentQuestState();
		HidePointer();
	}

	public void DisableTab() {
		iconHolder.DOKill();
		iconHolder.DOFade(0.5f, 0.1f);
		actionButton.interactable = false;
	}

	public void EnableTab() {
		iconHolder.DOKill();
		iconHolder.DOFade(1f, 0.1f);
		actionButton.interactable = true;
	}

	public void ShowPointer() {
		pointer.SetActive(true);
	}

	public void HidePointer() {
		pointer.SetActive(false);
	}

	public void Reset() {
		HidePointer();
	}
}
