/*
 * Builds the ability list, carries ability state to and from the save data, and answers questions
 * about it for the UI. Init must run first: it gives each ability its config entry and fixes the
 * list order, and Load and Save use that order to pair Abilities[i] with AbilitySave[i].
 * RefreshAll and PerformResearch pass the same call to every listed ability.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityManager : Singleton<AbilityManager>, ISaveable
{
	public AbilityConfig Config;
	public Laser LaserAbility;
	public MissileSalvo MissileSalvoAbility;
	public Buff BuffAbility;
	public Debuff DebuffAbility;
	public DoubleAttack DoubleAttackAbility;
	public SpiritBomb SpiritBombAbility;
    public GoldenEnemy GoldenEnemyAbility;
    public AutoTapper AutoTapperAbility;
	[ReadOnly]
	public List<AbilityBase> Abilities;
    public Color activeColor;
    public Color cooldownColor;
    public Color availableColor;
    public Color IconAvailableColor;
    public Color IconUnavailableColor;
    public BuffPanel buffPanel;

    /// <summary>
    /// Scans from the end and returns one past the highest unlocked index. With six abilities where
    /// only the first and third are unlocked, it returns 3.
    /// </summary>
    public int VisibleAbilities { get {
            for (int i = Abilities.Count - 1; i >= 0; i--) {
                if (Abilities[i].IsUnlocked)
                    return i + 1;
            }
            return 0;
        } }

    public bool NewAbilityAvailable {
        get {
            for (int i = 0; i < Abilities.Count; i++) {
                // True as soon as any listed ability's upgrade strip has its notification object
                // active.
                if(Abilities[i].UpgradeStrip.notif.activeSelf)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// The order of the Add calls below sets each ability's save slot index, so reordering them
    /// changes which saved entry each ability reads and writes.
    /// </summary>
    public void Init() {
        Abilities = new List<AbilityBase>();

        LaserAbility.Init(Config.laser);
        Abilities.Add(LaserAbility);

        MissileSalvoAbility.Init(Config.salvo);
        Abilities.Add(MissileSalvoAbility);

        BuffAbility.Init(Config.buff);
        Abilities.Add(BuffAbility);

        DebuffAbility.Init(Config.debuff);
        Abilities.Add(DebuffAbility);

        DoubleAttackAbility.Init(Config.doubleAttack);
        Abilities.Add(DoubleAttackAbility);

        SpiritBombAbility.Init(Config.spiritBomb);
        Abilities.Add(SpiritBombAbility);

        // These two are initialised but not added to Abilities, so the list loops in Load, Save,
        // RefreshAll and PerformResearch do not reach them.
        GoldenEnemyAbility.Init(Config.GoldenEnemy);

        AutoTapperAbility.Init(Config.AutoTapper);
    }

    public void Load() {
        for (int i = 0; i < Abilities.Count; i++) {
            // Level and cooldown are stored as ObscuredInt and ObscuredFloat values and decrypted
            // before being handed to the ability.
            int lvl = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.Decrypt(SaveHandler.Instance.WorkingGameData.AbilitySave[i].CurrentLevel);
            float cd = CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.Decrypt(SaveHandler.Instance.WorkingGameData.AbilitySave[i].Cooldown);
            Abilities[i].Load(lvl, cd);
        }
    }

    public void Save() {
        for (int i = 0; i < Abilities.Count; i++) {
            // CurrentLevel is cast to int before encryption, so any fractional part is dropped.
            SaveHandler.Instance.WorkingGameData.AbilitySave[i].CurrentLevel = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.Encrypt((int)Abilities[i].CurrentLevel);
            SaveHandler.Instance.WorkingGameData.AbilitySave[i].Cooldown = CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.Encrypt(Abilities[i].CurrentCooldownTime);
        }
    }

	public void RefreshAll()
	{
		foreach(AbilityBase Ability in Abilities)
		{
			Ability.RefreshCooldown();
		}
	}

	public void PerformResearch()
	{
		for(int i = 0; i < Abilities.Count; i++)
		{
			Abilities[i].PerformResearch();
		}
	}
}
