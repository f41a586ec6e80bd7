/*
 * Effect identifiers in groups: general hit and status effects, then per-character bullet
 * explosions, bomb explosions, bullet fire, bomb fire and melee fire, then unit, boss and general
 * effects. Members take implicit sequential values, so each group's numbers depend on every member
 * above it. Inserting or removing any member shifts all later values, including count, and Unity
 * stores enum fields as integers.
 */
using UnityEngine;

public enum EffectType
{
	NULL = 0,
	HitSmall,
	HitLarge,
    DashEffect,
    DashSmoke,
    DashEffectDelayed,
    BombSpark,
    RockExp,
    Disappear,
    SpawnEffect,
    EyeWallSuck,
    ShieldImpactSmall,
    ShieldImpactLarge,
    Stunned,
    Freezed,
    FreezedEnd,
    Slowed,
    Poisoned,
    Crazy,
    /// <summary>
    /// Underscore placeholders hold numbers, so renaming one in place adds an effect without
    /// renumbering later groups.
    /// </summary>
    _buff_2, _buff_3, _buff_4, _buff_5, _buff_6, _buff_7, _buff_8, _buff_9,

    /// <summary>
    /// The eight buff placeholders end at 26, so this group starts at 27; with its nine
    /// placeholders the next group starts at ByakurenBombExp = 47.
    /// </summary>
    ByakurenBulletExp,
    CirnoBulletExp,
    MarisaBulletExp,
    MystiaBulletExp,
    ReimuSparkBulletExp,
    ReimuTraceBulletExp,
    ReisenBulletExp,
    RemiliaBulletExp,
    TenshiBulletExp,
    SunFlowerFairyBulletExp,
    UtsohuBulletExp,
    _bullet_1, _bullet_2, _bullet_3, _bullet_4, _bullet_5, _bullet_6, _bullet_7, _bullet_8, _bullet_9,

    /// <summary>
    /// Bomb explosion, bullet fire and bomb fire groups list characters alphabetically, unlike
    /// CharacterType, so a CharacterType value is not an offset into them.
    /// </summary>
    ByakurenBombExp,
    CirnoBombExp,
    MarisaBombExp,
    MystiaBombExp,
    ReimuBombExp,
    ReisenBombExp,
    RemiliaBombExp,
    TenshiBombExp,
    UtsuhoBombExp,
    _bomb_1, _bomb_2, _bomb_3, _bomb_4, _bomb_5, _bomb_6, _bomb_7, _bomb_8, _bomb_9,

    ByakurenBulletFire,
    CirnoBulletFire,
    MarisaBulletFire,
    MystiaBulletFire,
    ReimuBulletFire,
    ReisenBulletFire,
    RemiliaBulletFire,
    TenshiBulletFire,
    UtsuhoBulletFire,
    _bulletfire_1, _bulletfire_2, _bulletfire_3, _bulletfire_4, _bulletfire_5, _bulletfire_6, _bulletfire_7, _bulletfire_8, _bulletfire_9,

    ByakurenBombFire,
    CirnoBombFire,
    MarisaBombFire,
    MystiaBombFire,
    ReimuBombFire,
    ReisenBombFire,
    RemiliaBombFire,
    TenshiBombFire,
    UtsuhoGatherEffect,
    _bombfire_1, _bombfire_2, _bombfire_3, _bombfire_4, _bombfire_5, _bombfire_6, _bombfire_7, _bombfire_8, _bombfire_9,

    ByakurenMeleeFire,
    CirnoMeleeFire,
    MarisaMeleeFire,
    MystiaMeleeFire,
    ReimuMeleeFire,
    ReisenMeleeFire,
    RemiliaMeleeFire,
    TenshiMeleeFire,
    /// <summary>
    /// Melee fire has ten placeholders, from _meleefire_0, against nine in the other character
    /// groups.
    /// </summary>
    _meleefire_0, _meleefire_1, _meleefire_2, _meleefire_3, _meleefire_4, _meleefire_5, _meleefire_6, _meleefire_7, _meleefire_8, _meleefire_9,
    //Merge with recyclers
    GuiltyBagExplosive,
    SunFlowerFairyBulletFire,
    BloodSplit,
    MagicSplit,
    PowerCoreExp,
    MiyakoYosikaExp,
    SunFlowerFairyBlackBulletFire,
    SunFlowerFairyBlackExp,
    SunFlowerFairyBlackGather,
    ImaizumiKagerouBulletExp,
    ImaizumiKagerouGather,
    ImaizumiKagerouRoar,
    SunFlowerFairyYellowExp,
    BossRemiliaBloodSuckEnd,
    BossRemiliaNncExpCircleL,
    BossRemiliaNncExpCircleR,
    BossRemiliaNncExp,
    BossRemiliaDeathExp, 
    BossRemiliaBatAppear,
    BossRemiliaBatDisappear,
    TenshiFeatherExp, 
    TenshiFeatherLightExp,
    KokoroBlueExp,
    BossCirnoSpellCircle,
    KokoroFireGravityExp,
    KokoroHappyExp,
    SuikaBulletExp,
    SuikaGather,
    SuikaBulletExpLarge,
    SuikaBulletExpHuge,
    SuikaJump,
    SuikaJumpImpact,

    /// <summary>
    /// Creep placeholders _creep_12 to _creep_29 take eighteen numbers before MagicWallImpact.
    /// </summary>
    _creep_12,
    _creep_13, _creep_14, _creep_15, _creep_16, _creep_17, _creep_18, _creep_19, _creep_20, _creep_21, _creep_22,
    _creep_23, _creep_24, _creep_25, _creep_26, _creep_27, _creep_28, _creep_29,
    MagicWallImpact,

    SwitchFX,
    WaterSpark,
    Confuse,

    _General_2, _General3, _General4, _General_5, _General_6,
    _General7, _General8, _General9,
    count
}
