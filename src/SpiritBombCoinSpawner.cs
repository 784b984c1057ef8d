using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;

/// <summary>
/// Spawns a fixed number of equal-value coins for the spirit bomb reward. Its coins get a null
/// spawner, so taps on them are ignored and only the timer collects them.
/// </summary>
public class SpiritBombCoinSpawner : MonoBehaviour {
    /// <summary>
    /// The prefab of the gold coin.
    /// </summary>
    public GameObject coinPrefab;
    /// <summary>
    /// The number of coins to spawn.
    /// </summary>
    public int numberOfCoins = 5;
    /// <summary>
    /// The distances for random spread of the coin on the X axis
    /// </summary>
    public Vector2 XDistanceLimits;
    /// <summary>
    /// The distances for random spread of the coin on the Y axis
    /// </summary>
    public Vector2 YDistanceLimits;
    /// <summary>
    /// The duration the coins will take to travel to the target location.
    /// </summary>
    public float coinTravelDuration = 1f;
    /// <summary>
    /// The min value of the random scale factor to be applied on the coin.
    /// </summary>
    public float minScale;
    /// <summary>
    /// The max value of the random scale factor to be applied on the coin.
    /// </summary>
    public float maxScale;
    /// <summary>
    /// The duration after which the coins will be automatically tapped.
    /// </summary>
    public float autoCoinCollectTimerDuration = 1.2f;
    /// <summary>
    /// Whether to spread random distances from the current position or from the (0,0) world grid position.
    /// </summary>
    public bool spreadRelative = true;
    /// <summary>
    /// Total gold for the current burst, kept in an obscured type so it is harder to edit in
    /// memory.
    /// </summary>
    private ObscuredDouble GoldToDistribute;
    /// <summary>
    /// Coins still travelling or drifting. Gold is synced once this list empties.
    /// </summary>
    private List<CoinCollectible> ActiveCoins = new List<CoinCollectible> ();

    /// <summary>
    /// Spawns the coins in a certain spread and moves them to their location to begin auto-collection mode.
    /// </summary>
    /// <param name="goldToDistribute">The total amount of gold to be distributed among all the spawned coins.</param>
    /// <param name="explosionPoint">The position to spawn the coins from.</param>
    public void ExplodeFromPosition (double goldToDistribute, Vector3 explosionPoint) {
        // A zero or negative reward spawns nothing and starts no timer.
        if (goldToDistribute <= 0) {
            return;
        }

        // The gold is added to the hidden balance right away. The coins only move the visible
        // counter up as each one arrives.
        this.GoldToDistribute = goldToDistribute;
        Singleton<CurrencyManager>.Instance.Gold.IncrementHidden (this.GoldToDistribute);

        for (int CoinCount = 0; CoinCount < numberOfCoins; CoinCount++) {

            float randomDelay = Random.Range (0f, 0.1f);
            Transform o_coin = PoolManager.Pools["Coins"].Spawn (coinPrefab.transform);
            
            CoinCollectible CoinComp = o_coin.GetComponent<CoinCollectible> ();
            // Every coin holds an equal share, for example 100 gold over 5 coins gives 20 each.
            // The shares are not rounded.
            CoinComp.Gold = (ObscuredDouble)((double)(this.GoldToDistribute) * (1f / numberOfCoins));
            ActiveCoins.Add (CoinComp);
            o_coin.position = explosionPoint;
            // A null spawner makes CoinCollectible.ScreenTapped return early, so these coins never
            // react to taps.
            CoinComp.spawner = null;
            // Pooled coins can come back still marked as clicked, so the flag is reset on every
            // spawn.
            CoinComp.coinClicked = false;

            o_coin.localScale = Vector3.one * Random.Range	(minScale, maxScale);

            Vector3 randomPoint;

            if (spreadRelative) {
                randomPoint = new Vector3 (Random.Range (XDistanceLimits.x + explosionPoint.x, XDistanceLimits.y + explosionPoint.x), Random.Range (YDistanceLimits.x + explosionPoint.y, 
                    YDistanceLimits.y + explosionPoint.y), 0.0f);
            } else {
                randomPoint = new Vector3 (Random.Range (XDistanceLimits.x, XDistanceLimits.y), Random.Range 
                    (YDistanceLimits.x, YDistanceLimits.y), 0.0f);
            }

            // The drift direction points outward from the burst point, so a resting coin keeps
            // moving away from where it started.
            CoinComp.motionDriftingVelocity = randomPoint - CoinComp.transform.position;

            // The travel time is shortened by the delay so every coin lands near
            // coinTravelDuration. When the tween ends the coin starts drifting.
            o_coin.DOMove (randomPoint, coinTravelDuration - randomDelay).SetDelay (randomDelay).SetEase (Ease.OutExpo).OnComplete (() => OnCoinStationary (CoinComp));
            o_coin.DORotate (new Vector3 (0f, 0f, Random.Range (120, 360)), 1f - randomDelay, RotateMode.LocalAxisAdd).SetDelay (randomDelay).SetEase (Ease.OutSine);

            // The coin starts fully transparent and fades in during its flight.
            CoinComp.CoinRenderer.color = new Color (CoinComp.CoinRenderer.color.r, CoinComp.CoinRenderer.color.g, CoinComp.CoinRenderer.color.b, 0f);
            CoinComp.CoinRenderer.DOFade (1, 1f - randomDelay).SetEase (Ease.OutExpo).SetDelay (randomDelay);
        }

        // Every call starts its own timer, so overlapping bursts each collect all the coins active
        // and not yet on their way when they fire.
        StartCoroutine (Timer ());
    }

    /// <summary>
    /// Called when a coin has reached its resting place.
    /// </summary>
    /// <param name="c">The script component of the resting coin.</param>
    public void OnCoinStationary (CoinCollectible c) {
        c.isDrifting = true;
    }

    /// <summary>
    /// Called when a coin begins to be collected.
    /// </summary>
    /// <param name="c">The script component of the collected coin.</param>
    public void OnCoinBeginCollect (CoinCollectible c) {
        c.isDrifting = false;
    }

    /// <summary>
    /// Called when a coin is clicked by the player.
    /// </summary>
    /// <param name="c">The script component of the clicked coin.</param>
    /// <param name="maxDelay">The maximum duration after which the coin will be collected.</param>
    public void OnCoinClicked (CoinCollectible c, float maxDelay = 0.5f) {
        // Marks the coin as taken so a later tap does not start a second flight.
        c.coinClicked = true;

        float randomDelay = Random.Range (0f, maxDelay);

        // The fade shortens by the delay so it ends about 0.5 s after the click. OnPlay stops
        // drifting only when the delayed fade really starts.
        c.CoinRenderer.DOFade (0, .5f - randomDelay).SetEase (Ease.Linear).SetDelay (randomDelay).OnPlay (() => {
            OnCoinBeginCollect (c);
        });

        // The coin arcs through a point 3 units above itself and ends at the UI coin icon. The
        // icon position is read once, when the click happens.
        c.transform.DOPath (new Vector3[] { c.transform.position + Vector3.up * 3, 
            Singleton<UIManager>.Instance.coinImage.transform.position }, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10)
            .SetDelay (randomDelay).OnComplete (() => OnCoinReached (c));
    }

    /// <summary>
    /// Called when all the coins are clicked after a certain delay.
    /// </summary>
    public void ClickRemaining () {
        // foreach over ActiveCoins is safe here because coins leave the list later, in
        // OnCoinReached, after their tweens finish.
        foreach (CoinCollectible c in ActiveCoins) {
            // A coin already tapped, or sent off by an earlier burst's timer, is on its way.
            if (c.coinClicked)
                continue;
            c.PlayVFX ();
            OnCoinClicked (c, 0.5f);
        }
    }

    /// <summary>
    /// Waits for a certain duration to automatically collect the spawned coins.
    /// </summary>
    /// <returns>Required code snippet.</returns>
    public IEnumerator Timer () {
        // The wait is measured in scaled time, so a paused timeScale holds off auto-collection.
        WaitForSeconds wait = new WaitForSeconds (autoCoinCollectTimerDuration);
        yield return wait;

        ClickRemaining ();
    }

    /// <summary>
    /// Called when a coin reaches the UI coin logo.
    /// </summary>
    /// <param name="c">The script component of the clicked coin.</param>
    public void OnCoinReached (CoinCollectible c) {
        c.CreditGold ();
        // The coin is despawned straight to the pool. spawner is null here, so
        // CoinCollectible.Despawn would not work.
        PoolManager.Pools["Coins"].Despawn (c.transform);
        ActiveCoins.Remove (c);

        // After the last coin lands, the visible gold is synced to the hidden balance so both show
        // the same value.
        if (ActiveCoins.Count == 0) {
            Singleton<CurrencyManager>.Instance.Gold.Sync ();
        }
    }
}
