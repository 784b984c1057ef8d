/*
 * Runs the technology screen. It keeps the research button, its cost and the bonus percentages
 * current. It builds set and row objects under the scroll content, opens the info and research
 * windows, animates the scroll towards a strip or a completed set, and shows unlock feedback. Init
 * must be called to hook EvaluateButton to currency changes. Rows and sets are created inactive
 * until their set is shown. Research asks the handler to unlock the next technology, then
 * re-evaluates the button and raises OnTechClickedEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class TechnologyPanel : MonoBehaviour {
	public delegate void OnTechClicked();

	public TextMeshProUGUI voidTxt, arcaneTxt, infernalTxt, allTxt;
	public Image voidOverlay, arcaneOverlay, infernalOverlay;

	public TextMeshProUGUI ResearchCostText;
	public Button ResearchButton;
    public TextMeshProUGUI researchBtnMsg;

    public ScrollRect scrollView;

	public GameObject TechnologyPrefab;

	public GameObject TechnologySetPrefab;
	private List<TechnologySetHolder> sets = new List<TechnologySetHolder>();

	public ResearchWindow researchWindow;
	public TechnologyInfoWindow TechnologyInfoWindow;

	public ImplodingEmitter dataExplosion;

	public GameObject setCompleteFeedback;

	[SerializeField] private TechnologyFeedbackObj feedbackObj;

	public GameObject notif;

	[SerializeField] private float setOffset;
	[SerializeField] private float stripOffset;

	public static OnTechClicked OnTechClickedEvent;

    /// <summary>
    /// This reflects the notif object's state, which EvaluateButton can turn on and Research turns
    /// off.
    /// </summary>
    public bool TechAvailable {
        get {
            return notif.activeSelf;
        }
    }

	public void Init() {
		Singleton<CurrencyManager>.Instance.Crystals.OnCurrencyChangedEvent += EvaluateButton;
		Singleton<CurrencyManager>.Instance.Data.OnCurrencyChangedEvent += EvaluateButton;
	}

	public void EvaluateButton() {
		ResearchCostText.text = "<sprite=2>"+Singleton<TechnologyHandler>.Instance.NextTechnologyUnlockCost;

        // Multipliers are shown as rounded percents; for example, 1.234 becomes "123%".
        voidTxt.text = Mathf.Round(Singleton<GameManager>.Instance.GameBonuses.TechClassDamageMultiplierVoid *100f).ToString()+"%";
        arcaneTxt.text = Mathf.Round(Singleton<GameManager>.Instance.GameBonuses.TechClassDamageMultiplierArcane * 100f).ToString() + "%";
        infernalTxt.text = Mathf.Round(Singleton<GameManager>.Instance.GameBonuses.TechClassDamageMultiplierInfernal * 100f).ToString() + "%";
        allTxt.text = Mathf.Round(Singleton<GameManager>.Instance.GameBonuses.TechAllDamageMultiplier * 100f).ToString() + "%";

        bool allUnlocked = Singleton<TechnologyHandler>.Instance.AreAllSetsUnlocked();
		// The button is interactable only when Data covers the next unlock cost and not every set
		// is unlocked yet.
		ResearchButton.interactable = Singleton<CurrencyManager>.Instance.Data.Visual >= Singleton<TechnologyHandler>.Instance.NextTechnologyUnlockCost && !allUnlocked;
		if (allUnlocked) {
			ResearchCostText.text = Language.Get("RESEARCH_ALL_UNLOCK");
            researchBtnMsg.gameObject.SetActive(false);
		} else {
            researchBtnMsg.gameObject.SetActive(true);
        }
		// The notification is only ever switched on here, and only before the technology tutorial
		// is finished; Research is what clears it.
		if (ResearchButton.interactable && !Singleton<SaveHandler>.Instance.WorkingGameData.FTUESave.IsTechFTUEFinshed) {
			notif.SetActive(true);
		}
	}

	public void Research() {
		Singleton<TechnologyHandler>.Instance.ResearchNextTechnology();
		EvaluateButton();
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_RESEARCH_UNLOCKED);
		notif.SetActive(false);
		// The null check avoids invoking the delegate when nothing has subscribed.
		if (OnTechClickedEvent != null) {
			OnTechClickedEvent();
		}
	}

	public TechnologyElement CreateTechnologyElement(TechnologyData techData) {
		GameObject newTech = Instantiate(TechnologyPrefab);
		RectTransform rt = newTech.GetComponent<RectTransform>();
		// SetParent keeps the world transform by default, so the scale is reset to one to undo any
		// adjustment from the parent's scale.
		rt.SetParent(scrollView.content);
		rt.localScale = Vector3.one;
		TechnologyElement elem = newTech.GetComponent<TechnologyElement>();
		elem.SetParams(techData);
		// The row stays hidden until its set's ShowSet activates it.
		elem.gameObject.SetActive(false);
		return elem;
	}

	public TechnologySetHolder CreateTechnologySetElement(TechnologySetData setData) {
		GameObject newTech = Instantiate(TechnologySetPrefab);
		RectTransform rt = newTech.GetComponent<RectTransform>();
		rt.SetParent(scrollView.content);
		rt.localScale = Vector3.one;
		TechnologySetHolder elem = newTech.GetComponent<TechnologySetHolder>();
		elem.SetParams(setData);
		elem.gameObject.SetActive(false);
		// Only sets are recorded here; each set records its own rows through AddTechnology.
		sets.Add(elem);
		return elem;
	}

	public void ShowTechnologyInfo(Technology tech) {
		// The window is activated before it is filled, so UpdateValues writes to an active object.
		TechnologyInfoWindow.gameObject.SetActive(true);
		TechnologyInfoWindow.UpdateValues(tech);

		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_TECH_OPEN);
	}

	public void ShowResearchWindow() {
		researchWindow.gameObject.SetActive(true);
		Singleton<ResearchHandler>.Instance.CalculateDataPoints();
	}

	public void ScrollTo(TechnologySetHolder uiComponent, int TechnologyIndex) {
		// Forcing a canvas update first makes the positions reflect any pending layout changes.
		Canvas.ForceUpdateCanvases();
		RectTransform target = uiComponent.TechnologyStrips[TechnologyIndex].GetComponent<RectTransform>();
		// diff.y is how far the content's pivot sits from the target strip in the scroll view's
		// local space. For example, content at 0 and a target at -300 give 300, and that value
		// plus stripOffset becomes the new anchored Y.
		Vector2 diff = (Vector2)scrollView.transform.InverseTransformPoint(scrollView.content.position) - (Vector2)scrollView.transform.InverseTransformPoint(target.position);

		// Finishing a running scroll tween first means the new tween starts from where the last
		// one would have ended, instead of two tweens competing.
		if (DOTween.IsTweening(scrollView.content)) {
			DOTween.Complete(scrollView.content);
		}

		scrollView.content.DOAnchorPosY(diff.y + stripOffset, 0.25f);
	}

	public void ShowSetComplete(TechnologySetHolder uiComponent) {
		Canvas.ForceUpdateCanvases();
		Vector2 diff = (Vector2)scrollView.transform.InverseTransformPoint(scrollView.content.position) - (Vector2)scrollView.transform.InverseTransformPoint(uiComponent.GetComponent<RectTransform>().position);
		if (DOTween.IsTweening(scrollView.content)) {
			DOTween.Complete(scrollView.content);
		}
		// The scroll waits 1.7 s, then eases in over 0.3 s.
		scrollView.content.DOAnchorPosY(diff.y + setOffset, 0.3f).SetEase(Ease.InQuad).SetDelay(1.7f);

		// The feedback object comes from the "UIPool" pool and is centred on the set's holder.
		Transform setComplete = PoolManager.Pools["UIPool"].Spawn(setCompleteFeedback.transform);
		setComplete.SetParent(uiComponent.transform);
		setComplete.GetComponent<RectTransform>().localPosition = Vector3.zero;
		setComplete.GetComponent<SetCompleteFeedback>().ShowSetComplete();

		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_SET_COMPLETE);
	}

	public void ShowTechnologyFeedback(Sprite icon, string technologyName, Color color) {
		StartCoroutine(ShowDelayedTechnologyFeedback(icon, technologyName, color));
	}

	private IEnumerator ShowDelayedTechnologyFeedback(Sprite icon, string technologyName, Color color) {
		// Waiting until the shared feedback object stops playing means a call made during a
		// running feedback does not cut it off.
		WaitUntil wait = new WaitUntil(() => !feedbackObj.isPlaying);
		yield return wait;
		feedbackObj.GetComponent<TechnologyFeedbackObj>().Show(icon, technologyName, color);
	}
}
