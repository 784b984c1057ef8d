using DG.Tweening;
using UnityEngine;

/// <summary>
/// Spirit bomb visual: a ball grows with taps, shrinks away at the end, and a white-out fade
/// triggers the blast and the reward.
/// </summary>
public class SpiritBombEffect : MonoBehaviour {

    [SerializeField]
    private ParticleSystem spiritBallEffect;
    [SerializeField]
    private ParticleSystem bombBlast;
    /// <summary>
    /// The maximum size the effect can grow to
    /// </summary>
    [SerializeField]
    private float maxScale = 2.3f;
    /// <summary>
    /// The amount of scale increased every time the player taps the screen
    /// </summary>
    [SerializeField]
    private float scaleAdddedPerTap = 0.005f;
    /// <summary>
    /// The speed at which the effect grows
    /// </summary>
    [SerializeField]
    private float scaleUpSpeed = 1f;
    /// <summary>
    /// The delay after which, the effect starts to fade
    /// </summary>
    [SerializeField]
    private float fadeStartDelay = 1.3f;
    /// <summary>
    /// The duration for which the screen fades in
    /// </summary>
    [SerializeField]
    private float fadeInDuration = .65f;
    /// <summary>
    /// The duration for which the screen stays faded
    /// </summary>
    [SerializeField]
    private float fadeHoldDuration = .15f;
    /// <summary>
    /// The duration for which the screen fades out
    /// </summary>
    [SerializeField]
    private float fadeOutDuration = .45f;

    private Vector3 defaultScale, defaultPosition;
    /// <summary>
    /// Vector3.zero means "no target". Update stops moving the scale toward a target, so a running
    /// DOScale tween can act on it instead.
    /// </summary>
    private Vector3 newScale = Vector3.zero;

    public Vector3 goldBallPosition {
        get { return spiritBallEffect.transform.position; }
    }

    private Tween tween;
    private float effectDuration;

    #region Unity Callbacks
    private void Awake () {
        defaultScale = spiritBallEffect.transform.localScale;
        spiritBallEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// MoveTowards changes the scale by at most scaleUpSpeed per second, which smooths the jumps
    /// from taps.
    /// </summary>
    private void Update () {
        //hack to interpolate scale manually
        if (newScale != Vector3.zero)
            spiritBallEffect.transform.localScale = Vector3.MoveTowards (spiritBallEffect.transform.localScale, newScale, scaleUpSpeed * Time.deltaTime);
    }
    #endregion


    /// <summary>
    /// Starts the spirit bomb effect, sets all the necessary values
    /// </summary>
    /// <param name="effectDur">The total duration of the effect</param>
    public void StartEffect (float effectDur) {
        spiritBallEffect.gameObject.SetActive (true);

        // Each new activation starts again from the scene's original scale.
        newScale = defaultScale;
        spiritBallEffect.transform.localScale = newScale;
        spiritBallEffect.Play (true);

        effectDuration = effectDur;
    }

    /// <summary>
    /// Ends the spirit bomb
    /// </summary>
    public void EndEffect () {
        // newScale is cleared so Update does not fight this shrink tween.
        spiritBallEffect.transform.DOScale (Vector3.zero, .15f).SetEase (Ease.Flash);
        newScale = Vector3.zero;
        // fadeStartDelay must be long enough for the 0.15 s shrink to finish before the white-out
        // begins.
        DOVirtual.DelayedCall (fadeStartDelay, Fade);
    }

    public void ChangeEffectState (bool newState) {
        if (newState) {
            spiritBallEffect.gameObject.SetActive (true);
            spiritBallEffect.Play (true);
        } else {
            spiritBallEffect.gameObject.SetActive (false);
            spiritBallEffect.Stop (true);
        }
    }

    /// <summary>
    /// Called when played taps the screen. Increases the scale.
    /// </summary>
    public void PlayerTapped () {
        //hack to interpolate scale manually
        newScale.x = Mathf.Clamp (newScale.x + scaleAdddedPerTap, defaultScale.x, maxScale);
        // Each axis is clamped to the range from its default scale up to maxScale, so taps never
        // shrink the ball and never grow it past the cap.
        newScale.y = Mathf.Clamp (newScale.y + scaleAdddedPerTap, defaultScale.y, maxScale);
        newScale.z = Mathf.Clamp (newScale.z + scaleAdddedPerTap, defaultScale.z, maxScale);

        // The ratio of CurrentEffectTime to effectDuration picks the sound. Above 0.6 plays
        // NOVA_1, above 0.3 plays NOVA_2, otherwise NOVA_3. If StartEffect has not run,
        // effectDuration is 0 and the division gives infinity or NaN.
        if ((float)Singleton<AbilityManager>.Instance.SpiritBombAbility.CurrentEffectTime / effectDuration > .6f) {
            Singleton<AudioManager>.Instance.PlaySFX (AudioConstants.SFX_ABILITY_NOVA_1);
        } else if ((float)Singleton<AbilityManager>.Instance.SpiritBombAbility.CurrentEffectTime / effectDuration > .3f) {
            Singleton<AudioManager>.Instance.PlaySFX (AudioConstants.SFX_ABILITY_NOVA_2);
        } else {
            Singleton<AudioManager>.Instance.PlaySFX (AudioConstants.SFX_ABILITY_NOVA_3);
        }
    }

    /// <summary>
    /// Called when the ability time has run out.
    /// Carries out and ending effects.
    /// </summary>
    private void OnEffectComplete () {
        // Runs from the white-out callbacks, so the blast shows while the screen is white.
        bombBlast.gameObject.SetActive (true);
        bombBlast.Play (true);
        // The blast object is hidden after a fixed 1 s, whatever the particle system's length.
        DOVirtual.DelayedCall (1f, HideBlast);

        spiritBallEffect.DOKill ();
        spiritBallEffect.Stop (true);
        spiritBallEffect.gameObject.SetActive (false);

        Singleton<AudioManager>.Instance.PlaySFX (AudioConstants.SFX_ABILITY_NOVA_EXPLOSION);
    }

    private void HideBlast () {
        bombBlast.Stop (true);
        bombBlast.gameObject.SetActive (false);
    }

    /// <summary>
    /// Fades the white screen, called after x seconds of ending the effect.
    /// </summary>
    private void Fade () {
        // The blast and the reward are handed to the white-out as callbacks, so they run at the
        // moment the fade reaches them.
        Singleton<GameManager>.Instance.WarpDriveObj.RegisterWhiteOutEvents (OnEffectComplete, Singleton<AbilityManager>.Instance.SpiritBombAbility.GiveReward);
        Singleton<GameManager>.Instance.WarpDriveObj.StartFade (fadeInDuration, fadeHoldDuration, fadeOutDuration);
    }

}
