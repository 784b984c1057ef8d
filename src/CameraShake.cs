using UnityEngine;

/// <summary>
/// Jitters the camera around a rest position for a while, then returns it to that position.
/// </summary>
public class CameraShake : Singleton<CameraShake>
{
    /// <summary>
    /// The total duration for which the camera needs to shake
    /// </summary>
    public float TotalShakeDuration;
    /// <summary>
    /// The duration for which the camera shakes
    /// </summary>
    private float ShakeDuration;
    /// <summary>
    /// The amount of shaking
    /// </summary>
    public float ShakeAmount = 0.7f;
    /// <summary>
    /// The default shake amount value, after a change, we return back to this value
    /// </summary>
    private float defaultShakeValue;
    /// <summary>
    /// the original position of the game's camera
    /// </summary>
    private Vector3 OriginalPos;
    /// <summary>
    /// Whether the camera should shake or not
    /// </summary>
    private bool _isActive = true;

    /// <summary>
    /// Whether the camera should shake or not
    /// </summary>
    public bool isActive
    {
        get { return _isActive; }
    }

    #region Unity Callbacks
    // Use this for initialization
    void Awake () {
        defaultShakeValue = ShakeAmount;
    }

	void OnEnable () {
        // The rest position is recorded in world space but applied as localPosition. The two match
        // only while the camera has no moved parent.
        OriginalPos = transform.position;
	}
	
	void Update () {
        if (!_isActive)
            return;

        //Shake if required
        if (ShakeDuration > 0) {
            // Each frame picks a new random offset inside a sphere of radius ShakeAmount around
            // the rest position.
            transform.localPosition = OriginalPos + Random.insideUnitSphere * ShakeAmount;

            ShakeDuration -= Time.deltaTime;
        } else {
            // While idle, this branch snaps the camera back to its rest position every frame, and
            // the shake strength returns to its default.
            ShakeDuration = 0;
            transform.localPosition = OriginalPos;

            ShakeAmount = defaultShakeValue;
        }
	}
    #endregion

    /// <summary>
    /// Shakes the camera with given shake amount and shake duration values.
    /// </summary>
    /// <param name="newShakeAmt">The shake amount</param>
    /// <param name="shakeDur">The shake duration</param>
    public void ShakeCamera (float newShakeAmt = 0, float shakeDur = 0) {

        // A value of 0 means "use the default", so a shake of exactly 0 strength or 0 length
        // cannot be asked for.
        if (newShakeAmt == 0)
            ShakeAmount = defaultShakeValue;
        else
            ShakeAmount = newShakeAmt;

        if (shakeDur == 0)
            ShakeDuration = TotalShakeDuration;
        else
            ShakeDuration = shakeDur;
    }

    /// <summary>
    /// Disables the shake
    /// </summary>
    public void DisableShake () {
        // The camera is reset first so a shake in progress does not leave it offset.
        ShakeDuration = 0;
        transform.localPosition = OriginalPos;

        _isActive = false;
    }

    /// <summary>
    /// Enables the shake
    /// </summary>
    public void EnableShake () {
        _isActive = true;
        // The current position becomes the new rest point, so a camera moved while shaking was off
        // stays where it is.
        OriginalPos = transform.localPosition;
    }

    /// <summary>
    /// Sets the shake state based on the passed parameter
    /// </summary>
    /// <param name="newState">The new state</param>
    public void SetShakeState(bool newState)
    {
        // Unlike EnableShake, this does not capture a new rest position.
        _isActive = newState;
    }
}
