/// <summary>
/// Computes the game's effective tuning values afresh on every read by adding a base constant from
/// the game manager's config to matching bonus fields, so nothing is cached and each getter
/// reflects the bonuses current at call time. The per-class lookups pick one of three class
/// properties by ShipClass. The derived methods build on these sums: enemy gold scales an additive
/// gold total by enemy type, idle gold scales by a distance bracket, and cooldown reset cost turns
/// remaining ability cooldown into a clamped crystal count. Every member reads Singleton instances,
/// so those managers and their config must exist before any member is used.
/// </summary>
public class Variables
{
	/// <summary>
	/// The constructor sets no state, so any instance gives the same results as any other.
	/// </summary>
	public Variables()
	{
	}

	/// <summary>
	/// Base and bonus are added, not multiplied: a base of 1 with a bonus of 0.25 gives 1.25.
	/// </summary>
	public float AllASMultiplier
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseAllASMultiplier + Singleton<GameManager>.Instance.GameBonuses.BonusAllASMultiplier);
		}
	}

	public float ClassASMultiplierArcane
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseClassASMultiplierArcane + Singleton<GameManager>.Instance.GameBonuses.BonusClassASMultiplierArcane);
		}
	}

	public float ClassASMultiplierVoid
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseClassASMultiplierVoid + Singleton<GameManager>.Instance.GameBonuses.BonusClassASMultiplierVoid);
		}
	}

	public float ClassASMultiplierInfernal
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseClassASMultiplierInfernal + Singleton<GameManager>.Instance.GameBonuses.BonusClassASMultiplierInfernal);
		}
	}

	public float PlayerShipBossDamageMultiplier
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BasePlayerShipBossDamageMultiplier + Singleton<GameManager>.Instance.GameBonuses.BonusPlayerShipBossDamageMultiplier);
		}
	}

	/// <summary>
	/// Unlike the attack-speed sums, damage sums add three terms, base plus bonus plus tech; a base
	/// of 1, a bonus of 0.5 and a tech of 0.2 give 1.7.
	/// </summary>
	public float AllDamageMultiplier
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseAllDamageMultiplier + Singleton<GameManager>.Instance.GameBonuses.BonusAllDamageMultiplier + Singleton<GameManager>.Instance.GameBonuses.TechAllDamageMultiplier);
		}
	}

	/// <summary>
	/// The three class damage sums are chosen by GetClassBonusDamage; each adds its own tech term
	/// just as AllDamageMultiplier does.
	/// </summary>
	public float ClassDamageMultiplierArcane
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseClassDamageMultiplierArcane + Singleton<GameManager>.Instance.GameBonuses.BonusClassDamageMultiplierArcane + Singleton<GameManager>.Instance.GameBonuses.TechClassDamageMultiplierArcane);
		}
	}

	public float ClassDamageMultiplierVoid
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseClassDamageMultiplierVoid + Singleton<GameManager>.Instance.GameBonuses.BonusClassDamageMultiplierVoid + Singleton<GameManager>.Instance.GameBonuses.TechClassDamageMultiplierVoid);
		}
	}

	public float ClassDamageMultiplierInfernal
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseClassDamageMultiplierInfernal + Singleton<GameManager>.Instance.GameBonuses.BonusClassDamageMultiplierInfernal + Singleton<GameManager>.Instance.GameBonuses.TechClassDamageMultiplierInfernal);
		}
	}

	public float FleetToPlayerShipDamageMultiplier
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseFleetToPlayerShipDamageMultiplier + Singleton<GameManager>.Instance.GameBonuses.BonusFleetToPlayerShipDamageMultiplier);
		}
	}

	/// <summary>
	/// The ability crit rate further down is a separate sum and is not folded into this value;
	/// callers combine them as they need.
	/// </summary>
	public float AllCriticalRate
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseAllCriticalRate + Singleton<GameManager>.Instance.GameBonuses.BonusAllCriticalRate);
		}
	}

	public float ClassCriticalRateArcane
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseClassCriticalRateArcane + Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalRateArcane);
		}
	}

	public float ClassCriticalRateVoid
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseClassCriticalRateVoid + Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalRateVoid);
		}
	}

	public float ClassCriticalRateInfernal
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseClassCriticalRateInfernal + Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalRateInfernal);
		}
	}

	public float AllCriticalRateFromAbility
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseAllCriticalRateFromAbility + Singleton<GameManager>.Instance.GameBonuses.BonusAllCriticalRateFromAbility);
		}
	}

	public float AllCriticalDamageMultiplier
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseAllCriticalDamageMultiplier + Singleton<GameManager>.Instance.GameBonuses.BonusAllCriticalDamageMultiplier);
		}
	}

	public float ClassCriticalDamageMultiplierArcane
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseClassCriticalDamageMultiplierArcane + Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalDamageMultiplierArcane);
		}
	}

	public float ClassCriticalDamageMultiplierVoid
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseClassCriticalDamageMultiplierVoid + Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalDamageMultiplierVoid);
		}
	}

	public float ClassCriticalDamageMultiplierInfernal
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseClassCriticalDamageMultiplierInfernal + Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalDamageMultiplierInfernal);
		}
	}

	public float AllCriticalDamageMultiplierFromAbility
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseAllCriticalDamageMultiplierFromAbility + Singleton<GameManager>.Instance.GameBonuses.BonusAllCriticalDamageMultiplierFromAbility);
		}
	}

	/// <summary>
	/// This is the only gold sum with a third term, the gold buff; GetEnemyGoldMultiplier adds it
	/// to GoldDropMultiplier before any per-type scaling.
	/// </summary>
	public float AllGoldMultiplier
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseAllGoldMultiplier + Singleton<GameManager>.Instance.GameBonuses.BonusAllGoldMultiplier + Singleton<GameManager>.Instance.GameBonuses.BonusGoldBuffMultiplier);
		}
	}

	public float GoldDropMultiplier
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseGoldDropMultiplier + Singleton<GameManager>.Instance.GameBonuses.BonusGoldDropMultiplier);
		}
	}

	public float GoldenEnemyGoldDropMultiplier
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseGoldenEnemyGoldDropMultiplier + Singleton<GameManager>.Instance.GameBonuses.BonusGoldenEnemyGoldDropMultiplier);
		}
	}

	public float GoldenEnemySpawnRate
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseGoldenEnemySpawnRate + Singleton<GameManager>.Instance.GameBonuses.BonusGoldenEnemySpawnRate);
		}
	}

	public float QTESpawnRate
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseQTESpawnRate + Singleton<GameManager>.Instance.GameBonuses.BonusQTESpawnRate);
		}
	}

	public float DoubleQTESpawnRate
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseDoubleQTESpawnRate + Singleton<GameManager>.Instance.GameBonuses.BonusDoubleQTESpawnRate);
		}
	}

	public float CrystalDropRate
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseCrystalDropRate + Singleton<GameManager>.Instance.GameBonuses.BonusCrystalDropRate);
		}
	}

	public float BossTimerMultiplier
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseBossTimerMultiplier + Singleton<GameManager>.Instance.GameBonuses.BonusBossTimerMultiplier);
		}
	}

	/// <summary>
	/// This is an int sum that GetAreaSize subtracts from the base area size, with no clamping.
	/// </summary>
	public int AreaSizeReduction
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseAreaSizeReduction + Singleton<GameManager>.Instance.GameBonuses.BonusAreaSizeReduction);
		}
	}

	public float CreditPayoutMultiplier
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseCreditPayoutMultiplier + Singleton<GameManager>.Instance.GameBonuses.BonusCreditPayoutMultiplier);
		}
	}

	public float BossHPReduction
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseBossHPReduction + Singleton<GameManager>.Instance.GameBonuses.BonusBossHPReduction);
		}
	}

	public float UpgradeDiscount
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseUpgradeDiscount + Singleton<GameManager>.Instance.GameBonuses.BonusUpgradeDiscount);
		}
	}

	/// <summary>
	/// Like AreaSizeReduction, this is an integer sum with no bounds applied here.
	/// </summary>
	public int StartingDistanceReduction
	{
		get
		{
			return (Singleton<GameManager>.Instance.Config.GameConstants.BaseStartingDistanceReduction + Singleton<GameManager>.Instance.GameBonuses.BonusStartingDistanceReduction);
		}
	}

	/// <summary>
	/// Any ShipClass other than the three named ones gets 0, so it receives no class damage bonus
	/// from this lookup.
	/// </summary>
	public float GetClassBonusDamage(ShipClass type)
	{
		switch (type)
		{
			case ShipClass.Arcane:
				return ClassDamageMultiplierArcane;
			case ShipClass.Void:
				return ClassDamageMultiplierVoid;
			case ShipClass.Infernal:
				return ClassDamageMultiplierInfernal;
			default:
				return 0f;
		}
	}

	/// <summary>
	/// Uses the same three-way selection as GetClassBonusDamage, with 0 for any other class.
	/// </summary>
	public float GetClassCriticalDamageMultiplier(ShipClass type)
	{
		switch (type)
		{
		    case ShipClass.Arcane:
			    return ClassCriticalDamageMultiplierArcane;
		    case ShipClass.Void:
			    return ClassCriticalDamageMultiplierVoid;
		    case ShipClass.Infernal:
			    return ClassCriticalDamageMultiplierInfernal;
		    default:
			    return 0f;
		}
	}

	/// <summary>
	/// Same selection pattern; a class outside the three contributes a 0 crit rate.
	/// </summary>
	public float GetClassCriticalRate(ShipClass type)
	{
		switch (type)
		{
			case ShipClass.Arcane:
				return ClassCriticalRateArcane;
			case ShipClass.Void:
				return ClassCriticalRateVoid;
			case ShipClass.Infernal:
				return ClassCriticalRateInfernal;
			default:
				return 0f;
		}
	}

	/// <summary>
	/// Requires IdleGoldProgressLimits to be non-empty and IdleGoldModifier to have at least as
	/// many entries, because the chosen index always comes from the limits array.
	/// </summary>
	public float GetIdleGoldMultiplierWithDistanceModifier(int currentDistance)
	{
		// With no unlocked ships, idle gold is 0 whatever the distance.
		if (Singleton<FleetManager>.Instance.unlockedShipsCount < 1)
		{
			return 0;
		}
		// Base and bonus are summed before the distance modifier scales the total.
		float IdleMultiplier = (Singleton<GameManager>.Instance.Config.GameConstants.BaseIdleGoldMultiplier + Singleton<GameManager>.Instance.GameBonuses.BonusIdleGoldMultiplier);
		int DistanceLevel = -1;
		// The loop never breaks, so DistanceLevel ends as the last index whose limit is at least
		// currentDistance. With limits [100, 500, 1000] and distance 300, index 1 matches and then
		// index 2 matches, so the level is 2.
		for (int i = 0; i < Singleton<GameManager>.Instance.Config.GameConstants.IdleGoldProgressLimits.Length; i++)
		{
			if (currentDistance <= Singleton<GameManager>.Instance.Config.GameConstants.IdleGoldProgressLimits[i])
			{
				DistanceLevel = i;
			}
		}
		// When currentDistance exceeds every limit, no index matched and the last bracket is used.
		if (DistanceLevel == -1)
		{
			DistanceLevel = Singleton<GameManager>.Instance.Config.GameConstants.IdleGoldProgressLimits.Length - 1;
		}
		// For example, a multiplier of 1.5 and a modifier of 0.8 at the chosen index give 1.2.
		return IdleMultiplier * Singleton<GameManager>.Instance.Config.GameConstants.IdleGoldModifier[DistanceLevel];
	}

	/// <summary>
	/// BaseBossGoldDropMultiplier is indexed by the current level's BossIndex, so the array must
	/// cover every boss index a level can have. The bonus is then added flat, not scaled.
	/// </summary>
	public float GetBossMultiplier()
	{
		return (Singleton<GameManager>.Instance.Config.GameConstants.BaseBossGoldDropMultiplier[Singleton<EnemyShipManager>.Instance.LevelData.BossIndex] + Singleton<GameManager>.Instance.GameBonuses.BonusBossGoldDropMultiplier);
	}

	public float GetEnemyGoldMultiplier(EnemyType type)
	{
		// The gold total starts additive: an all-gold value of 1.2 plus a drop value of 0.3 gives
		// 1.5. With a golden-enemy factor of 3, a golden enemy would then get 4.5.
		float Multiplier = AllGoldMultiplier + GoldDropMultiplier;

		switch (type)
		{
			case EnemyType.GoldenEnemy:
				Multiplier *= GoldenEnemyGoldDropMultiplier;
				break;
			case EnemyType.MiniBoss:
				Multiplier *= GetBossMultiplier();
				break;
			case EnemyType.MegaBoss:
				// Mega bosses use the config constant alone; no bonus field is added to it here.
				Multiplier *= Singleton<GameManager>.Instance.Config.GameConstants.BaseMegaBossGoldDropMultiplier;
				break;
			case EnemyType.DailyBoss:
				// Multiplying by zero makes daily bosses yield no gold through this multiplier at
				// all.
				Multiplier *= 0;
				break;
			// Regular enemies and any other type keep the plain additive total.
			default:
				break;
		}

		return Multiplier;
	}

	/// <summary>
	/// Subtracts the combined reduction from the base size. A reduction larger than the base yields
	/// zero or a negative size.
	/// </summary>
	public int GetAreaSize()
	{
		return (Singleton<GameManager>.Instance.Config.GameConstants.BaseAreaSize - AreaSizeReduction);
	}


	/// <summary>
	/// Only unlocked abilities count toward the cost. Their remaining seconds are totalled, divided
	/// by seconds per crystal, clamped to the configured min and max, and rounded up.
	/// </summary>
	public int GetCooldownResetCost()
	{
	  // Variables.
		float CrystalCost = 0.0f;
		float CooldownTotal = 0.0f;

		// Getting total cooldown remaining for all unlocked abilities.
		foreach(AbilityBase ability in Singleton<AbilityManager>.Instance.Abilities)
		{
			// Locked abilities are skipped even if they hold a nonzero cooldown value.
			if(ability.IsUnlocked)
			{
				CooldownTotal += ability.CurrentCooldownTime;
			}
		}

		// No cost if we have no cooldown remaining on our abilities.
		if(CooldownTotal <= 0) { return 0; }

		// Determining how much it will cost to reset cooldowns,
		CrystalCost = CooldownTotal / Singleton<GameManager>.Instance.Config.GameConstants.CooldownSecondsResetPerCrystal;

		// Clamping to max/min
		CrystalCost = UnityEngine.Mathf.Clamp(CrystalCost, Singleton<GameManager>.Instance.Config.GameConstants.MinimumCooldownResetCost, Singleton<GameManager>.Instance.Config.GameConstants.MaximumCooldownResetCost);

		// Rounding up charges a whole crystal for any fraction: 125 seconds at 10 seconds per
		// crystal gives 12.5, and if that sits within the clamp range it costs 13.
		return UnityEngine.Mathf.CeilToInt(CrystalCost);
	}
}
