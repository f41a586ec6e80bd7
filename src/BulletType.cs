using UnityEngine;

/// <summary>
/// Enumerations used to form projectile's string name at initialisation
/// NOTE: THESE ENUM MUST MATCH ABILITYVALUE.ASSET's STRING VALUE FORMAT
/// YOU HAVE BEEN WARNED
/// </summary>
public enum BulletType
{
	//ugly... haha someone help me to explain the name =_=
	BulletReimuCard = 0,
	/// <summary>
	/// Each member takes the next integer after the one before it, so inserting one shifts every
	/// later value; add new bullets just before count.
	/// </summary>
	BulletReimuTrace,
	BulletReimuShadowBall,
	BulletTenshiSpread,
    BulletTenshiKeyStone,
	BulletRemliaBasic,
	BulletRemliaBomb,
    BulletCirnoIce,
    BulletCirnoBomb,
	BulletReisenBasic,
	BulletReisenBomb,
    BulletMystiaBasic,
    BulletMystiaBomb,
    BulletByakurenBasic,
    BulletByakurenBomb,
    BulletSunFlowerFairy,
    BulletMarisaBomb,
    BulletGuilityBagExp,
    BulletMiyakoYosika,
    BulletSunFlowerFairyBlackRocket,
    BulletSunFlowerFairyBlackRocketLarge,
    BulletImaizumiKagerou,
    BulletSunFlowerFairyBlueBounce,
    BulletSunFlowerFairyPurpleRocket,
    BulletSunFlowerFairyPurpleRocketLarge,
    BulletSunFlowerFairyYellowBlizzard,
    BulletBossRemiliaBasicSlow,
    BulletBossRemiliaBasicFast,
    BulletBossRemiliaGungnir,
    BulletExplosiveObject,
    BulletBossCirnoIcicleFallFast,
    BulletBossCirnoIcicleFallSlow,
    BulletBossCirnoPerfectFreeze,
    BulletTenshiGoddess,
    BulletTenshiGoddessSwordWave,
    BulletImaizumiKagerouFast,
    BulletFairyMaid,
    BulletFairyMaidBounce,
    BulletKokoroFire,
    BulletKokoroSadFace,
    BulletKokoroFireGravity,   
    BulletKokoroAngryFace,
    BulletKokoroHappyFace,
    BulletKokoroFinal,
    BulletUtsuho,
    BulletUtsuhoChild,
    BulletUtsuhoBomb,
    BulletSuikaFire,
    BulletSuikaFog,
    BulletSuikaNormal,
    BulletSuikaRockLarge,
    BulletSuikaRockHuge,
    BulletSuikaCircle,

    /// <summary>
    /// count stays last and equals the number of bullet kinds above it, 53 now.
    /// </summary>
    count,
}
