/*
 * Runs three warp cinematics with DOTween: player and fleet flying out, a reverse warp in which
 * the player ship turns around, and the current enemy escaping. Each Begin method hides the
 * in-game UI, asks GameManager to pause on this component's behalf, starts timed tweens and marks
 * the warp active. Timed callbacks then open particle holes and call StartFade. When the screen is
 * covered, WhiteOut puts the ships back as recorded in Awake and fires one-shot callbacks;
 * FadeComplete fires its own one-shot callbacks, hides the effects, restores the fade durations
 * and releases the pause.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WarpDrive : MonoBehaviour
{
	public delegate void FadeCompleteCallback();
	public delegate void WhiteScreenCallback();

	[SerializeField]
	private ParticleSystem warpDrive;
	[SerializeField]
	private ParticleSystem warpHole;
	[SerializeField]
	private ParticleSystem warpDrive_bot;
	[SerializeField]
	private ParticleSystem researchWarpDrive;

	[SerializeField]
	private PlayerShip playerShip;
	[SerializeField]
	private FleetManager fleetShips;

	public GameObject stars;

	[SerializeField]
	private Image fadePanel;
	[SerializeField]
	private Image loadingImg;
	/// <summary>
	/// Target heights and durations for the forward warp; scaleDelay, warpHoleDelay, fadeDelay and
	/// sectorClrMsgDelay are offsets from the start of playerTweener.
	/// </summary>
	[SerializeField]
	private float playerTargetY = -0.18f;
	[SerializeField]
	private float fleetTargetY = 9f;
	[SerializeField]
	private float playerBoostTargetY = 10f;
	[SerializeField]
	private float playerReverseBoostTargetY = 10f;
	[SerializeField]
	private float fleetBoostTargetY = 9f;
	[SerializeField]
	private float shipMoveTime = 3f;
	[SerializeField]
	private float fleetMoveTime = 2f;
	[SerializeField]
	private float shipBoostTime = 0.25f;
	[SerializeField]
	private float fleetBoostTime = 0.2f;
	[SerializeField]
	private float scaleDelay = 3.33f;
	[SerializeField]
	private float fleetScaleDelay = 2f;
	[SerializeField]
	private float warpHoleDelay = 3.2f;
	[SerializeField]
	private float fadeDelay = 3.4f;
	[SerializeField]
	private float fadeInDuration = 0.65f;
	[SerializeField]
	private float fadeHoldDuration = 0.15f;
	[SerializeField]
	private float fadeOutDuration = 0.45f;
	[SerializeField]
	private float sectorClrMsgDelay = 3.5f;

	[SerializeField]
	private float enemyMidTargetY = 4f;
	[SerializeField]
	private float enemyBoostTargetY = 10f;
	[SerializeField]
	private float enemyMoveTime = 2f;
	[SerializeField]
	private float enemyBoostTime = 0.25f;
	[SerializeField]
	private float enemyScaleDelay = 2f;
	[SerializeField]
	private float enemyWarpDelay = 2f;
	[SerializeField]
	private float enemyFadeDelay = 2f;

	/// <summary>
	/// isReverse only makes the fade-out four times longer; showLoading decides whether StartFade
	/// also shows the loading image.
	/// </summary>
	private bool isReverse;
	private bool showLoading;

	private Vector3 defaultShipPos;
	private Vector3 defaultShipScale;

	private Vector3 defaultFleetPos;
	private Vector3 defaultFleetScale;

	private Vector3 defaultExhaustScale;

	/// <summary>
	/// Copies of the serialized fade durations, used to undo the one-off values set by
	/// StartFade(float, float, float).
	/// </summary>
	private float defaultFadeInDuration;
	private float defaultFadeHoldDuration;
	private float defaultFadeOutDuration;

	private Sequence playerTweener;
	private Sequence enemyTweener;

	private WhiteScreenCallback whiteoutEvent;
	/// <summary>
	/// Each multicast delegate is paired with a list of what was added to it, so exactly those
	/// callbacks can be removed after they fire.
	/// </summary>
	private List<WhiteScreenCallback> whiteOutEvents;
	private FadeCompleteCallback fadeCompleteEvent;
	private List<FadeCompleteCallback> fadeCompleteEvents;

	bool _isWarping;
	public bool isWarping => _isWarping;

	/// <summary>
	/// Records rest positions and scales before any warp moves them, and ResetShips writes them
	/// back. EnemyShipManager must already have its instance and enemy ship at this point.
	/// </summary>
	void Awake()
	{
		defaultShipPos = playerShip.transform.position;
		defaultShipScale = playerShip.transform.localScale;

		defaultFleetPos = fleetShips.transform.position;
		defaultFleetScale = fleetShips.transform.localScale;

		defaultFadeInDuration = fadeInDuration;
		defaultFadeHoldDuration = fadeHoldDuration;
		defaultFadeOutDuration = fadeOutDuration;

		defaultExhaustScale = Singleton<EnemyShipManager>.Instance.EnemyShipObject.exhaust.transform.localScale;

		fadeCompleteEvents = new List<FadeCompleteCallback> ();
		whiteOutEvents = new List<WhiteScreenCallback> ();
	}

	public void BeginWarp(bool sectorCleared = true)
	{
		Singleton<UIManager>.Instance.HideInGameUI(true, true);
		Singleton<BGManager>.Instance.StartIntroScroll();
		Singleton<BGManager>.Instance.BeginBlackOut();
		Singleton<GameManager>.Instance.RequestPause(this);

		stars.SetActive(false);

		playerShip.DeActivateShip();

		fleetShips.DisableShips();
		fleetShips.FireAllExhausts();

		playerTweener = DOTween.Sequence();
		playerTweener.Append(playerShip.transform.DOMoveY(playerTargetY, shipMoveTime));
		// With the initializer values the ship reaches playerTargetY at 3 s, waits 0.25 s and then
		// boosts for 0.25 s, while the Y stretch starts at 3.33 s.
		playerTweener.Append(playerShip.transform.DOMoveY(playerBoostTargetY, shipBoostTime).SetDelay(0.25f));

		playerTweener.Insert(scaleDelay, playerShip.transform.DOScaleY(1.5f, 0.167f));

		// These callbacks fire only while the sequence is alive; ResetShips kills it, so any
		// insert time that WhiteOut comes before is never reached.
		playerTweener.InsertCallback(warpHoleDelay, OpenWarpHole);
		playerTweener.InsertCallback(fadeDelay, StartFade);

		if (sectorCleared)
			playerTweener.InsertCallback(sectorClrMsgDelay, ShowSectorClearMsg);

		fleetShips.transform.DOMoveY(fleetTargetY, fleetMoveTime).OnComplete(StartFleetWarp);

		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_WARPDRIVE, 2f);

		_isWarping = true;
		isReverse = false;

		// Only a warp that follows a cleared sector shows the loading image during the fade.
		showLoading = sectorCleared;
	}

	public void BeginReverseWarp()
	{
		Singleton<UIManager>.Instance.HideInGameUI(true, false);
		Singleton<BGManager>.Instance.BeginBlackOut();

		stars.SetActive(false);

		Singleton<GameManager>.Instance.RequestPause(this);
		Singleton<EnemyShipManager>.Instance.ForceDestroyEnemy();

		playerShip.DeActivateShip();

		fleetShips.DisableShips();
		fleetShips.Disappear();

		// Timeline from this call with the default values: the move to y 0 ends at 2.25 s, the
		// shake runs from 2.725 s to 5.875 s, the 180° turn from 4.5 s to 5.75 s, the research
		// hole opens at 6 s and the fade starts at 8.725 s.
		DOVirtual.DelayedCall(6f, OpenResearchWarpHole);
		DOVirtual.DelayedCall(8.725f, StartFade);

		playerShip.transform.DOMoveY(0f, shipMoveTime * 0.75f)
		.OnComplete(delegate
			{
				Singleton<GameManager>.Instance.PlayerShipObject.ShowResearchEffect();
				playerShip.HideExhausts();
			});

		// LocalAxisAdd turns the ship 180° relative to its current rotation; ResetShips later sets
		// the rotation back to identity.
		playerShip.transform.DORotate(new Vector3(0f, 0f, 180f), 1.25f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetDelay(4.5f);

		playerShip.transform.DOShakePosition(3.15f, 0.05f, 75, 90, false, false).SetEase(Ease.OutExpo).SetDelay(2.725f)
		.OnComplete(delegate
			{
				Singleton<CameraShake>.Instance.ShakeCamera(0.2f, 0.75f);
				playerShip.ShowExhausts();

				// Replaces playerTweener so that ResetShips kills this boost sequence; by default
				// it climbs to 42% of the target over 1.25 s, then to the full height in 0.125 s.
				playerTweener = DOTween.Sequence();
				playerTweener.Append(playerShip.transform.DOMoveY(playerReverseBoostTargetY * 0.42f, shipBoostTime * 5).SetEase(Ease.Linear));
				playerTweener.Append(playerShip.transform.DOMoveY(playerReverseBoostTargetY, shipBoostTime * 0.5f).SetEase(Ease.Linear));
				playerTweener.Insert(2.4f, playerShip.transform.DOScaleY(1.5f, 0.167f));

				playerShip.partsParent.transform.DOShakePosition(3.15f, 0.125f, 75, 90, false, false);
			});

		_isWarping = true;
		isReverse = true;

		showLoading = true;
	}

	public void BeginEnemyWarp()
	{
		Singleton<UIManager>.Instance.HideInGameUI(true, true);
		Singleton<GameManager>.Instance.RequestPause(this);

		Singleton<EnemyShipManager>.Instance.EnemyShipObject.FireExhaust();

		DOVirtual.DelayedCall(enemyWarpDelay, OpenReverseWarpHole);
		DOVirtual.DelayedCall(enemyFadeDelay, StartFade);

		Singleton<CameraShake>.Instance.ShakeCamera(0.02f, enemyMoveTime * 0.8f);
		enemyTweener = DOTween.Sequence();
		enemyTweener.Append(Singleton<EnemyShipManager>.Instance.EnemyShipObject.transform.DOMoveY(enemyMidTargetY, enemyMoveTime)
		.OnComplete(delegate
			{
				Singleton<CameraShake>.Instance.ShakeCamera(0.5f, 0.6f);
				// Only the exhaust's Z scale is stretched; ResetShips restores the scale captured
				// in Awake and hides the exhaust.
				Singleton<EnemyShipManager>.Instance.EnemyShipObject.exhaust.transform.DOScaleZ(20f, 0.1f);
			}));
		enemyTweener.Append(Singleton<EnemyShipManager>.Instance.EnemyShipObject.transform.DOMoveY(enemyBoostTargetY, enemyBoostTime).SetEase(Ease.InOutExpo));
		enemyTweener.Insert(enemyScaleDelay, Singleton<EnemyShipManager>.Instance.EnemyShipObject.transform.DOScaleY(2f, 0.167f));
		enemyTweener.Insert(enemyScaleDelay, Singleton<EnemyShipManager>.Instance.EnemyShipObject.transform.DOScaleX(0.1f, 0.167f));

		// showLoading is not set here, so the fade keeps whatever value the previous warp or timed
		// fade left.
		_isWarping = true;
		isReverse = true;
	}

	private void StartFleetWarp()
	{
		fleetShips.DoWarp(fleetBoostTargetY, fleetBoostTime, fleetScaleDelay);
	}

	private void OpenWarpHole()
	{
		warpHole.gameObject.SetActive(true);
		warpDrive.gameObject.SetActive(true);

		warpHole.Play(true);
		warpDrive.Play(true);
	}

	/// <summary>
	/// Stops the research effect that the reverse warp shows after its first move; StartFade calls
	/// this on every fade.
	/// </summary>
	private void HideWarpHole()
	{
		playerShip.ResearchEffect.Stop(true);
		playerShip.ResearchEffect.gameObject.SetActive(false);
	}

	private void OpenReverseWarpHole()
	{
		warpDrive_bot.gameObject.SetActive(true);
		warpDrive_bot.Play(true);

		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_CINEMATIC_EXIT);
	}

	private void OpenResearchWarpHole()
	{
		researchWarpDrive.gameObject.SetActive(true);
		researchWarpDrive.Play(true);

		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_WARPDRIVE, 2f);
		Singleton<UIManager>.Instance.distMeter.StartReducingDistance();
		Singleton<BGManager>.Instance.EndBlackOut();
		Singleton<BGManager>.Instance.ReverseBoost();
	}

	public void StartFade()
	{
		// In the loading path the loading image starts fading 0.35 s after the panel, and its
		// completion triggers WhiteOut, so with the 0.65 s default the whiteout comes 1 s after
		// this call; otherwise the panel's own fade triggers it.
		if (showLoading) {
			fadePanel.gameObject.SetActive (true);
			fadePanel.DOFade(1f, fadeInDuration).SetEase (Ease.InQuad);

			loadingImg.gameObject.SetActive (true);
			loadingImg.DOFade (1f, fadeInDuration).SetEase (Ease.InQuad).SetDelay (0.35f).OnComplete (WhiteOut);

			ShowSectorLoadFeedback ();
		} else {
			fadePanel.gameObject.SetActive (true);
			fadePanel.DOFade (1f, fadeInDuration).SetEase (Ease.InQuad).OnComplete (WhiteOut);
		}

		HideWarpHole ();
	}

	/// <summary>
	/// Runs a fade with custom durations and no loading image; FadeComplete restores the durations
	/// saved in Awake.
	/// </summary>
	public void StartFade(float fadeIn, float fadeHold, float fadeOut)
	{
		fadeInDuration = fadeIn;
		fadeHoldDuration = fadeHold;
		fadeOutDuration = fadeOut;
		showLoading = false;

		StartFade ();
	}

	private void WhiteOut()
	{
		// The screen is fully covered here, so the ships are snapped back to their rest state out
		// of view.
		ResetShips();
		stars.SetActive(true);
		Singleton<BGManager>.Instance.EndBlackOut();

		if (whiteoutEvent != null)
			whiteoutEvent ();

		// Unsubscribes each callback registered since the last whiteout, so every registration
		// fires only once.
		foreach (var callback in whiteOutEvents) {
			whiteoutEvent -= callback;
		}
		whiteOutEvents.Clear ();

		// Reverse and enemy warps fade out four times slower, so 0.45 s becomes 1.8 s, both after
		// the hold delay. DOKill stops any fade-in still running on the loading image before it
		// fades out.
		fadePanel.DOFade(0f, isReverse ? fadeOutDuration * 4 : fadeOutDuration).SetEase(Ease.OutQuad).SetDelay(fadeHoldDuration).OnComplete(FadeComplete);
		loadingImg.DOKill ();
		loadingImg.DOFade (0f, fadeOutDuration).SetEase (Ease.OutQuad).SetDelay (fadeHoldDuration);
	}

	private void FadeComplete()
	{
		if (fadeCompleteEvent != null)
			fadeCompleteEvent ();

		foreach (var callback in fadeCompleteEvents) {
			fadeCompleteEvent -= callback;
		}
		fadeCompleteEvents.Clear ();

		fadePanel.gameObject.SetActive(false);
		loadingImg.gameObject.SetActive(false);

		warpHole.gameObject.SetActive(false);
		warpDrive.gameObject.SetActive(false);

		warpDrive_bot.gameObject.SetActive(false);

		researchWarpDrive.gameObject.SetActive(false);

		fadeInDuration = defaultFadeInDuration;
		fadeHoldDuration = defaultFadeHoldDuration;
		fadeOutDuration = defaultFadeOutDuration;

		// Releases the pause that each Begin method requested with this same component as its key.
		Singleton<GameManager>.Instance.StopPausing (this);

		_isWarping = false;
	}

	private void ShowSectorClearMsg()
	{
		Singleton<UIManager>.Instance.ShowFeedback(FeedbackType.SectorClear, string.Empty);
	}

	private void ShowSectorLoadFeedback()
	{
		Singleton<UIManager>.Instance.ShowSectorLoadFeedback(fadePanel.rectTransform);
	}

	private void ResetShips()
	{
		// Kill(false) stops the sequence without jumping to its end values, so it cannot later
		// overwrite the positions set next.
		playerTweener.Kill(false);

		playerShip.transform.position = defaultShipPos;
		playerShip.transform.localScale = defaultShipScale;
		playerShip.transform.rotation = Quaternion.identity;

		fleetShips.transform.position = defaultFleetPos;
		fleetShips.transform.localScale = defaultFleetScale;
		fleetShips.ResetAfterWarp();

		Singleton<EnemyShipManager>.Instance.EnemyShipObject.exhaust.transform.localScale = defaultExhaustScale;
		Singleton<EnemyShipManager>.Instance.EnemyShipObject.HideExhaust();
	}

	/// <summary>
	/// Each callback is added to the multicast delegate and to the list; adding the same one twice
	/// makes it run twice, and both copies are removed after firing.
	/// </summary>
	public void RegisterFadeCompleteEvents(params FadeCompleteCallback[] events)
	{
		foreach (var callback in events) {
			fadeCompleteEvent += callback;
			fadeCompleteEvents.Add (callback);
		}
	}

	public void RegisterWhiteOutEvents(params WhiteScreenCallback[] events)
	{
		foreach (var callback in events) {
			whiteoutEvent += callback;
			whiteOutEvents.Add (callback);
		}
	}
}
