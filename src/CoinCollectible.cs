/*
 * A pooled gold coin that listens for screen taps from Awake onward and, while its spawner still
 * lists it as active and it is not yet clicked, hands itself to that spawner for collection when a
 * tap lands within CollectionDistance. While isDrifting is set, Update slides it along two
 * velocities and spins it. Despawn returns it to the "Coins" pool, drops it from the spawner's
 * list and clears spawner, so later taps ignore it; CreditGold adds its Gold to the visible
 * counter.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class CoinCollectible : MonoBehaviour {

    public float CollectionDistance;
    public Vector3 worldDriftingVelocity = Vector3.down;
    public float motionDriftSpeed = 1f;
    public bool normalizeMotionDriftVelocity = true;
    public Vector3 driftRotationSpeed = Vector3.zero;
    /// <summary>
    /// when pressed, coin would fly to the counter
    /// </summary>
    [HideInInspector]
    public CoinSpawner spawner;
    [SerializeField]
    private ParticleSystem ps;

    private SpriteRenderer _coinRenderer;

    public bool coinClicked, isDrifting;
    public ObscuredDouble Gold;
    public Vector3 motionDriftingVelocity;

    public SpriteRenderer CoinRenderer {
        get {
            if (!_coinRenderer) {
                _coinRenderer = GetComponent<SpriteRenderer> ();
            }
            return _coinRenderer;
        }
        set { _coinRenderer = value; }
    }

    void Awake () {
        Singleton<InputHandler>.Instance.OnScreenTappedEvent += ScreenTapped;
    }

    public void Update () {
        if (isDrifting) {

            transform.Translate (worldDriftingVelocity * Time.deltaTime, Space.World);


            // Normalizing keeps the speed at motionDriftSpeed whatever the aim distance: a
            // velocity of (3,4,0) at speed 1 moves 1 unit per second, while the raw vector would
            // move 5.
            if (normalizeMotionDriftVelocity) {
                transform.Translate (motionDriftingVelocity.normalized * Time.deltaTime * motionDriftSpeed, Space.World);
            } else {
                transform.Translate (motionDriftingVelocity * Time.deltaTime * motionDriftSpeed, Space.World);
            }

            transform.Rotate (driftRotationSpeed * Time.deltaTime);
        }
    }

    #region Input Handling

    /// <summary>
    /// When user taps the screen, find out if the coin is clicked.
    /// If it is, play the vfx.
    /// </summary>
    private void ScreenTapped (Vector3 tapPos) {
        if (spawner == null) {
            return;
        }

        if (coinClicked) {
            return;
        }

        // The zero delay passed below makes a tapped coin start flying at once, unlike the random
        // delay of auto-collection.
        if (spawner.ActiveCoins.Contains (this)) {
            if (Vector3.Distance (transform.position, tapPos) <= CollectionDistance) {
                spawner.OnCoinClicked (this, 0);
                PlayVFX ();
            }
        }
    }

    public void PlayVFX () {
        ps.Play (true);
    }

    #endregion

    public void Despawn () {
        // The pool check means only the first of repeated Despawn calls removes the coin.
        if (PathologicalGames.PoolManager.Pools["Coins"].IsSpawned (transform)) {
            PathologicalGames.PoolManager.Pools["Coins"].Despawn (transform);
            spawner.ActiveCoins.Remove (this);
            spawner = null;
        }
    }

    public void CreditGold () {
        Singleton<CurrencyManager>.Instance.Gold.IncrementVisual(Gold);
    }
}
