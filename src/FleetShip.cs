/*
 * Drives one ally ship: its level, its milestone perks, its state, its timed firing and its warp
 * and position tweens. Init copies the ship data, builds Perks, hooks Recalculate and CheckState
 * to level changes and sets up LevelData and ShootingData. Init also fetches the SpaceFloat, so it
 * must run before Spawn, SetPosition or any activation call. Each frame Update adds to the
 * cooldown until the interval AttackSpeedVariance / AttacksPerSecond passes, then Shoot fires with
 * a critical roll and TriggerCooldown restarts the wait. Costs come from geometric compounding of
 * LevelData's base cost and coefficient, and PerformResearch clears perks, sets the level to 0 and
 * despawns.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using ConstantsContainer;
using UI;
using EnhancedUI.EnhancedScroller;
using CodeStage.AntiCheat.ObscuredTypes;

public class FleetShip : BaseShip
{
	//Init, configing
	#region Init, Configuration
	public int ShipIndex;
	public SpriteRenderer RenderData;
	public ShootingInfo ShootingData;
	public AllyLevelInfo LevelData;

	public List<FleetShipUpgradePerk> Perks;

	public FleetUpgradeStrip UIComponent;

	[SerializeField]
	Sprite darkTexture;
	Sprite defaultTexture;

	/// <summary>
	/// Warp sequence; DoWarp completes a playing one before it builds a new one, and ResetAfterWarp
	/// kills it.
	/// </summary>
	Sequence fleetTweener;

	public FleetShipState CurrentState
	{
		get { return _currentState; }
		set { _currentState = value; }
	}
	private FleetShipState _currentState;
	/// <summary>
	/// Counts perks unlocked by UnlockNextPerk; PerformResearch resets it to 0.
	/// </summary>
	private int _unlockedPerks;
	public int unlockedPerks
	{
		get { return _unlockedPerks; }
	}

	
	#endregion

	
	#region Defense
	public float BaseAttacksPerSecond;
	/// <summary>
	/// Scales the shot interval; Init picks 0–2 so that first shots stagger, and each shot then
	/// picks 0.9–1.1.
	/// </summary>
	public float AttackSpeedVariance;
	
	#endregion
	
	//Attack
	#region Attack
	public float CurrentCooldown;
	public bool deactivated;
	public bool CanShoot;
	public bool StopFiring;

	/// <summary>
	/// Only Void and Arcane are matched; any other class, Infernal included, gets InfernalColor.
	/// </summary>
	public Color ShipColor
	{
		get
		{
			if (LevelData.Class == ShipClass.Void)
				return Singleton<FleetManager>.Instance.VoidColor;
			else if (LevelData.Class == ShipClass.Arcane)
				return Singleton<FleetManager>.Instance.ArcaneColor;
			else 
				return Singleton<FleetManager>.Instance.InfernalColor;
		}
	}
	public ShipSpecificBonuses Bonus
	{
		get
		{
			return Singleton<GameManager>.Instance.GameBonuses.FleetShipBonus[this];
		}
	}
	/// <summary>
	/// Modifiers are added, not multiplied: base 1, bonus 1, class 0.2 and global 0.1 give 1 × 2.3
	/// = 2.3 attacks per second.
	/// </summary>
	public float AttacksPerSecond   //attack per second jadi base + bonus yang diambil dari gamebonus (global ship property scriptable object, baru kepanggil di gamemanager) dan gamevariables
	{
		get
		{
			float attackSpeedModifier = Bonus.BonusAttackSpeed;
            
			switch (LevelData.Class)
            {
				case ShipClass.Arcane:
					attackSpeedModifier += Singleton<GameManager>.Instance.GameVariables.ClassASMultiplierArcane;
					break;
				case ShipClass.Void:
					attackSpeedModifier += Singleton<GameManager>.Instance.GameVariables.ClassASMultiplierVoid;
					break;
				case ShipClass.Infernal:
					attackSpeedModifier += Singleton<GameManager>.Instance.GameVariables.ClassASMultiplierInfernal;
					break;
			}

			attackSpeedModifier += Singleton<GameManager>.Instance.GameVariables.AllASMultiplier;

			return BaseAttacksPerSecond * attackSpeedModifier;
		}
	}
	#endregion
	
	//Info
	#region Info
	public string Name
	{
		get { return _name; }
	}
	private string _name;
	public string Description
	{
		get { return _description; }
	}
	private string _description;
	public Sprite icon
	{
		get { return _ui_Icon; }
	}
	public Sprite _ui_Icon;
	public void Init(FleetShipData data, CommonFleetData commonData)
	{
		_name = data.Name;
		_description = data.Description;
		_captain = data.CaptainName;
		_captainIcon = data.CaptainIcon;
		_ui_Icon = data.UIIcon;
		// Both handlers run on each LevelChangedEvent, keeping cached costs and CurrentState in
		// step with the level.
		LevelData.LevelChangedEvent += Recalculate;
		LevelData.LevelChangedEvent += CheckState;

		// Perk i lines up with milestone i in the milestone loops below, so the order of
		// data.Data.Perks matters.
		for (int i = 0; i < data.Data.Perks.Count; i++)
		{
			FleetShipUpgradePerk newPerk = new FleetShipUpgradePerk(this);
			newPerk.statType = data.Data.Perks[i].StatType;
			newPerk.Amount = data.Data.Perks[i].Amount;
			Perks.Add(newPerk);
		}
		
		LevelData.Init(data.Class, data.Data.BaseDamage, 
			commonData.DamageIncrementCoefficient, data.Data.BaseCost,
			commonData.UpgradeCostCoefficient, commonData.BaseCriticalRate,
			commonData.BaseCriticalDamageMultiplier);
			
		ShootingData.Init(commonData.ProjectileSpeed);
		
		// A level of 0 means the ship is not yet bought.
		if (LevelData.CurrentLevel == 0)
			CurrentState = FleetShipState.Locked;
		else
			CurrentState = FleetShipState.Normal;

		BaseAttacksPerSecond = commonData.BaseAttacksPerSecond;
		AttackSpeedVariance = Random.Range(0, 2.0f);
		
		// Captured as the restore point for ResetAfterWarp; SetPosition overwrites both.
		defaultPosition = this.transform.position;
		defaultScale = this.transform.localScale;
		
		floater = GetComponent<SpaceFloat>();

		CanShoot = false;
	}

	public string Captain
	{
		get { return _captain; }
	}
	string _captain;

	public Sprite CaptainIcon
	{
		get { return _captainIcon; }
	}
	Sprite _captainIcon;

	[SerializeField]
	Transform _exhaustPosition;
	public Vector3 exhaustPosition
	{
		get { return _exhaustPosition.position; }
	}

	public ObscuredDouble NextUpgradeCost
	{
		get { return _nextUpgradeCost; }
	}
	ObscuredDouble _nextUpgradeCost;

	public ObscuredDouble NextMilestoneCost
	{
		get { return _nextMilestoneCost; }
	}
	ObscuredDouble _nextMilestoneCost;

	void Awake()
    {
		// Keeps the original sprite so SetPosition can switch back from darkTexture.
		defaultTexture = RenderData.sprite;
    }
	#endregion

	public delegate void ShipPerkUpgradeEvent();
	public ShipPerkUpgradeEvent OnPerkUnlockedEvent;

	#region ShipUpgrade
	public void ReActivateShip()
	{
		deactivated = false;
		floater.StartFloat();
	}

	public void DeActivateShip()
	{
		floater.StopFloat();
		deactivated = true;
	}

	//UpgradeShip itu buat pencapaian milestone (milestone earned) bukan buat upgrade ship
	public void UpgradeShip(int levels = 1)
	{
		LevelData.IncrementLevel(levels);
	}

	/// <summary>
	/// Targets the first inactive perk's milestone: with milestones 10 and 25, perk 0 active and
	/// level 18, this adds 7 levels.
	/// </summary>
	public void UpgradeUntilNextMilestone()
	{
		int index = 0;
		for (int i = 0; i < Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones.Length; i++)
		{
			if (Perks[i].IsActivated)
				continue;

			index = i;
			break;
		}

		LevelData.IncrementLevel(Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones[index] - LevelData.CurrentLevel);
	}
	
	public void CheckState()
	{
		// If the player has made one damage point, he unlocks the ship.
		if (LevelData.CurrentLevel == 0)
			CurrentState = FleetShipState.Locked;
		else
		{
			CurrentState = FleetShipState.Normal;
			// Checks all perk milestones and sees if the player reached it. Otherwise, it waits until
			// the milestone is hit and then sets this ship to milestone reached.
			for (var i = 0; i < Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones.Length; i++)
            {
				// The first inactive perk whose milestone is reached sets PerkUpgrade and returns,
				// so a pending perk hides the Maxed check.
				if (i < Perks.Count && Perks[i] != null && !Perks[i].IsActivated)
                {
					if (LevelData.CurrentLevel >= Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones[i])
					{
						CurrentState = FleetShipState.PerkUpgrade;
						return;
					}
				}
            }

			// Maxed applies only at exactly level 1200 with no perk pending, the same cap
			// MaxUpgradeLevelsPossible uses.
			if (LevelData.CurrentLevel == 1200)
				CurrentState = FleetShipState.Maxed;
		}
	}

	/// <summary>
	/// Prices the first inactive perk's milestone, or returns 0 once each milestone's perk is
	/// active.
	/// </summary>
	public double GetNextPerkUnlockCost()
    {
		for (var i = 0; i < Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones.Length; i++)
		{
			if (!Perks[i].IsActivated)
			{
				return GetMilestoneUpgradeCost(i);
			}
		}

		// We've reached Level 1200, we don't need to show anything.
		return 0;
    }

	/// <summary>
	/// CheckState runs before Recalculate, so the state leaves PerkUpgrade and the cached milestone
	/// cost then points to the next perk. The counter and event fire only when a perk was
	/// activated.
	/// </summary>
	public void UnlockNextPerk()
    {
		for (var i = 0; i < Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones.Length; i++)
		{
			if (!Perks[i].IsActivated)
			{
				Perks[i].Activate();
				CheckState();
				Recalculate();
				_unlockedPerks++;

				if (OnPerkUnlockedEvent != null)
					OnPerkUnlockedEvent();

				return;
			}
		}

		CheckState();
	}
	#endregion

	#region Spawning & Despawning
	/// <summary>
	/// Also clears deactivated, so a respawned ship fires again.
	/// </summary>
	public override void Spawn()
	{
		HasSpawned = true;
		RenderData.enabled = true;
		floater.StartFloat();
		if (deactivated)
			deactivated = false;
	}

	/// <summary>
	/// The object is only hidden; a false HasSpawned makes Update and Shoot return early.
	/// </summary>
	public override void Despawn(bool destroy = true)
	{
		HasSpawned = false;
		RenderData.enabled = false;
		floater.StopFloat();
	}
	#endregion

	#region Przestige
	/// <summary>
	/// Perks are deactivated before the level drops to 0, and the state is forced to Locked.
	/// </summary>
	public void PerformResearch()
	{
		for (int i = 0; i < Perks.Count; i++)
        {
			if (Perks[i].IsActivated)
            {
				Perks[i].Deactivate();
            }
		}

		_unlockedPerks = 0;
		CurrentState = FleetShipState.Locked;
		
		LevelData.SetLevel(0);
		Despawn(true);
	}
    #endregion

    #region BaseShip Functions

    /// <summary>
    /// Any guard stops the cooldown as well as firing, so pause or despawn time does not count
    /// toward the next shot.
    /// </summary>
    void Update()
	{
		if (StopFiring)
			return;

		if (!HasSpawned)
			return;

		if (Singleton<GameManager>.Instance.IsPaused)
			return;

		if (deactivated)
			return;
		
		// With 2 attacks per second and a variance of 1.1, the ship fires after 0.55 s.
		if(!CanShoot)
		{
			CurrentCooldown += Time.deltaTime;
			if(CurrentCooldown >= (AttackSpeedVariance / AttacksPerSecond)) //nilai attack speed variance bakal max 2 * attack per second, kenapa? karena kalo deket-deketan maka berbarengan sprite dan soundnya jadi berisik banget
			{
				CanShoot = true;
			}
		}
		
		if(CanShoot)
		{
			Shoot();
		}
	}

	/// <summary>
	/// A critical rate of 1 always crits, since it is compared against Random.Range(0, 1). A
	/// critical shot multiplies the current damage by the critical multiplier.
	/// </summary>
	public void Shoot()
	{
		if (!HasSpawned)
			return;

		// Shooting data handles shooting
		if (GetTotalCriticalRate() >= Random.Range(0f, 1f))
			ShootingData.Shoot(transform.localScale.x, GetCurrentLevelDamage() * GetShipCriticalDamageMultiplier(), true);
		else
			ShootingData.Shoot(transform.localScale.x, GetCurrentLevelDamage(), false);

		TriggerCooldown();

		switch (LevelData.Class)
        {
			case ShipClass.Arcane:
				Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PROJECTILE_ARCANE);
				break;
			case ShipClass.Void:
				Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PROJECTILE_VOID);
				break;
			case ShipClass.Infernal:
				Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PROJECTILE_INFERNAL);
				break;
		}
	}

	/// <summary>
	/// Resets the timer and rerolls the variance, so each interval is 0.9–1.1 times 1 /
	/// AttacksPerSecond.
	/// </summary>
	public void TriggerCooldown()
	{
		CanShoot = false;
		AttackSpeedVariance = Random.Range(0.9f, 1.1f);
		CurrentCooldown = 0;
	}
	#endregion

	#region Position

	private Vector3 defaultPosition;
	private Vector3 defaultScale;
	private Quaternion defaultRotation;
	private SpaceFloat floater;

	/// <summary>
	/// Floating stops while the transform is set and restarts after the new defaults are stored.
	/// The ship at newShipIndex gets zero alpha so that Appear can fade it in.
	/// </summary>
	public void SetPosition(AllyPosition positionData, bool changeToDark)
	{
		floater.StopFloat();

		transform.position = positionData.position;
		transform.rotation = positionData.rotation;
		transform.localScale = positionData.scale;

		if (changeToDark)
			RenderData.sprite = darkTexture;
		else
			RenderData.sprite = defaultTexture;

        if (Singleton<FleetManager>.Instance.newShipIndex == ShipIndex)
        {
			RenderData.color = new Color(255f, 255f, 255f, 0f);
        }

		defaultRotation = transform.rotation;
		defaultPosition = transform.position;
		defaultScale = transform.localScale;
		floater.StartFloat();
	}

	public void Appear()
	{
		RenderData.DOFade(1f, 0.5f);
	}

	public void Disappear()
	{
		RenderData.DOFade(0f, 0.35f);
	}

	/// <summary>
	/// One random delay of 0–0.5 s is shared: the move starts at 0.25 s plus the delay, and the Y
	/// stretch to 1.5 is inserted at scaleDelay plus the delay.
	/// </summary>
	public void DoWarp(float boostTargetY, float boostDuration, float scaleDelay)
	{
		if (fleetTweener != null && fleetTweener.IsPlaying())
			fleetTweener.Complete();

		var randomDelay = Random.Range(0f, 0.5f);

		fleetTweener = DOTween.Sequence();

		fleetTweener.Append(transform.DOMoveY(boostTargetY, boostDuration)
			.SetDelay(0.25f + randomDelay));
		fleetTweener.Insert(scaleDelay + randomDelay, transform.DOScaleY(1.5f, 0.167f));
	}

	/// <summary>
	/// Restores position and scale but not rotation.
	/// </summary>
	public void ResetAfterWarp()
	{
		fleetTweener.Kill();

		transform.position = defaultPosition;
		transform.localScale = defaultScale;
	}

	private void FaceEnemy()
	{
		transform.DORotateQuaternion(defaultRotation, 0.1f);
	}

	private void FaceForward()
	{
		transform.DORotate(Vector3.zero, 0.1f);
	}
	#endregion

	#region Stats

	/// <summary>
	/// Caches both costs in the obscured fields behind NextMilestoneCost and NextUpgradeCost.
	/// </summary>
	void Recalculate()
	{
		_nextMilestoneCost = GetNextPerkUnlockCost();
		_nextUpgradeCost = GetNextUpgradeCost();
	}

	/// <summary>
	/// The five rates are summed and capped at 1.
	/// </summary>
	public float GetTotalCriticalRate()
    {
		return Mathf.Min(1f, LevelData.BaseCriticalRate + Bonus.BonusCriticalRate +
						Singleton<GameManager>.Instance.GameVariables.AllCriticalRateFromAbility +
						Singleton<GameManager>.Instance.GameVariables.GetClassCriticalRate(LevelData.Class) +
						Singleton<GameManager>.Instance.GameVariables.AllCriticalRate);
    }

	public float GetShipCriticalDamageMultiplier()
	{
		return LevelData.BaseCriticalDamageMultiplier +
						Singleton<GameManager>.Instance.GameVariables.AllCriticalDamageMultiplier +
						Singleton<GameManager>.Instance.GameVariables.GetClassCriticalDamageMultiplier(LevelData.Class) +
						Singleton<GameManager>.Instance.GameVariables.AllCriticalDamageMultiplierFromAbility;
	}

	public double GetNextLevelDamage()
    {
		return LevelData.NextLevelDamage * (Bonus.BonusDamageMultiplier + 
			Singleton<GameManager>.Instance.GameVariables.AllDamageMultiplier + 
			Singleton<GameManager>.Instance.GameVariables.GetClassBonusDamage(LevelData.Class));
    }

	/// <summary>
	/// The multipliers are summed: 100 × (1 + 0.5 + 0.2) = 170.
	/// </summary>
	public double GetCurrentLevelDamage()
	{
		return LevelData.CurrentLevelDamage * (Bonus.BonusDamageMultiplier +
			Singleton<GameManager>.Instance.GameVariables.AllDamageMultiplier +
			Singleton<GameManager>.Instance.GameVariables.GetClassBonusDamage(LevelData.Class));
	}

	/// <summary>
	/// This is the cost of the milestone's level times FleetUpgradeMilestoneCostMultiplier.
	/// </summary>
	public double GetMilestoneUpgradeCost(int milestoneIndex)
    {
		return GetUpgradeCost(Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones[milestoneIndex]) * 
			Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestoneCostMultiplier;
	}

	public double GetNextUpgradeCost()
    {
		return GetUpgradeCost(LevelData.CurrentLevel);
	}

	/// <summary>
	/// Sums level costs from the current level up to the first inactive perk's milestone.
	/// </summary>
	public double GetUpgradeCostUntilNextMilestone()
    {
		int index = 0;
		for (int i = 0; i < Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones.Length; i++)
		{
			if (Perks[i].IsActivated)
				continue;

			index = i;
			break;
		}

		return GetUpgradeCostsForSpecificLevels(Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones[index] - LevelData.CurrentLevel);
	}

	/// <summary>
	/// Inverts the geometric sum: with a next cost of 100, a coefficient of 1.1 and 331 gold, log(1
	/// + 0.331) / log(1.1) = 3 levels, capped at 1200 minus the current level.
	/// </summary>
	public int MaxUpgradeLevelsPossible()
    {
		var apply = (LevelData.UpgradeCostCoefficient - 1) * Singleton<CurrencyManager>.Instance.Gold.Visual / GetNextUpgradeCost();
		
		double sn = System.Math.Log(1 + apply);
		double b = System.Math.Log(LevelData.UpgradeCostCoefficient);

        return System.Math.Min((int)System.Math.Floor(sn / b), 1200 - LevelData.CurrentLevel);
    }

	public double GetUpgradeCostsForSpecificLevels(int numberOfLevels)
    {
		// Geometric series c(r^n − 1)/(r − 1); it needs a coefficient other than 1. With c 100, r
		// 1.1 and n 3 it gives 331.
		return GetNextUpgradeCost() * ((System.Math.Pow(LevelData.UpgradeCostCoefficient, numberOfLevels) - 1) / (LevelData.UpgradeCostCoefficient - 1));
	}

	double GetUpgradeCost(int specificLevel)
	{
		// A discount value of 2 halves the cost.
		return HNExtensions.GetCompoundedValue(LevelData.BaseCost, LevelData.UpgradeCostCoefficient, specificLevel) * (1f / Singleton<GameManager>.Instance.GameVariables.UpgradeDiscount);
	}

	/// <summary>
	/// Uses the current attack rate, so a pending cooldown reroll does not change it.
	/// </summary>
	public double GetCurrentShipDPS()
	{
		return AttacksPerSecond * GetCurrentLevelDamage();
	}

	public double GetNextLevelShipDPS()
	{
		return AttacksPerSecond * GetNextLevelDamage();
	}

    #endregion
}
