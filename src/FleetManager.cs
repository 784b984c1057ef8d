/*
 * Manages the player's allied fleet: its ships, their on-screen slots, their exhaust effects and
 * the fleet's damage total. Init runs once per entry in Ships. It builds a bonus entry and an
 * upgrade strip for each ship, then records the left and right slots from where the ships sit in
 * the scene. Load restores levels and perks, and SpawnUnlockedShips then adds every levelled ship,
 * putting ships on alternating sides. Awake must create the lists before Init, and Init must run
 * before SpawnUnlockedShips. Only ships added after SpawnUnlockedShips sets initDone get the
 * fly-in entry effect. Update runs two timers: one fires random exhaust bursts and the other
 * recomputes EffectiveDPS.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using HNGameScripts;
using System.Collections;
using GameScripts.Data;

/// <summary>
/// ArrangeFleet acts only on Left and Right; any other value does nothing there.
/// </summary>
public enum AllySide { Left, Right, ShipUpdate }

public class FleetManager : Singleton<FleetManager>, ISaveable
{
    public delegate void DPSCalculated();
	/// <summary>
	/// Raised at the end of every CalculateFleetDPS, once EffectiveDPS holds its new total.
	/// </summary>
	public DPSCalculated DPSCalculationEvent;

    public delegate void UnlockShip();
    public UnlockShip OnUnlockShipEvent;

	public delegate void UnlockShipUpgrade();
	public UnlockShipUpgrade OnUnlockShipUpgradeEvent;

    /// <summary>
    /// Init looks up each ship's data in shipData by ShipIndex, so each ship needs exactly one
    /// matching entry.
    /// </summary>
    public FleetShipConfig config;
    /// <summary>
    /// The order of this list matters. Save and Load use it as the save-slot order,
    /// GetGoldRequiredToUnlockNextShip uses it as the unlock order, and CalculateVisibleShipsInUI
    /// uses it as the UI order.
    /// </summary>
    public List<FleetShip> Ships;

    [SerializeField]
    private FleetUpgradeStrip fleetStripPrefab;
    [SerializeField]
    private Transform fleetShipHolder;
    [SerializeField]
    private GameObject lockOverlay;

    [SerializeField]
    private float ShipEntryEffectDuration = 1.5f;
    [SerializeField]
    private GameObject voidExhaustPrefab;
    [SerializeField]
    private GameObject arcaneExhaustPrefab;
    [SerializeField]
    private GameObject infernalExhaustPrefab;
    [SerializeField]
    private GameObject voidExhaustLoopPrefab;
    [SerializeField]
    private GameObject arcaneExhaustLoopPrefab;
    [SerializeField]
    private GameObject infernalExhaustLoopPrefab;
    [SerializeField]
    private ParticleSystem voidShipEntryEffect;
    [SerializeField]
    private ParticleSystem arcaneShipEntryEffect;
    [SerializeField]
    private ParticleSystem infernalShipEntryEffect;
    [SerializeField]
    private Transform ShipEntryStartPosition;
    [SerializeField]
    private AnimationCurve ShipEntryEasCurve;
    
    public Color VoidColor;
    public Color InfernalColor;
    public Color ArcaneColor;
    public Sprite perkMarker_Black;
    public Sprite perkMarker_White;
    
    [SerializeField]
    private float exhaustSpawnInterval;
    /// <summary>
    /// Counts up by frame time until it reaches exhaustSpawnInterval, then resets when a burst
    /// fires.
    /// </summary>
    private float exhaustTimer;
    private int exhaustCount;

    /// <summary>
    /// Slot i on each side is the i-th highest ship position on that side, taken from the scene
    /// placement in Init.
    /// </summary>
    private List<AllyPosition> leftPositions, rightPositions;
    private bool initDone;
    private List<FleetShip> leftShips;
    private List<FleetShip> rightShips;
    /// <summary>
    /// Stays -1 until a ship is added after initDone; it then holds the index of the most recently
    /// added ship.
    /// </summary>
    private int _newShipIndex = -1;
    /// <summary>
    /// Holds ships in the order they were added; the parity of its count picks the side for the
    /// next ship.
    /// </summary>
    private List<FleetShip> availableShips;
    
    private const string particlePool = "Particles";
    /// <summary>
    /// Holds the indices 0..n-1 into availableShips. It is shuffled so that each exhaust burst
    /// picks different ships.
    /// </summary>
    private List<int> shipIndices;

    public int unlockedShipsCount
    {
        get{return availableShips.Count;}
    }

    /// <summary>
    /// Sums the current level of every added ship; for example, levels 3, 5 and 1 give 9.
    /// </summary>
    public int CumulativeLevels
    {
        get 
        {
            int cumulative = 0;
            for (int i = 0, length = availableShips.Count; i < length; ++i)
            {
                cumulative += (int)availableShips[i].LevelData.CurrentLevel;
            }
            return cumulative;
        }
    }

	// dps to be used on the ui
	[HideInInspector]
	public double EffectiveDPS;

	/// <summary>
	/// This is the period of the DPS countdown in Update.
	/// </summary>
	public float DPSCalculationInterval;	// in seconds
	private float CurrentDPSCalculationInterval;

    public void Init()
    {
        int shipsLength = Ships.Count;
		for (int i = 0; i < shipsLength; ++i)
		{        
			// Single throws unless exactly one config entry has this ship's index.
			FleetShipData fsData = config.shipData.Where(a => a.shipIndex == Ships[i].ShipIndex).Single();
			GameManager.Instance.GameBonuses.FleetShipBonus.Add(Ships[i], new ShipSpecificBonuses());

			Ships[i].Init(fsData, config.CommonData);

			// configure FleetStrip
			GameObject fleetUpgradeObject = Instantiate(fleetStripPrefab.gameObject, Vector3.zero, Quaternion.identity, fleetShipHolder);
			// Keeps the strips in the same order as Ships.
			fleetUpgradeObject.transform.SetAsLastSibling();

			FleetUpgradeStrip fleetUpgradeStrip = fleetUpgradeObject.GetComponent<FleetUpgradeStrip>();

			// set the upgrade strip
			fleetUpgradeStrip.SetParams(Ships[i]);
			Ships[i].UIComponent = fleetUpgradeStrip;
		}

		// set ally positions for Left and Right side   
		List<FleetShip> leftSortedShips = Ships.Where(a => a.transform.position.x < 0).OrderByDescending(child => child.transform.position.y).ToList();
		foreach(FleetShip fsShip in leftSortedShips)
		{
			leftPositions.Add(new AllyPosition(fsShip.transform.position, fsShip.transform.rotation, fsShip.transform.localScale));
		}
		leftSortedShips.Clear();

		List<FleetShip> rightSortedShips = Ships.Where(a => a.transform.position.x > 0).OrderByDescending(child => child.transform.position.y).ToList();
		foreach(FleetShip fsShip in rightSortedShips)
		{
			rightPositions.Add(new AllyPosition(fsShip.transform.position, fsShip.transform.rotation, fsShip.transform.localScale));
		}

		exhaustTimer = 0f;
		exhaustCount = 0;

		// Starts the countdown at a full interval, so the first DPS recalculation waits one whole
		// period.
		CurrentDPSCalculationInterval = DPSCalculationInterval;

        // The fleet panel stays locked below player level 10. The level listener is attached only
        // in that case, and CheckOverlayUnlock removes it once level 10 is reached.
        if(GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel < 10)
        {
            SetLockedOverlay(true);
            GameManager.Instance.PlayerShipObject.LevelData.LevelChangedEvent += CheckOverlayUnlock;
        }
        else
        {
            SetLockedOverlay(false);
        }
    }

    private void CheckOverlayUnlock()
    {
        if(GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel >= 10)
        {
            GameManager.Instance.PlayerShipObject.LevelData.LevelChangedEvent -= CheckOverlayUnlock;
            SetLockedOverlay(false);
        }
    }

	/// <summary>
	/// Writes ship i into save slot i, so FleetShipSave needs at least as many slots as Ships.
	/// </summary>
	public void Save()
	{
		int shipsLength = Ships.Count;
		for (int i = 0; i < shipsLength; ++i)
		{
			FleetShipSaveData shipSaveData = new FleetShipSaveData();
			shipSaveData.ShipLevel = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.Encrypt((int)Ships[i].LevelData.CurrentLevel);
			shipSaveData.PerksUnlocked = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.Encrypt(Ships[i].unlockedPerks);

			Singleton<SaveHandler>.Instance.WorkingGameData.FleetShipSave[i] = shipSaveData;
		}
	}

	public void Load()
	{
		int shipsLength = Ships.Count;
		for (int i = 0; i < shipsLength; ++i)
		{
			// The decrypted value is the ship level. A negative value leaves that ship untouched.
			int saveIndex = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.Decrypt(Singleton<SaveHandler>.Instance.WorkingGameData.FleetShipSave[i].ShipLevel);
			if (saveIndex < 0)
				continue;

			Ships[i].LevelData.SetLevel(saveIndex);
			Ships[i].LevelData.ProcessLevels();

			int unlockedPerks = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.Decrypt(Singleton<SaveHandler>.Instance.WorkingGameData.FleetShipSave[i].PerksUnlocked);

			// Replays the perk unlocks one at a time, so the perks come back in their unlock
			// order.
			for (int j = 0; j < unlockedPerks; ++j)
			{
				Ships[i].UnlockNextPerk();
			}

			Ships[i].CheckState();
		}

		// From this point on, every gold change recomputes how many ships the UI shows.
		CurrencyManager.Instance.Gold.OnCurrencyChangedEvent += CalculateVisibleShipsInUI;
	}

	void Awake()
	{
		leftShips = new List<FleetShip>();
		rightShips = new List<FleetShip>();
		leftPositions = new List<AllyPosition>();
		rightPositions = new List<AllyPosition>();
		availableShips = new List<FleetShip>();
		shipIndices = new List<int>();
	}

    void Update()
	{
		// The frame that fires a burst adds no time. The next countdown therefore starts from 0.
		if (this.exhaustTimer >= this.exhaustSpawnInterval)
		{
			this.exhaustTimer = 0f;
			HandleExhausts();
		}
		else
		{
			this.exhaustTimer += Time.deltaTime;
		}

		// When the countdown drops to 0 or below, it restarts at the full interval and the DPS is
		// recalculated.
		CurrentDPSCalculationInterval -= Time.deltaTime;
		if (CurrentDPSCalculationInterval <= 0)
		{
			CurrentDPSCalculationInterval = DPSCalculationInterval;
            CalculateFleetDPS();
		}
	}

	public void CalculateFleetDPS()
	{
		EffectiveDPS = 0;

		if (availableShips == null)
		{
			return;
		}

		// Ships that are added but have not spawned add nothing to the total.
		for (int i = 0, length = availableShips.Count; i < length; i ++)
		{   
			if (availableShips[i].HasSpawned)
			{
				EffectiveDPS += (double)availableShips[i].GetCurrentShipDPS();	// need to cast thigns like this to convert all to double wheen doing additions
			}
		}
		
		if (DPSCalculationEvent != null)
		{
			DPSCalculationEvent();
		}
	}

	/// <summary>
	/// Adds only ships above level 0. initDone is still false during this loop, so these ships get
	/// no entry effect and _newShipIndex is left as it was.
	/// </summary>
	public void SpawnUnlockedShips()
	{
		// all FleetShip objects must be intialised before this function is called
		foreach(FleetShip fs in Ships)
		{
			if((int)fs.LevelData.CurrentLevel > 0)
			{
				AddToFleet(fs);
			}
		}

        initDone = true;
	}

	public void AddToFleet(FleetShip ship)
	{
		ship.Spawn();

        if (initDone)
        {
            _newShipIndex = ship.ShipIndex;
        }

		// The side alternates with the count before this add. With 0 ships so far the new ship
		// goes left, with 1 it goes right, with 2 left again, and so on.
		if(availableShips.Count % 2== 0)
        {
			leftShips.Add(ship);
			ArrangeFleet(AllySide.Left);
        }
        else
        {
			rightShips.Add(ship);
            ArrangeFleet(AllySide.Right);
		}

		// Records the index this ship is about to take in availableShips.
		shipIndices.Add(availableShips.Count);
        availableShips.Add(ship);

        if (ship.ShipIndex > _HighestShipIndex)
        {
            _HighestShipIndex = ship.ShipIndex;
        }
	}

	/// <summary>
	/// Resets each ship and empties the fleet lists. The slot positions, initDone and
	/// _HighestShipIndex are kept.
	/// </summary>
	public void Perform_PreResearch()
	{
		foreach (FleetShip fs in Ships)
		{
			fs.PerformResearch();
		}

		availableShips.Clear();
		leftShips.Clear();
		rightShips.Clear();
		shipIndices.Clear();

        _VisibleShipsInUI = 0;
        // Resetting maxVisibleShips to 1 lets the next visible-ship count shrink again.
        maxVisibleShips = 1;
	}

	public void Perform_PostResearch()
	{

	}

	public void Disappear()
	{
		foreach (FleetShip fs in Ships)
		{
			fs.Disappear();
		}
	}

	/// <summary>
	/// Re-sorts one side by descending ShipIndex, so higher-index ships take the upper slots. That
	/// side needs at least as many slots as ships.
	/// </summary>
	private void ArrangeFleet(AllySide side)
	{
		switch (side)
		{
			case AllySide.Left:
				leftShips = 
					leftShips.OrderByDescending(a => a.ShipIndex).ToList();

				for (int i = 0; i < leftShips.Count; i++)
				{
                    if(_newShipIndex == leftShips[i].ShipIndex)
                    {
                        ShowShipEntryEffect(leftShips[i], leftPositions[i].position, side);
                    }

					// The flag passed to SetPosition is true only for the sixth slot and below (i
					// > 4).
					leftShips[i].SetPosition(leftPositions[i], i > 4 ? true : false);
				}
				break;
			case AllySide.Right:
				rightShips =
					rightShips.OrderByDescending(a => a.ShipIndex).ToList();

				for (int i = 0; i < rightShips.Count; i++)
				{
                    if (_newShipIndex == rightShips[i].ShipIndex)
                    {
                        ShowShipEntryEffect(rightShips[i], rightPositions[i].position, side);
                    }

					rightShips[i].SetPosition(rightPositions[i], i > 4 ? true : false);
				}
				break;
			default:
				break;
		}
	}

    private void ShowShipEntryEffect(FleetShip ship, Vector3 targetPosition, AllySide side)
    {
        // Ships added during the initial spawn appear without this effect.
        if(!initDone)
        {
            return;
        }

        Transform effect = null;

        switch (ship.LevelData.Class)
        {
            case ShipClass.Arcane:
                effect = PoolManager.Pools[particlePool].Spawn(arcaneShipEntryEffect.transform);
                break;
            case ShipClass.Void:
                effect = PoolManager.Pools[particlePool].Spawn(voidShipEntryEffect.transform);
                break;
            case ShipClass.Infernal:
                effect = PoolManager.Pools[particlePool].Spawn(infernalShipEntryEffect.transform);
                break;
            default:
                break;
        }

        // For a left-side ship the effect starts 7 units right of the entry point; for a
        // right-side ship it starts 7 units left.
        effect.transform.position = ShipEntryStartPosition.position + ((side == AllySide.Left) ? Vector3.right : Vector3.left) * 7; // for the offscreen spawning, wont see the effect spawn this way
        effect.localScale = Vector3.one * 0.1f;
        effect.GetComponent<ParticleSystem>().Play(true);

        Vector3 middlePosition = (effect.transform.position + targetPosition) * 0.5f;

        // The Catmull-Rom path has three waypoints. The first is the midpoint, moved 3 units
        // further to the ship's side and 4 units down. The second is 1 unit below the target, and
        // the last is the target itself. When the path ends, CompleteEntryEffect runs.
        effect.DOPath(new Vector3[] { middlePosition - ((side == AllySide.Left) ? Vector3.right : Vector3.left) * 3 + Vector3.down * 4, targetPosition - ((side == AllySide.Left) ? Vector3.right : Vector3.left) * 0 + Vector3.down * 1, targetPosition}, ShipEntryEffectDuration, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(ShipEntryEasCurve).OnComplete(() =>
        {
            CompleteEntryEffect(ship, effect);
        });

        // The effect grows from 0.1 to full scale over the first 75% of the flight.
        effect.DOScale(Vector3.one, ShipEntryEffectDuration * 0.75f);

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_FLEET_SHIP_ENTRY);
    }

    public void CompleteEntryEffect(FleetShip ship, Transform effect)
    {
        // The ship is shown only when the effect reaches it. The effect returns to the pool 1
        // second later, and then the UI shows the ship's icon, name and colour.
        ship.Appear();

        PoolManager.Pools[particlePool].Despawn(effect.transform, 1f);

        Singleton<UIManager>.Instance.ShowFleetFeedback(ship._ui_Icon, Language.Get(ship.Name), ship.ShipColor);
    }

	public void FireAllExhausts()
	{
		for (int i = 0; i < availableShips.Count; i++)
		{
			Transform exhaust = null;
			switch (availableShips[i].LevelData.Class)
			{
				case ShipClass.Void:
					exhaust = PoolManager.Pools[particlePool].Spawn(voidExhaustLoopPrefab.transform);
					break;
				case ShipClass.Arcane:
					exhaust = PoolManager.Pools[particlePool].Spawn(arcaneExhaustLoopPrefab.transform);
					break;
				case ShipClass.Infernal:
					exhaust = PoolManager.Pools[particlePool].Spawn(infernalExhaustLoopPrefab.transform);
					break;
			}

			// The return to the pool is scheduled for 3.5 seconds before the exhaust is attached
			// to the ship.
			PoolManager.Pools[particlePool].Despawn(exhaust.transform, 3.50f);
			exhaust.transform.parent = availableShips[i].transform;
			exhaust.transform.position = availableShips[i].exhaustPosition;
			exhaust.transform.localScale = Vector3.one;
			exhaust.transform.rotation = availableShips[i].transform.rotation;
		}
	}

	private void HandleExhausts()
	{
		if(unlockedShipsCount == 0)
        {
			return;
        }

		// Picks about 60–80% of the ships. With 5 ships, Random.Range(3, 4) rounds to 3 or 4
		// bursts.
		exhaustCount = Mathf.RoundToInt(Random.Range(unlockedShipsCount * 0.6f, unlockedShipsCount * 0.8f));

		// After shuffling, the first exhaustCount entries are distinct indices, so no ship gets
		// two bursts in one round.
		shipIndices = shipIndices.Shuffle();

		float delay = 0f;

		for (int i = 0; i < exhaustCount; i++)
		{
			StartCoroutine(SpawnExhaust(availableShips[shipIndices[i]], delay));
			// The delays accumulate, so the bursts are staggered by 0.05 to 0.35 seconds each.
			delay += Random.Range(0.05f, 0.35f);
		}
	}

	private IEnumerator SpawnExhaust(FleetShip targetShip, float delay)
	{
		// A deactivated ship gets no exhaust; the coroutine ends after one frame.
		if (targetShip.deactivated)
		{
			yield return null;
		}
		else
		{
			WaitForSeconds wait = new WaitForSeconds(delay);

			yield return wait;
			Transform fleetExhaust = null;

			switch (targetShip.LevelData.Class)
			{
				case ShipClass.Void:
					fleetExhaust = PoolManager.Pools[particlePool].Spawn(voidExhaustPrefab.transform);
					break;
				case ShipClass.Arcane:
					fleetExhaust = PoolManager.Pools[particlePool].Spawn(arcaneExhaustPrefab.transform);
					break;
				case ShipClass.Infernal:
					fleetExhaust = PoolManager.Pools[particlePool].Spawn(infernalExhaustPrefab.transform);
					break;
			}

			// The exhaust is kept for 1.5 times its particle duration, so it can finish before it
			// returns to the pool.
			PoolManager.Pools[particlePool].Despawn(fleetExhaust.transform, fleetExhaust.GetComponent<ParticleSystem>().main.duration * 1.5f);
			fleetExhaust.transform.parent = targetShip.transform;
			fleetExhaust.transform.position = targetShip.exhaustPosition;
			fleetExhaust.transform.localScale = Vector3.one;
			fleetExhaust.transform.rotation = targetShip.transform.rotation;
		}
	}

    /// <summary>
    /// Assumes ships are unlocked in Ships order. It returns -1 once every ship has been added.
    /// </summary>
    public double GetGoldRequiredToUnlockNextShip()
    {
        if (availableShips.Count >= Ships.Count)
        {
            return -1;
        }

        return Ships[availableShips.Count].NextUpgradeCost;
    }

	public void DisableShips()
	{
		foreach (FleetShip fs in availableShips)
		{
			fs.DeActivateShip();
		}
	}

	public void EnableShips()
	{
		foreach (FleetShip fs in availableShips)
		{
			fs.ReActivateShip();
		}
	}

	public void MoveOutofScreen()
	{
		// Only the y position changes here. GetIn later tweens it back to 0 over 1 second and then
		// re-enables the ships.
		transform.position = new Vector3(transform.position.x, -4.5f, transform.position.z);
	}

	public void GetIn()
	{
		transform.DOMoveY(0f, 1f).OnComplete(EnableShips);
	}

	public int newShipIndex
	{
		get
		{
			return _newShipIndex;
		}
	}

	/// <summary>
	/// Always false while the lock overlay is shown. Otherwise it is true if any locked ship costs
	/// no more than the displayed gold.
	/// </summary>
	public bool NewShipAvailable
	{
		get
		{
			for (int i = 0; i < Ships.Count; ++i)
			{
				if (!lockOverlay.activeSelf 
					&& Ships[i].CurrentState == FleetShipState.Locked 
					&& Ships[i].NextUpgradeCost <= CurrencyManager.Instance.Gold.Visual)
				{
					return true;
				}
			}
			return false;
		}
	}

	// this assumes that we will never unlock any ships a special way... cant imagine how we would :\ 
	private int maxVisibleShips = 1;	// pevents shifting of fleet in UI. the ui wont ever be enlargeed
	/// <summary>
	/// Only ever raised, in AddToFleet; Perform_PreResearch leaves it as it is.
	/// </summary>
	private int _HighestShipIndex;
	private int _VisibleShipsInUI;

	public int highestShipIndex
	{
		get
		{
			return _HighestShipIndex;
		}
	}

	public int visibleShipsInUI
	{
		get
		{
			return _VisibleShipsInUI;
		}
	}

	/// <summary>
	/// Scans from the last ship back to the first. The first ship found that is either unlocked or
	/// affordable at index i sets the count to i + 2: the ships up to it plus one more. Example:
	/// ships 0–2 unlocked and ship 3 too expensive gives 4; if ship 3 is affordable, the result is
	/// 5.
	/// </summary>
	public void CalculateVisibleShipsInUI()
	{
		_VisibleShipsInUI = 1;

		for (int i = Ships.Count - 1; i >= 0; --i)
		{
			if (Ships[i].CurrentState == FleetShipState.Locked)
			{
				if (Ships[i].NextUpgradeCost <= CurrencyManager.Instance.Gold.Visual)
				{
					_VisibleShipsInUI = i + 2;
					break;
				}
			}
			else
			{
				_VisibleShipsInUI = i + 2;
				break;
			}
		}

		// reset the maximum visble ships counter. This is required as we get massive bonuses that increase NextUpgradeCost drastically.
		// without this the ship count in the UI will reduce and this would cause visual jerks
		if (_VisibleShipsInUI > maxVisibleShips)
		{
			// The count only ratchets upward, and it is capped at 30.
			maxVisibleShips = _VisibleShipsInUI;
		}
		else
		{
			_VisibleShipsInUI = maxVisibleShips;
		}

		// this is a default cap
		_VisibleShipsInUI = (_VisibleShipsInUI > 30) ? 30 : _VisibleShipsInUI;
	}

	public void DoWarp(float boostTargetY, float boostDuration, float scaleDelay)
	{
		// Applies to every configured ship, added or not.
		foreach (FleetShip fs in Ships)
		{
			fs.DoWarp(boostTargetY, boostDuration, scaleDelay);
		}
	}

	public void ResetAfterWarp()
	{
		foreach (FleetShip fs in Ships)
		{
			fs.ResetAfterWarp();
		}
	}

	public void SetLockedOverlay(bool state)
	{
		lockOverlay.SetActive(state);
	}
}
