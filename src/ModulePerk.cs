/*
 * A module perk adds its Amount to one bonus on the game manager's shared GameBonuses when
 * activated, and subtracts the same Amount when deactivated. The private flag makes both calls
 * idempotent, so repeated Activate or Deactivate calls cannot stack a bonus or take it twice.
 * Totals stay correct only if Amount and statType are unchanged between the two calls.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class ModulePerk
{
    public ModuleUpgradeStats statType;
    public ObscuredFloat Amount;

    /// <summary>
    /// Guards against applying the perk twice; it starts false, so the first Activate applies the
    /// bonus.
    /// </summary>
    private bool IsActivated;

    public void Activate()
    {
        // A second Activate returns here, so two calls with Amount 0.1 still add only 0.1.
        if (this.IsActivated) return;

        this.IsActivated = true;

        switch (this.statType)
        {
            case ModuleUpgradeStats.SelfDamageMultiplier:
                Singleton<GameManager>.Instance.GameBonuses.PlayerShipBonus.BonusDamageMultiplier += this.Amount;
                break;
            case ModuleUpgradeStats.SelfCriticalRate:
                Singleton<GameManager>.Instance.GameBonuses.PlayerShipBonus.BonusCriticalRate += this.Amount;
                break;
            case ModuleUpgradeStats.SelfCriticalDamageMultiplier:
                Singleton<GameManager>.Instance.GameBonuses.PlayerShipBonus.BonusCriticalDamageMultiplier += this.Amount;
                break;
            case ModuleUpgradeStats.GoldDroppedMultiplier:
                Singleton<GameManager>.Instance.GameBonuses.BonusGoldDropMultiplier += this.Amount;
                break;
            case ModuleUpgradeStats.DamageToBoss:
                Singleton<GameManager>.Instance.GameBonuses.BonusPlayerShipBossDamageMultiplier += this.Amount;
                break;
            // SelfProjectileSpeed and any stat not listed change nothing, although the flag is
            // still set.
            case ModuleUpgradeStats.SelfProjectileSpeed:
                break;
            
        }
    }

    public void Deactivate()
    {
        // Only a perk that was activated subtracts, so a Deactivate without a prior Activate
        // leaves the bonuses untouched.
        if (!this.IsActivated) return;

        this.IsActivated = false;

        switch (this.statType)
        {
            case ModuleUpgradeStats.SelfDamageMultiplier:
                Singleton<GameManager>.Instance.GameBonuses.PlayerShipBonus.BonusDamageMultiplier -= this.Amount;
                break;
            case ModuleUpgradeStats.SelfCriticalRate:
                Singleton<GameManager>.Instance.GameBonuses.PlayerShipBonus.BonusCriticalRate -= this.Amount;
                break;
            case ModuleUpgradeStats.SelfCriticalDamageMultiplier:
                Singleton<GameManager>.Instance.GameBonuses.PlayerShipBonus.BonusCriticalDamageMultiplier -= this.Amount;
                break;
            case ModuleUpgradeStats.GoldDroppedMultiplier:
                Singleton<GameManager>.Instance.GameBonuses.BonusGoldDropMultiplier -= this.Amount;
                break;
            case ModuleUpgradeStats.DamageToBoss:
                Singleton<GameManager>.Instance.GameBonuses.BonusPlayerShipBossDamageMultiplier -= this.Amount;
                break;
            case ModuleUpgradeStats.SelfProjectileSpeed:
                break;
        }
    }
}
