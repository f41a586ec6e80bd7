/*
 * Drives a charge-then-fire laser beam. The caller calls Fire repeatedly while input is held and
 * Cease on release. Fire waits out a start delay, the cooldown and an ammo check before it opens a
 * round. Round then runs on each later Fire call: first a charge phase where the beam only tracks
 * a forward raycast, then a fire phase that takes a one-time ammo cost and then damages enemies at
 * the beam end on every call while draining ammo, and finally EndLaserFire tears the beam down.
 * FixedUpdate moves the three shared timers, and the per-call amounts are scaled by
 * Time.fixedDeltaTime, so the per-second rates hold when Fire is called once per physics step.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(CharacterSystem))]
public class MarisaWeapon : MonoBehaviour, IWeaponBase
{
    public float ammoPerShoot0 = 40f;//每次发射消耗的弹药量（子弹数

    public float ammoPerShoot1 = 20f;//每次发射消耗的弹药量

    /// <summary>
    /// The constants 0, 1 and 2 match the cases that AmmoPerShoot and Round switch on for the two
    /// upgrade levels.
    /// </summary>
    public static class MarisaUpgrade { public const int UpgradeOne = 0, UpgradeTwo = 1, UpgradeThree = 2; }
    [Range(0, 2)]
    [Header("===小伞的升级===")]
    public int upgradelevel_1 = 0;

    public float ammoPerShoot2;//每次发射消耗的弹药量
    [Range(0, 2)]
    public int upgradelevel_2 = 0;

    public float damagePerSec0 = 80f;//每秒伤害

    public float damagePerSec1 = 100f;//每秒伤害

    public float damagePerSec2 = 120f;//每秒伤害

    [Header("===弹药参数===")]
    public float maxAmmo = 100f;
    public float currentAmmo = 100f;//子弹库存
    public float ammoKeepShootPerSec = 1f;//持续射击每秒消耗

    [Header("===武器属性===")]
    public float coolDownTime = 0.5f;//射击间隔
    public float fireDelayTime = 0.2f;//射击延时
    public float firePrepareTime = 0.2f;//射击准备时间
    public float firingTime = 0.2f;//射击持续时间

    [Header("===其他属性===")]
    public float damageRadius = 0.5f; //伤害检测半径
    public float damageForce = 2000f;//伤害推力
    public float maxRange = 50f;//最大射击距离

    public float knockBackSpeed = 5f;//射击后坐
    public float knockBackTime;

    /// <summary>
    /// Raycast layers 0, 9, 11 and 28 combined: 1 + 512 + 2048 + 268435456 = 268437505.
    /// </summary>
    private const int BulletPlayerMask = 1 << 0 | 1 << 9 | 1 << 11 | 1 << 28;//碰撞层计算
    private Unit playerUnit;

    /// <summary>
    /// OnFire is true from the first Fire call until Cease. OnRound is true while a charge or fire
    /// round is running. isInstant marks that the one-time start of the fire phase has not happened
    /// yet in this round.
    /// </summary>
    private bool OnFire = false;
    private bool OnRound = false;
    private bool isInstant = true;

    private float coolDownTimer = 0f;
    private float fireDelayTimer = 0f;
    /// <summary>
    /// roundTimer starts at float.MaxValue so it reads as far past any round until Fire resets it
    /// to 0. Adding small steps to MaxValue leaves it unchanged.
    /// </summary>
    private float roundTimer = float.MaxValue;

    public float MaxAmmo
    {
        get
        {
            return maxAmmo;
        }
    }

    public float CurrentAmmo
    {
        get
        {
            return currentAmmo;
        }
        set
        {
            currentAmmo = value;
        }
    }

    /// <summary>
    /// The ammo cost of one round is picked by upgradelevel_1. Any value outside 0 to 2 falls back
    /// to the level 0 cost.
    /// </summary>
    public float AmmoPerShoot
    {
        get
        {
            switch (upgradelevel_1)
            {
                case 0:
                    {
                        return ammoPerShoot0;
                    }
                case 1:
                    {
                        return ammoPerShoot1;
                    }
                case 2:
                    {
                        return ammoPerShoot2;                          
                    }
                default:
                    {
                        return ammoPerShoot0;
                    }
            }
        }

    }


    public float explosiveRadius;
    public float stunTime;
    public float knockBackUpSpeed;


    void Awake()
    {
        playerUnit = GetComponentInParent<Unit>();
    }

    /// <summary>
    /// The cooldown and delay timers count down below zero and roundTimer counts up, all by one
    /// physics step.
    /// </summary>
    void FixedUpdate()//保持
    {
        coolDownTimer -= Time.fixedDeltaTime;
        fireDelayTimer -= Time.fixedDeltaTime;
        roundTimer += Time.fixedDeltaTime;
    }

    /// <summary>
    /// 开始射击（在一定条件下触发输出）
    /// </summary>
    public bool Fire()
    {
        bool fireTrigger = false;

        // Only the first call after a Cease arms the start delay. While input is held, later calls
        // leave fireDelayTimer running, so with fireDelayTime 0.2 no round can begin for about 0.2
        // s.
        if (OnFire == false)//输入转判定
        {
            OnFire = true;
            fireDelayTimer = fireDelayTime;//射击准备
        }

        if (fireDelayTimer < 0)//射击判定
        {
            if (coolDownTimer<0)//冷却判定
            {
                if(currentAmmo>=AmmoPerShoot)//弹数判定
                {
                    // A new round resets roundTimer and isInstant but returns false. The true
                    // result comes only from Round, on the call where the fire phase begins.
                    if (OnRound == false)
                    {
                        OnRound = true;
                        isInstant = true;//瞬时判定
                        roundTimer = 0;
                        fireTrigger = false;
                    }
                    else
                    {
                        fireTrigger = false;
                    }
                }
                else
                {
                    fireTrigger = false;
                }
            }
            else
            {
                fireTrigger = false;
            }    
        }
        else
        {
            fireTrigger = false;
        }

        if(OnRound)
        {
            bool roundFired;
            // Round returns false once the round ends, which clears OnRound so the checks above
            // can start another round after the cooldown.
            OnRound = Round(out roundFired);
            if (roundFired)
            {
                fireTrigger = true;
            }
        }
        return fireTrigger;
    }

    /// <summary>
    /// 射击设定（持续时间等，延续判定）
    /// </summary>
    private bool Round(out bool fireTrigger)
    {
        bool roundSet = true;
        fireTrigger = false;
        // This is the round end. With the defaults and a 0.02 step the limit is 0.2 + 0.2 - 0.02 =
        // 0.38. Charging covers roundTimer below 0.2 and firing covers 0.2 up to 0.38.
        if (roundTimer > firePrepareTime + firingTime - Time.fixedDeltaTime)
        {
            EndLaserFire();
            roundSet = false;
        }
        else if (roundTimer < firePrepareTime)
        {
            // The beam object and charge sound are created lazily on the first charge call of each
            // round, because EndLaserFire clears LaserBeam.
            if (LaserBeam == null)
            {
                LaserBeam = (Instantiate(LaserBeamProto) as GameObject).GetComponent<UVAnimLineRenderer>();
                beamAudioSource = AudioManager.instance.AudioPlay(playerUnit.attachPoints.shootPoint.gameObject, laserChargeAudio);
            }
            LaserBeam.startNode.position = playerUnit.attachPoints.shootPoint.position;

            Ray smashRay = new Ray(playerUnit.attachPoints.shootPoint.position, playerUnit.transform.forward);
            RaycastHit hitInfo;
            bool hasHit = Physics.Raycast(smashRay, out hitInfo, maxRange,BulletPlayerMask);
            if (hasHit)
            {
                LaserBeam.endNode.position = hitInfo.point;
                LaserBeam.endNode.rotation = Quaternion.LookRotation(hitInfo.normal);
            }
            else
            {
                LaserBeam.endNode.position = smashRay.GetPoint(maxRange);
            }
        }
        else
        {
            // This block runs once per round. It reports the shot, starts the fire animation and
            // sound, restarts the cooldown and deducts the full AmmoPerShoot, for example 40 at
            // level 0.
            if (isInstant)
            {
                isInstant = false;
                fireTrigger = true;
                LaserBeam.GetComponent<Animator>().CrossFade("Fire", 0.2f);
                beamAudioSource = AudioManager.instance.AudioPlay(playerUnit.attachPoints.shootPoint.gameObject, laserFireAudio, "beam");
                coolDownTimer = coolDownTime;
                currentAmmo -= AmmoPerShoot;
            }

            // The round stops early when the ammo left cannot pay one step of drain. With the
            // defaults that is 1 × 0.02 = 0.02.
            if (currentAmmo < ammoKeepShootPerSec * Time.fixedDeltaTime)
            {
                EndLaserFire();
                roundSet = false;
            }
            else
            {
                LaserBeam.startNode.position = playerUnit.attachPoints.shootPoint.position;

                Ray smashRay = new Ray(playerUnit.attachPoints.shootPoint.position, playerUnit.transform.forward);
                RaycastHit hitInfo;
                bool hasHit = Physics.Raycast(smashRay, out hitInfo, maxRange, BulletPlayerMask);
                
                if (hasHit)
                {
                    LaserBeam.endNode.position = hitInfo.point;
                    LaserBeam.endNode.rotation = Quaternion.LookRotation(hitInfo.normal);
                }
                else
                {
                    LaserBeam.endNode.position = smashRay.GetPoint(maxRange);
                    // When nothing is hit, the end node is turned to face back toward the shooter.
                    LaserBeam.endNode.rotation = Quaternion.LookRotation(-playerUnit.transform.forward);
                }

                // hitSoundInt goes 1, 0, -1 and then resets, so the hit sound plays on every
                // second call.
                hitSoundInt--;
                if (hitSoundInt < 0)
                {
                    hitSoundInt = 1;
                    AudioManager.instance.AudioPlay(LaserBeam.endNode.gameObject, laserHitAudio, "Laser");
                }

               
                // Only units that both the sphere query and IsEnemy report as enemies are
                // affected.
                List<Unit> smashedUnit = DamageSystem.GetEnemyUnitsInSphere(playerUnit, LaserBeam.endNode.position, damageRadius);
                for (int i = 0; i < smashedUnit.Count; i++)
                {
                    if (playerUnit.IsEnemy(smashedUnit[i]))
                    {
                        UnitStatus status = null;
                        // Stun and knockback are applied only when their durations are above zero.
                        // Both can stack on the same call.
                        if(stunTime>0)
                        {
                            status = new StunStatus(smashedUnit[i], stunTime, playerUnit);
                            smashedUnit[i].AddStatus(status);
                        }

                        if (knockBackTime > 0)
                        {
                            status = new KnockbackStatus(smashedUnit[i], knockBackSpeed, knockBackUpSpeed, transform.forward, knockBackTime, playerUnit);
                            smashedUnit[i].AddStatus(status);
                        }

                        // The damage rate is picked by upgradelevel_2, and any out-of-range value
                        // uses the level 0 rate.
                        float damage = damagePerSec0;                       
                        switch (upgradelevel_2)
                        {
                            case 0:
                                {
                                    damage = damagePerSec0;
                                    break;
                                }
                            case 1:
                                {
                                    damage = damagePerSec1;
                                    break;
                                }
                            case 2:
                                {
                                    damage = damagePerSec2;
                                    break;
                                }
                            default:
                                {
                                    damage = damagePerSec0;
                                    break;
                                }
                        }

                        // Damage is scaled to one step. At level 0 this is 80 × 0.02 = 1.6 per
                        // call.
                        DamageSystem.UnitDamageTarget(playerUnit, smashedUnit[i], DamageType.Ranged,
                            damage*Time.fixedDeltaTime, damageForce, hitInfo.point, playerUnit.transform.forward, explosiveRadius, true, true);
                    }
                }

                // The drain is paid after damage on every fire-phase call. With the defaults that
                // is 0.02 per call.
                currentAmmo -= ammoKeepShootPerSec * Time.fixedDeltaTime;
            }
        }
        return roundSet;
    }

    /// <summary>
    /// 停止射击（在一定条件下触发）
    /// </summary>
    public bool Cease()
    {
        // EndLaserFire runs even when nothing is firing. The return value only tells whether a
        // fire was in progress. Clearing OnFire means the next Fire call re-arms the start delay.
        EndLaserFire();
        if (OnFire)
        {
            OnFire = false;
            OnRound = false;
            return true;
        }
        else
        {
            return false;
        }
    }

    [Header("=====激光=====")]
    public Object LaserBeamProto;
    public AudioSource laserFireAudio;
    public AudioSource laserChargeAudio;
    public AudioSource laserHitAudio;

    UVAnimLineRenderer LaserBeam;
    private AudioSource beamAudioSource;
    private int hitSoundInt;

    private void EndLaserFire()
    {

        // The beam is not destroyed at once. It fades with the End animation and its particles are
        // stopped, and it is destroyed after 1 s. LaserBeam is cleared so the next round creates a
        // fresh beam.
        if (LaserBeam)
        {
            LaserBeam.GetComponent<Animator>().CrossFade("End", 0.3f);
            if (beamAudioSource != null)
            {
                beamAudioSource.Stop();
            }

            ParticleSystem[] particles = LaserBeam.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].Stop();
            }

            Destroy(LaserBeam.gameObject, 1f);
            LaserBeam = null;
        }
        // The ammo is truncated toward zero after every end call, so 57.62 becomes 57. This drops
        // the fractional part left by the per-step drain.
        currentAmmo = (int)currentAmmo;
    }

}
