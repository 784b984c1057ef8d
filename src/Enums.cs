/// <summary>
/// Quest life cycle; saved as int and compared by order (below Ready, from Removed on: QuestManager.Load
/// "greater than 5"). Locked is 0, the saved state of a quest a new game has not saved yet; a quest saved
/// while showing its last message (Exit) loads as done.
/// </summary>
public enum QuestState
{
    None = -1,
    Locked,
    Listening,
    Ready,
    Intro,
    Active,
    Completed,
    Removed,
    Exit,
    Discarded
}

/// <summary>Scripted quests; the int is the QuestData.QuestID, and paired names share one quest.</summary>
public enum ScriptedQuestType
{
    FTUE_Tap = 1,
    Tap = FTUE_Tap,
    FTUE_KillEnemy = 2,
    KillEnemies = FTUE_KillEnemy,
    FTUE_LevelUpShip = 3,
    KillBoss = 4,
    HarvestGold = 5,
    FTUE_Cinematic = 6,
    FTUE_UnlockQuadrupo = 7,
    UnlockQuadrupo = FTUE_UnlockQuadrupo,
    LevelUpMainShip = 8,
    FTUE_Module = 9,
    ModuleUnlock = FTUE_Module,
    UnlockMirage = 10,
    LevelQuadrupo = 11,
    UpgradeQuadrupo = 12,
    LevelUpMainShip2 = 13,
    LevelMainShip3 = LevelUpMainShip2,
    UnlockLaser = 14,
    FTUE_UseLaser = 15,
    PerformResearch = 16,
    FTUE_GoldShipment = 17
}

/// <summary>Which parts of the quest strip a dialogue step shows.</summary>
public enum QuestLayoutStyle
{
    None,
    OnlyMessage,
    LastMessage,
    QuestWithProgress,
    QuestWithoutProgress,
    QuestWithoutGoTo,
    QuestWithoutGoToAndProgress,
    QuestComplete,
    QuestCompleteWithoutProgress,
    AcceptButtons,
    NoButton
}

/// <summary>Whether quest progress counts only what happens after the start (Relative) or the current total (Absolute).</summary>
public enum QuestTargetType
{
    None,
    Relative,
    Absolute
}

/// <summary>Currency a quest pays out; Credits is the Data currency.</summary>
public enum RewardType
{
    None,
    Gold,
    Crystals,
    Credits
}

/// <summary>Helper character animation; the names are the Animator triggers, None/Null keep the current one.</summary>
public enum JeevesState
{
    None,
    Null = None,
    Idle,
    Appear,
    Rich
}

/// <summary>Helper character tutorial step saved in FTUESaveData.</summary>
public enum JeevesFTUEState
{
    None
}

/// <summary>Story tutorial progress saved in FTUESaveData.</summary>
public enum FTUEState
{
    StoryStarted,
    ResearchAvailable
}

/// <summary>Kind of a configured helper-character quest.</summary>
public enum JeevesQuestType
{
}

/// <summary>Bottom menu tabs; the value indexes MenuTab's buttons and scroll panels.</summary>
public enum Tab
{
    Ship = 0,
    Fleet,
    Tech,
    Shop
}

/// <summary>Open bottom menu page; cast from the Tab index, so it keeps Tab's order.</summary>
public enum BottomMenuState
{
    Ship = 0,
    Fleet,
    Tech,
    Shop
}

/// <summary>Fleet ship class (colour, class bonuses); None for the player ship and class-less perks.</summary>
public enum ShipClass
{
    None,
    Arcane,
    Void,
    Infernal
}

/// <summary>Kind of enemy on screen; None is the "any/not forced" wildcard.</summary>
public enum EnemyType
{
    Normal = 0,
    None,
    MiniBoss,
    MegaBoss,
    DailyBoss,
    GoldenEnemy
}

/// <summary>Boss body part slot.</summary>
public enum PartName
{
    Head,
    Wing,
    Turret
}

/// <summary>Ability a boss can use against the player.</summary>
public enum BossAbilityType
{
    BlackHole,
    EMP,
    Regenerative
}

/// <summary>Source of damage dealt to an enemy.</summary>
public enum DamageType
{
    Projectile,
    Ability
}

/// <summary>Player ship upgrade state: plain level-up or a module milestone.</summary>
public enum PlayerShipState
{
    Normal,
    Milestone
}

/// <summary>Fleet ship upgrade state.</summary>
public enum FleetShipState
{
    Locked,
    Normal,
    PerkUpgrade,
    Maxed
}

/// <summary>Stat raised by a fleet ship perk.</summary>
public enum FleetShipUpgradeStats
{
    None,
    SelfDamageMultiplier,
    AllDamageMultiplier,
    GoldDroppedMultiplier,
    SelfASMultiplier,
    AllASMultiplier,
    SelfProjectileSpeed,
    ClassDamageMultiplierArcane,
    ClassDamageMultiplierVoid,
    ClassDamageMultiplierInfernal,
    ClassCriticalRateArcane,
    ClassCriticalRateVoid,
    ClassCriticalRateInfernal,
    ClassCriticalDamageMultiplierArcane,
    ClassCriticalDamageMultiplierVoid,
    ClassCriticalDamageMultiplierInfernal,
    ClassASMultiplierArcane,
    ClassASMultiplierVoid,
    ClassASMultiplierInfernal
}

/// <summary>Stat raised by a player ship module perk.</summary>
public enum ModuleUpgradeStats
{
    SelfDamageMultiplier,
    SelfCriticalRate,
    SelfCriticalDamageMultiplier,
    GoldDroppedMultiplier,
    DamageToBoss,
    SelfProjectileSpeed
}

/// <summary>Common technology perk stat; the int builds the key BOOSTER_COMMON_n.</summary>
public enum CommonTechnologyType
{
    None,
    AllDamageMultiplier,
    ClassDamageMultiplierArcane,
    ClassDamageMultiplierVoid,
    ClassDamageMultiplierInfernal
}

/// <summary>Unique technology perk stat; the int builds the key BOOSTER_UNIQUE_n.</summary>
public enum UniqueTechnologyType
{
    NONE,
    PlayerShipDamageMultiplier,
    ClassCriticalRateArcane,
    ClassCriticalRateVoid,
    ClassCriticalRateInfernal,
    ClassCriticalDamageMultiplierArcane,
    ClassCriticalDamageMultiplierVoid,
    ClassCriticalDamageMultiplierInfernal,
    AllCriticalRate,
    AllCriticalDamageMultiplier,
    AllASMultiplier,
    ClassASMultiplierArcane,
    ClassASMultiplierVoid,
    ClassASMultiplierInfernal,
    LaserCooldownReductionMultiplier,
    SalvoCooldownReductionMultiplier,
    BuffCooldownReductionMultiplier,
    DebuffCooldownReductionMultiplier,
    DoubleAtkCooldownReductionMultiplier,
    SpiritBombCooldownReductionMultiplier,
    LaserDurationMultiplier,
    SalvoDurationMultiplier,
    BuffDurationMultiplier,
    DebuffDurationMultiplier,
    DoubleAtkDurationMultiplier,
    SpiritBombDurationMultiplier,
    SpiritBombGoldMultiplier,
    BossHPReduction,
    GoldDropMultiplier,
    DoubleQTESpawnRate,
    BossTimerIncrement,
    AllGoldMultiplier,
    UpgradeDiscount,
    QTESpawnRate,
    BossGoldDrop,
    GoldenEnemySpawnRate,
    AreaSizeReduction,
    GoldenEnemyGoldDropMultiplier,
    StartDistanceReduction,
    FleetDmgToPlayerShipDmg,
    IdleGoldMultiplier,
    CrystalsDropRate,
    CreditPayoutMultiplier
}

/// <summary>Ability life cycle: locked, ready to use, in effect, cooling down.</summary>
public enum AbilityState
{
    Locked,
    Available,
    Effect,
    Cooldown
}

/// <summary>How an ability was used: normally, the cheap short use (Sasta, 40% of the effect time) or the premium use.</summary>
public enum AbilityUsageType
{
    Normal,
    Sasta,
    Premium
}

/// <summary>The game's currencies; Data is the research currency.</summary>
public enum CurrencyType
{
    Gold,
    Crystal,
    Data
}

/// <summary>Kind of on-screen feedback banner.</summary>
public enum FeedbackType
{
    GoldReward,
    DataReward,
    SuperLaser,
    BossKill,
    GoldBossKill,
    SectorClear,
    SectorLoading
}

/// <summary>Which page of a two-state popup window is shown.</summary>
public enum PopupState
{
    State_1,
    State_2
}

/// <summary>Kind of popup.</summary>
public enum PopupType
{
    QTE
}

/// <summary>Reward of a premium (crystal) QTE.</summary>
public enum PremiumQTEType
{
    None,
    GoldBurst,
    AbilityUse,
    AutoTapper
}

/// <summary>Reward of an ad QTE.</summary>
public enum AdQTEType
{
    None,
    GoldenEnemy,
    GoldenNova,
    Crystals,
    GoldenReward
}

/// <summary>Reward of a free QTE.</summary>
public enum FreeQTEType
{
    None,
    NuclearSalvo,
    OverDrive,
    DisruptorField,
    TwinDragon,
    Crystals,
    GoldenReward
}

/// <summary>Shop entries, 0 to 10 in this order; the item name is the enum text.</summary>
public enum ShopItemType
{
    GoldBurst,
    AbilityRefresh,
    EnemyKiller,
    AutoTapper,
    SKU1,
    SKU2,
    SKU3,
    SKU4,
    SKU5,
    SKU6,
    RestorePurchases
}

/// <summary>In-app purchase packs (Shard..Trove match SKU1..SKU6); IAPConfig seeds values 0 to 6, the last is the intro offer.</summary>
public enum IAPType
{
    Shard,
    Set,
    Bundle,
    Pile,
    Cache,
    Trove,
    IntroOffer
}

/// <summary>Graphics quality; the "Quality" pref holds 1 to 3, and 0 means not benchmarked yet.</summary>
public enum QualityMode
{
    NotBenchmarked = 0,
    NotSet = NotBenchmarked,
    High = 1,
    Medium = 2,
    Low = 3
}

/// <summary>Local notifications the game schedules; the int is the notification id.</summary>
public enum CustomNotificationTypes
{
    DailyBoss,
    NextFleetShipUnlock
}

/// <summary>Store the build targets; AnalyticsConfig seeds values 0 to 4.</summary>
public enum TargetStore
{
    None,
    GooglePlay,
    AppStore,
    PlayPhone,
    Test
}

/// <summary>Analytics segment dimension, 0 to 2.</summary>
public enum SegmentType
{
    Enemy,
    Comic,
    SectorNumber
}

/// <summary>Side of the player ship a module sits on.</summary>
public enum ModulePosition
{
    LEFT,
    RIGHT
}

/// <summary>Stat a StatStrip shows (spellings as used).</summary>
public enum CurrentStatType
{
    None,
    ShipLevel,
    AliiedShipLevels,
    DmgMultiplier,
    VoidDmgMulitpier,
    ArcaneDmgMulitpier,
    InfernalDmgMulitpier,
    GoldDropMulitpier,
    TimeSinceResearch
}
