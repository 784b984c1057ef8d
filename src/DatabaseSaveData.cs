/*
 * Plain, serializable mirrors of the game's save-data records, one class per record. Each mirror
 * has a constructor that sets starting values, a ConvertFrom that copies a record's fields in
 * after running them through the Anti-Cheat Toolkit Decrypt methods, and a ConvertTo that builds a
 * new record from the values run through the matching Encrypt methods. A few fields, such as
 * IsAvoidingBoss, bossPartIndices and the achievement Type, are copied without conversion. The
 * technology set and segment classes build three-entry lists in their constructors, so positions 0
 * to 2 exist right after construction.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;

[Serializable]
public class DResearchSaveData
{
    public int ResearchLevel;
    public long LastResearchTime;

    public DResearchSaveData()
    {
        ResearchLevel = 0;
        // Stored with DateTime.ToBinary, which also encodes the local kind of DateTime.Now, so
        // read it back with DateTime.FromBinary rather than as ticks; a new record counts as
        // researched at the moment it was created.
        LastResearchTime = DateTime.Now.ToBinary();
    }

    public void ConvertFrom(ResearchSaveData data)
    {
        // Decrypt here and Encrypt in ConvertTo are inverse calls, so loading and then saving
        // keeps the plain values unchanged.
        ResearchLevel = ObscuredInt.Decrypt(data.ResearchLevel);
        LastResearchTime = ObscuredLong.Decrypt(data.LastResearchTime);
    }

    public ResearchSaveData ConvertTo()
    {
        return new ResearchSaveData()
        {
            ResearchLevel = ObscuredInt.Encrypt(ResearchLevel),
            LastResearchTime = ObscuredLong.Encrypt(LastResearchTime),
        };
    }
}

[Serializable]
public class DEnemyShipSaveData
{
    public int CurrentLevel;
    public bool IsAvoidingBoss;
    public List<int> bossPartIndices;
    public double LastDailyBossHP;

    public DEnemyShipSaveData()
    {
        // New enemy ships start at level 1, not 0, with an empty parts list rather than null.
        CurrentLevel = 1;
        IsAvoidingBoss = false;
        bossPartIndices = new List<int>();
        LastDailyBossHP = 0;
    }

    public void ConvertFrom(EnemyShipSaveData data)
    {
        CurrentLevel = ObscuredInt.Decrypt(data.CurrentLevel);
        // A plain bool on both sides, so no Decrypt step is needed.
        IsAvoidingBoss = data.IsAvoidingBoss;
        // The list reference is shared, not copied, so later edits through either object show in
        // both; ConvertTo shares it the same way.
        bossPartIndices = data.bossPartIndices;
        LastDailyBossHP = ObscuredDouble.Decrypt(data.LastDailyBossHP);
    }

    public EnemyShipSaveData ConvertTo()
    {
        return new EnemyShipSaveData
        {
            CurrentLevel = ObscuredInt.Encrypt(CurrentLevel),
            IsAvoidingBoss = IsAvoidingBoss,
            bossPartIndices = bossPartIndices,
            LastDailyBossHP = ObscuredDouble.Encrypt(LastDailyBossHP),
        };
    }
}

[Serializable]
public class DPlayerShipSaveData
{
    public int PlayerShipLevel;

    public DPlayerShipSaveData()
    {
        PlayerShipLevel = 1;
    }

    public void ConvertFrom(PlayerShipSaveData data)
    {
        PlayerShipLevel = ObscuredInt.Decrypt(data.PlayerShipLevel);
    }

    public PlayerShipSaveData ConvertTo()
    {
        return new PlayerShipSaveData()
        {
            PlayerShipLevel = ObscuredInt.Encrypt(PlayerShipLevel),
        };
    }
}

[Serializable]
public class DFleetShipSaveData
{
    public int ShipLevel;
    public int PerksUnlocked;

    public DFleetShipSaveData()
    {
        // Starts at -1, so code reading a fresh entry sees a negative level.
        ShipLevel = -1;
        PerksUnlocked = 0;
    }

    public void ConvertFrom(FleetShipSaveData data)
    {
        ShipLevel = ObscuredInt.Decrypt(data.ShipLevel);
        PerksUnlocked = ObscuredInt.Decrypt(data.PerksUnlocked);
    }

    public FleetShipSaveData ConvertTo()
    {
        return new FleetShipSaveData
        {
            ShipLevel = ObscuredInt.Encrypt(ShipLevel),
            PerksUnlocked = ObscuredInt.Encrypt(PerksUnlocked),
        };
    }
}

[Serializable]
public class DModuleSaveData
{
    public int UnlockedModuleIndex;

    public DModuleSaveData()
    {
        // Also starts at -1, so an unset entry never equals index 0.
        UnlockedModuleIndex = -1;
    }

    public void ConvertFrom(ModuleSaveData data)
    {
        UnlockedModuleIndex = ObscuredInt.Decrypt(data.UnlockedModuleIndex);
    }

    public ModuleSaveData ConvertTo()
    {
        return new ModuleSaveData()
        {
            UnlockedModuleIndex = ObscuredInt.Encrypt(UnlockedModuleIndex),
        };
    }
}

[Serializable]
public class DTechnologySetSaveData
{
    public List<DTechnologySaveData> Technologies;

    public DTechnologySetSaveData()
    {
        Technologies = new List<DTechnologySaveData>();
        // Creates exactly three entries, indices 0 to 2, so ConvertFrom and ConvertTo can work by
        // position.
        for (int i = 0; i < 3; i++)
        {
            Technologies.Add(new DTechnologySaveData());
        }
    }

    public void ConvertFrom(TechnologySetSaveData data)
    {
        // Writes into existing entries instead of adding, so a source with more than three
        // technologies throws ArgumentOutOfRangeException, and one with fewer leaves the remaining
        // entries unchanged.
        for (int i = 0; i < data.Technologies.Count; i++)
        {
            Technologies[i].ConvertFrom(data.Technologies[i]);
        }
    }

    public TechnologySetSaveData ConvertTo()
    {
        var result = new TechnologySetSaveData();
        for (int i = 0; i < Technologies.Count; i++)
        {
            // Assigns by index, so the new record's Technologies list must already hold at least
            // Technologies.Count entries.
            result.Technologies[i] = Technologies[i].ConvertTo();
        }
        return result;
    }
}

[Serializable]
public class DTechnologySaveData
{
    public int TechnologyLevel;

    public DTechnologySaveData()
    {
        TechnologyLevel = 0;
    }

    public void ConvertFrom(TechnologySaveData data)
    {
        TechnologyLevel = ObscuredInt.Decrypt(data.TechnologyLevel);
    }

    public TechnologySaveData ConvertTo()
    {
        return new TechnologySaveData()
        {
            TechnologyLevel = ObscuredInt.Encrypt(TechnologyLevel),
        };
    }
}

[Serializable]
public class DAbilitySaveData
{
    public int CurrentLevel;
    public float Cooldown;

    public DAbilitySaveData()
    {
        CurrentLevel = 0;
        Cooldown = 0f;
    }

    public void ConvertFrom(AbilitySaveData data)
    {
        CurrentLevel = ObscuredInt.Decrypt(data.CurrentLevel);
        Cooldown = ObscuredFloat.Decrypt(data.Cooldown);
    }

    public AbilitySaveData ConvertTo()
    {
        return new AbilitySaveData()
        {
            CurrentLevel = ObscuredInt.Encrypt(CurrentLevel),
            Cooldown = ObscuredFloat.Encrypt(Cooldown),
        };
    }
}

[Serializable]
public class DAchievementSaveData
{
    public AchievementType Type;
    public int Level;
    public double Progress;
    public bool Completed;

    /// <summary>
    /// Completed is not set here and so starts false; the int is cast directly, for example 2
    /// becomes (AchievementType)2.
    /// </summary>
    public DAchievementSaveData(int type)
    {
        Type = (AchievementType)type;
        Level = 0;
        Progress = 0;
    }

    public void ConvertFrom(AchievementSaveData data)
    {
        // Type is copied as is, unlike the numeric fields.
        Type = data.Type;
        Level = ObscuredInt.Decrypt(data.Level);
        Progress = ObscuredDouble.Decrypt(data.Progress);
        Completed = ObscuredBool.Decrypt(data.Completed);
    }

    public AchievementSaveData ConvertTo(int type)
    {
        // The record's type comes from the type argument, not from this object's Type field, so
        // callers must pass the matching value.
        return new AchievementSaveData(type)
        {
            Level = ObscuredInt.Encrypt(Level),
            Progress = ObscuredDouble.Encrypt(Progress),
            Completed = ObscuredBool.Encrypt(Completed),
        };
    }
}

[Serializable]
public class DDailyLoginData
{
    public long FirstLoginTime;
    public long LastLoginTime;

    public DDailyLoginData()
    {
        // Both times start at DateTime.MinValue, the earliest possible DateTime, so any real login
        // time compares as later.
        FirstLoginTime = DateTime.MinValue.ToBinary();
        LastLoginTime = DateTime.MinValue.ToBinary();
    }

    public void ConvertFrom(DailyLoginData data)
    {
        FirstLoginTime = ObscuredLong.Decrypt(data.FirstLoginTime);
        LastLoginTime = ObscuredLong.Decrypt(data.LastLoginTime);
    }

    public DailyLoginData ConvertTo()
    {
        return new DailyLoginData()
        {
            FirstLoginTime = ObscuredLong.Encrypt(FirstLoginTime),
            LastLoginTime = ObscuredLong.Encrypt(LastLoginTime),
        };
    }
}

[Serializable]
public class DIntroOfferData
{
    public long StartTime;
    public int State;

    public DIntroOfferData()
    {
        StartTime = DateTime.MinValue.ToBinary();
        State = 0;
    }

    public void ConvertFrom(IntroOfferData data)
    {
        StartTime = ObscuredLong.Decrypt(data.StartTime);
        State = ObscuredInt.Decrypt(data.State);
    }

    public IntroOfferData ConvertTo()
    {
        return new IntroOfferData()
        {
            StartTime = ObscuredLong.Encrypt(StartTime),
            State = ObscuredInt.Encrypt(State),
        };
    }
}

[Serializable]
public class SegmentData
{
    public SegmentType Type;
    /// <summary>
    /// Left null by SegmentSerializable's constructor, so it must be assigned before use.
    /// </summary>
    public List<DimensionInfo> Info;
}

[Serializable]
public class SegmentSerializable
{
    public List<SegmentData> Segments;

    public SegmentSerializable()
    {
        Segments = new List<SegmentData>();
        // Builds one segment per SegmentType value 0, 1 and 2 in order, so Segments[i].Type equals
        // (SegmentType)i.
        for (int i = 0; i < 3; i++)
        {
            SegmentData segment = new SegmentData();
            segment.Type = (SegmentType)i;
            Segments.Add(segment);
        }
    }
}

[Serializable]
public class DimensionInfo
{
    public string DimensionName;
    public int DimensionWeight;
}
