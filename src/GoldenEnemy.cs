/*
 * Runs a timed ability that forces golden enemy spawns. Triggering sets the enemy manager's forced
 * flag and shows a golden enemy, and cooldown clears the flag. Unlike the other abilities here, it
 * keeps no data reference and does not subscribe to language changes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/*
 * This class handles the GoldenEnemy ability
 */
public class GoldenEnemy : AbilityBase
{
    public void Init(AbilityData data)
    {
        //Initialize the new ship ability
        AbilityIndex = data.index;
        AbilityName = data.Name;
        AbilityDescription = data.Description;
        UnlockLevel = data.unlockLevel;
        _maximumCooldownTime = data.CooldownTime;
        _maximumEffectTime = data.EffectTime;
        BaseUnlockCost = data.BaseCost;
        UnlockCostMultiplier = data.UpgradeCostCoefficient;
        AbilityIconSprite = data.AbilityIcon;

        ButtonPanel.Icon.sprite = data.AbilityIcon;
        // Zero growth, so upgrading never changes its stat.
        StatIncreasePerLevel = 0;
        ButtonPanel.Init(this);
        ProcessLevels();
    }

    protected override void TriggerEffect(bool showStrip = false)
    {
        // Passes true whatever the caller gave, so the strip is always shown.
        base.TriggerEffect(true);
        EnemyShipManager.Instance.ForcedGoldenEnemySpawn = true;
        EnemyShipManager.Instance.ShowGoldenEnemy();
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();

        EnemyShipManager.Instance.ForcedGoldenEnemySpawn = false;
    }
}
