using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Crystal twin of CoinSpawner: bursts a crystal reward into a few pieces that can be tapped and
/// are auto-collected after a delay, each piece adding its share to the visible crystal counter.
/// </summary>
public class CrystalSpawner : Singleton<CrystalSpawner>
{
    /// <summary>
    /// One crystal piece; it flies to the target and adds Amount to the visible counter.
    /// </summary>
    private class CrystalPiece
    {
        public Transform transform;
        public int Amount;
        public Vector3 Target;
        public bool Clicked;
        public bool IsDrifting;
    }

    /// <summary>
    /// The prefab of one crystal.
    /// </summary>
    public GameObject crystalPrefab;
    /// <summary>
    /// The distances for random spread of the crystals on the X axis
    /// </summary>
    public Vector2 XDistanceLimits = new Vector2(-1.5f, 1.5f);
    /// <summary>
    /// The distances for random spread of the crystals on the Y axis
    /// </summary>
    public Vector2 YDistanceLimits = new Vector2(-1.5f, 1.5f);
    /// <summary>
    /// Where the crystals fly to when no target is given, e.g. the crystal counter.
    /// </summary>
    public Transform uiEffectTarget;
    public bool GiveInstantCrystals;
    /// <summary>
    /// The duration after which the crystals will be automatically tapped.
    /// </summary>
    public float autoCollectTimerDuration = 1.2f;
    public int MaximumNumberOfCrystals = 5;
    /// <summary>
    /// A tap this close to a resting crystal collects it.
    /// </summary>
    public float CollectionDistance = 1f;
    /// <summary>
    /// Resting crystals drift downwards at this speed.
    /// </summary>
    public Vector3 worldDriftingVelocity = Vector3.down * 0.2f;
    /// <summary>
    /// Whether to spread random distances from the current position or from the (0,0) world grid position.
    /// </summary>
    public bool spreadRelative = true;

    private readonly List<CrystalPiece> ActiveCrystals = new List<CrystalPiece>();

    private void Awake()
    {
        Singleton<InputHandler>.Instance.OnScreenTappedEvent += ScreenTapped;
    }

    /// <summary>
    /// Credits the crystals at once and bursts them from explosionPoint towards the default target.
    /// </summary>
    public void ExplodeFromPosition(int crystalsToDistribute, Vector3 explosionPoint)
    {
        ExplodeFromPosition(crystalsToDistribute, explosionPoint, DefaultTarget, false);
    }

    public void ExplodeFromPosition(int crystalsToDistribute, Vector3 explosionPoint, Vector3 target)
    {
        ExplodeFromPosition(crystalsToDistribute, explosionPoint, target, false);
    }

    /// <summary>
    /// Spawns the crystals in a spread and lets them rest until tapped or auto-collected; with
    /// collectAtOnce (a reward claimed inside a menu, where taps do not reach the game) they fly
    /// to the target as soon as the spread ends.
    /// </summary>
    public void ExplodeFromPosition(int crystalsToDistribute, Vector3 explosionPoint, Vector3 target, bool collectAtOnce)
    {
        if (crystalsToDistribute <= 0)
        {
            return;
        }

        // The hidden balance is credited before any crystal exists, so the reward is counted even
        // if the crystals never arrive.
        Singleton<CurrencyManager>.Instance.Crystals.IncrementHidden(crystalsToDistribute);

        if (GiveInstantCrystals || crystalPrefab == null)
        {
            Singleton<CurrencyManager>.Instance.Crystals.Sync();
            return;
        }

        // Fewer crystals than pieces gives one piece per crystal; the last piece takes the
        // remainder, e.g. 23 over 5 pieces gives 4, 4, 4, 4 and 7.
        int pieces = Mathf.Min(MaximumNumberOfCrystals, crystalsToDistribute);
        int perPiece = crystalsToDistribute / pieces;
        int forLastPiece = perPiece + crystalsToDistribute % pieces;

        for (int i = 0; i < pieces; i++)
        {
            float randomDelay = Random.Range(0f, 0.1f);
            GameObject crystal = Instantiate(crystalPrefab, explosionPoint, Quaternion.identity);
            crystal.SetActive(true);

            var piece = new CrystalPiece
            {
                transform = crystal.transform,
                Amount = i == pieces - 1 ? forLastPiece : perPiece,
                Target = target
            };
            ActiveCrystals.Add(piece);

            Vector3 randomPoint;
            if (spreadRelative)
            {
                randomPoint = new Vector3(Random.Range(XDistanceLimits.x + explosionPoint.x, XDistanceLimits.y + explosionPoint.x),
                    Random.Range(YDistanceLimits.x + explosionPoint.y, YDistanceLimits.y + explosionPoint.y), 0f);
            }
            else
            {
                randomPoint = new Vector3(Random.Range(XDistanceLimits.x, XDistanceLimits.y),
                    Random.Range(YDistanceLimits.x, YDistanceLimits.y), 0f);
            }

            piece.transform.DOMove(randomPoint, 1f - randomDelay).SetDelay(randomDelay).SetEase(Ease.OutExpo)
                .OnComplete(() => OnCrystalStationary(piece, collectAtOnce));
        }

        if (!collectAtOnce)
        {
            // Each burst starts its own timer, which also collects crystals left from earlier
            // bursts.
            StartCoroutine(Timer());
        }
    }

    /// <summary>
    /// Bursts the crystals from the enemy ship.
    /// </summary>
    public void Explode(int crystalsToDistribute)
    {
        ExplodeFromPosition(crystalsToDistribute, Singleton<EnemyShipManager>.Instance.EnemyShipObject.transform.position);
    }

    private Vector3 DefaultTarget
    {
        get { return uiEffectTarget != null ? uiEffectTarget.position : Vector3.zero; }
    }

    private void Update()
    {
        for (int i = 0; i < ActiveCrystals.Count; i++)
        {
            if (ActiveCrystals[i].IsDrifting)
            {
                ActiveCrystals[i].transform.Translate(worldDriftingVelocity * Time.deltaTime, Space.World);
            }
        }
    }

    private void OnCrystalStationary(CrystalPiece piece, bool collectAtOnce)
    {
        if (collectAtOnce)
        {
            OnCrystalClicked(piece, 0.3f);
            return;
        }

        piece.IsDrifting = !piece.Clicked;
    }

    private void ScreenTapped(Vector3 tapPos)
    {
        // Copied, since a collected crystal leaves the list when it arrives.
        foreach (var piece in ActiveCrystals.ToArray())
        {
            if (!piece.Clicked && Vector3.Distance(piece.transform.position, tapPos) <= CollectionDistance)
            {
                OnCrystalClicked(piece, 0f);
            }
        }
    }

    private void OnCrystalClicked(CrystalPiece piece, float maxDelay)
    {
        if (piece.Clicked)
        {
            return;
        }

        piece.Clicked = true;
        piece.IsDrifting = false;

        float randomDelay = Random.Range(0f, maxDelay);
        piece.transform.DOKill();
        piece.transform.DOMove(piece.Target, 0.5f).SetDelay(randomDelay).SetEase(Ease.InQuad)
            .OnComplete(() => OnCrystalReached(piece));
    }

    /// <summary>
    /// Auto-collects every crystal still resting.
    /// </summary>
    public void ClickRemaining()
    {
        foreach (var piece in ActiveCrystals.ToArray())
        {
            OnCrystalClicked(piece, 0.5f);
        }
    }

    public IEnumerator Timer()
    {
        WaitForSeconds wait = new WaitForSeconds(autoCollectTimerDuration);
        yield return wait;

        ClickRemaining();
    }

    private void OnCrystalReached(CrystalPiece piece)
    {
        Singleton<CurrencyManager>.Instance.Crystals.IncrementVisual(piece.Amount);
        ActiveCrystals.Remove(piece);
        Destroy(piece.transform.gameObject);

        if (ActiveCrystals.Count == 0)
        {
            Singleton<CurrencyManager>.Instance.Crystals.Sync();
        }
    }
}
