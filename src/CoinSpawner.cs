using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using System;

/// <summary>
/// Main coin burst for enemy kills. It splits the gold into whole coin shares, lets coins be
/// tapped, and auto-collects them after a delay.
/// </summary>
public class CoinSpawner : Singleton<CoinSpawner> {
    /// <summary>
    /// The prefab of the gold coin.
    /// </summary>
    public GameObject coinPrefab;
    /// <summary>
    /// For future enhancements. Replace these sprites something else as required.
    /// </summary>
    public Sprite[] sprites;
    /// <summary>
    /// The distances for random spread of the coin on the X axis
    /// </summary>
    public Vector2 XDistanceLimits;
    /// <summary>
    /// The distances for random spread of the coin on the Y axis
    /// </summary>
    public Vector2 YDistanceLimits;
    /// <summary>
    /// VFX to play when a coin reaches the coin logo
    /// </summary>
    public ParticleSystem UICollectionEffect;
    /// <summary>
    /// The UI Image of the coin logo.
    /// </summary>
    public Transform uiEffectTarget;
    public bool GiveInstantGold;
    /// <summary>
    /// The duration after which the coins will be automatically tapped.
    /// </summary>
    public float autoCoinCollectTimerDuration = 1.2f;
    public int MaximumNumberOfCoins = 5;
    /// <summary>
    /// Whether to spread random distances from the current position or from the (0,0) world grid position.
    /// </summary>
    public bool spreadRelative = true;
    public List<CoinCollectible> ActiveCoins = new List<CoinCollectible> ();

    private ObscuredDouble GoldToDistribute;
    private double goldPerCoin;
    private ObscuredDouble goldForLastCoin;

    /// <summary>
    /// Spawns the coins in a certain spread and moves them to their location to begin auto-collection mode.
    /// </summary>
    /// <param name="goldToDistribute">The total amount of gold to be distributed among all the spawned coins.</param>
    /// <param name="explosionPoint">The position to spawn the coins from.</param>
    /// <param name="coins">The number of coins to be spawned</param>
    public void ExplodeFromPosition (double goldToDistribute, Vector3 explosionPoint, int coins = -1) {
        if (goldToDistribute <= 0) {
            return;
        }

        // The hidden balance is credited before any coins exist, so the gold is counted even if
        // the coins never arrive.
        Singleton<CurrencyManager>.Instance.Gold.IncrementHidden (goldToDistribute);

        if (GiveInstantGold) {
            // Instant mode shows the gold at once and spawns no coins.
            Singleton<CurrencyManager>.Instance.Gold.Sync ();
            return;
        }

        this.GoldToDistribute = goldToDistribute;

        // A negative coins argument means "use MaximumNumberOfCoins".
        int finalCoin = coins > -1 ? coins : MaximumNumberOfCoins;
        // The coin count is capped at the gold amount when there is less gold than coins. Gold of
        // 3 gives 3 coins; there is always at least one coin, so 0.5 gold gives one coin of 0.5.
        int realCoin = Math.Max (1, (this.GoldToDistribute > finalCoin) ? finalCoin : (int)this.GoldToDistribute);

        // Each coin gets the whole part of an even share, and the remainder goes to the last coin.
        // With 23 gold and 5 coins, four coins get 4 and the last gets 4 + 3 = 7.
        goldPerCoin = Math.Floor (this.GoldToDistribute / realCoin);
        goldForLastCoin = goldPerCoin + ((double)this.GoldToDistribute % realCoin);

        for (int CoinCount = 0; CoinCount < realCoin; CoinCount++) {

            float randomDelay = UnityEngine.Random.Range (0f, 0.1f);
            Transform o_coin = PoolManager.Pools["Coins"].Spawn (coinPrefab.transform);

            CoinCollectible CoinComp = o_coin.GetComponent<CoinCollectible>();
            // The scale is reset because pooled coins can come back with the random scale set by
            // the spirit bomb spawner.
            o_coin.localScale = coinPrefab.transform.localScale;

            //You can replace sprites with something else :)
            if (sprites.Length > 0) {
                CoinComp.GetComponent<SpriteRenderer> ().sprite = sprites[UnityEngine.Random.Range (0, sprites.Length)];
            }
            // Only the last coin carries the remainder, so the coin values add up to the total.
            CoinComp.Gold = ((CoinCount == realCoin - 1) ? goldForLastCoin : (ObscuredDouble)goldPerCoin);

            ActiveCoins.Add (CoinComp);
            o_coin.position = explosionPoint;
            // Linking the coin to this spawner lets taps reach OnCoinClicked and lets Despawn
            // remove it from ActiveCoins.
            CoinComp.spawner = this;
            CoinComp.coinClicked = false;

            Vector3 randomPoint;

            if (spreadRelative) {
                randomPoint = new Vector3 (UnityEngine.Random.Range (XDistanceLimits.x + explosionPoint.x, XDistanceLimits.y + explosionPoint.x), UnityEngine.Random.Range (YDistanceLimits.x + explosionPoint.y, 
                    YDistanceLimits.y + explosionPoint.y), 0.0f);
            } else {
                randomPoint = new Vector3 (UnityEngine.Random.Range (XDistanceLimits.x, XDistanceLimits.y), UnityEngine.Random.Range 
                    (YDistanceLimits.x, YDistanceLimits.y), 0.0f);
            }

            CoinComp.motionDriftingVelocity = randomPoint - CoinComp.transform.position;

            // Unlike the spirit bomb spawner, the travel time here is fixed at 1 s.
            o_coin.DOMove (randomPoint, 1f - randomDelay).SetDelay (randomDelay).SetEase (Ease.OutExpo).OnComplete (() => OnCoinStationary (CoinComp));
            o_coin.DORotate (new Vector3 (0f, 0f, UnityEngine.Random.Range (120, 360)), 1f - randomDelay, RotateMode.LocalAxisAdd).SetDelay (randomDelay).SetEase (Ease.OutSine);

            CoinComp.CoinRenderer.color = new Color (CoinComp.CoinRenderer.color.r, CoinComp.CoinRenderer.color.g, CoinComp.CoinRenderer.color.b, 0f);
            CoinComp.CoinRenderer.DOFade (1, 1f - randomDelay).SetEase (Ease.OutExpo).SetDelay (randomDelay);
        }

        // Each burst starts its own timer, so a later timer will also collect coins spawned by
        // earlier bursts.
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
    /// Called when a coin is collected.
    /// </summary>
    /// <param name="c">The script component of the collected coin.</param>
    public void OnCoinBeginCollect (CoinCollectible c) {
        c.isDrifting = false;
    }

    /// <summary>
    /// Used for spawning the coin explosion from the enemy ship
    /// </summary>
    /// <param name="goldToDistribute">The total amount of gold to be distributed amongst all the spawned coins</param>
    /// <param name="coins">The number of coins to spawn</param>
    public void Explode (double goldToDistribute, int coins = -1) {
        ExplodeFromPosition (goldToDistribute, Singleton<EnemyShipManager>.Instance.EnemyShipObject.transform.position, coins);
    }

    /// <summary>
    /// Used for spawning the coin explosion from the center of the screen, after destroying a boss
    /// </summary>
    /// <param name="goldToDistribute">The total amount of gold to be distributed amongst all the spawned coins</param>
    /// <param name="coins">The number of coins to spawn</param>
    public void ExplodeFromCenter (double goldToDistribute, int coins = -1) {
        ExplodeFromPosition (goldToDistribute, Vector3.zero, coins);
    }

    /// <summary>
    /// Called when a coin is clicked by the player.
    /// </summary>
    /// <param name="c">The script component of the clicked coin.</param>
    /// <param name="maxDelay">The maximum duration after which the coin will be collected.</param>
    public void OnCoinClicked (CoinCollectible c, float maxDelay = 0.5f) {
        c.coinClicked = true;

        float randomDelay = UnityEngine.Random.Range (0f, maxDelay);

        // The fade shortens by the delay so it ends about 0.5 s after the click. Drifting stops
        // when the delayed fade begins.
        c.CoinRenderer.DOFade (0, .5f - randomDelay).SetEase (Ease.Linear).SetDelay (randomDelay).OnPlay (() => {
            OnCoinBeginCollect (c);
        });

        c.transform.DOPath (new Vector3[] { c.transform.position + Vector3.up * 3, 
            Singleton<UIManager>.Instance.coinImage.transform.position }, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10)
            .SetDelay (randomDelay).OnComplete (() => OnCoinReached (c));

        // The UI flash plays when the coin is clicked, not when it reaches the icon.
        ShowUIEffect ();
    }

    /// <summary>
    /// Used to auto-collect the spawned coins, if a certain amount of time has passed
    /// </summary>
    public void ClickRemaining () {
        // Indexing up to the starting count is safe because clicked coins are removed only later,
        // when they arrive.
        for (int i = ActiveCoins.Count, j = 0; j < i; j++) {
            // A coin already tapped, or sent off by an earlier burst's timer, is on its way.
            if (ActiveCoins[j].coinClicked)
                continue;
            ActiveCoins[j].PlayVFX ();
            OnCoinClicked (ActiveCoins[j], 0.5f);
        }
    }

    /// <summary>
    /// Timer for auto-coin collection
    /// </summary>
    /// <returns>Required c# code snippet for a coroutine</returns>
    public IEnumerator Timer () {
        WaitForSeconds wait = new WaitForSeconds (autoCoinCollectTimerDuration);
        yield return wait;

        ClickRemaining ();
    }

    /// <summary>
    /// Called when a coin reaches the coin logo image in the UI
    /// </summary>
    /// <param name="c">The script component of the reached coin</param>
    public void OnCoinReached (CoinCollectible c) {
        c.CreditGold ();
        // Despawn removes the coin from ActiveCoins, so it must come before the count check below.
        c.Despawn ();

        if (ActiveCoins.Count == 0) {
            Singleton<CurrencyManager>.Instance.Gold.Sync ();
        }
    }

    /// <summary>
    /// Shows a UI effect when a coin reaches the coin logo image in the UI panel
    /// </summary>
    private void ShowUIEffect () {
        Transform effect = PoolManager.Pools["UIPool"].Spawn (UICollectionEffect.transform);
        effect.transform.position = uiEffectTarget.position;

        // The effect is returned to the pool half a second after its particle duration ends.
        PoolManager.Pools["UIPool"].Despawn (effect, effect.GetComponent<ParticleSystem> ().main.duration + 0.5f);
    }
}
