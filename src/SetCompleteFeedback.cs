/*
 * Plays a delayed "set complete" flash and then returns the object to the UI pool. Both states
 * flicker in opposite phase, and the odd loop count leaves State_1 visible and State_2 hidden.
 */
using UnityEngine;
using DG.Tweening;


public class SetCompleteFeedback : MonoBehaviour
{

	[SerializeField]
	private CanvasGroup selfCanvas;
	[SerializeField]
	private CanvasGroup State_1;
	[SerializeField]
	private CanvasGroup State_2;

	public void ShowSetComplete() {
		selfCanvas.alpha = 0;
		State_1.alpha = 0;
		State_2.alpha = 1;

		selfCanvas.DOFade(1, 0.1f).SetDelay(2).OnComplete(() => {
			State_1.DOFade(1, 0.05f).SetLoops(5, LoopType.Yoyo).OnComplete(EffectComplete);
			State_2.DOFade(0, 0.05f).SetLoops(5, LoopType.Yoyo);
		});
	}

	void EffectComplete() {
		selfCanvas.DOFade(0, 1f).SetDelay(0.25f).OnComplete(() => {
			// The despawn happens only after the fade-out tween finishes.
			PathologicalGames.PoolManager.Pools["UIPool"].Despawn(this.transform);
		});
	}
}
