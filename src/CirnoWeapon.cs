/*
 * A single-shot weapon polled through Fire each frame the trigger is held and stopped through
 * Cease. FixedUpdate runs the cooldown, first-shot delay and round timers. Fire opens a round once
 * the delay, cooldown and ammo allow it, and reports that opening to the caller. Round fires one
 * bullet after the preparation time, turned by a random yaw spread. It fills in the bullet's
 * freeze chance from one upgrade level and its blast radius and damage from the other, then adds a
 * muzzle effect. The same round timer later closes the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CharacterSystem))]
public class CirnoWeapon : MonoBehaviour, IWeaponBase
{
    //主人
    private Unit playerUnit;
    //是否开火
    private bool OnFire;
    private bool OnRound;                               //是否射击间隔
    //自动计时器
    private float coolDownTimer;	                    //武器冷却计时器
    private float fireDelayTimer;                       //第一发子弹开火延迟

    //音效
    [Header("===声音设置===")]
    public AudioSource[] shootSound;

    /// <summary>
    /// Names the three values that both upgrade switches accept.
    /// </summary>
    public static class CirnoUpgrade { public const int UpgradeOne = 0, UpgradeTwo = 1, UpgradeThree = 2; }
    /// <summary>
    /// Selects freezeChance0, 1 or 2 for each bullet; the Inspector limits it to 0–2.
    /// </summary>
    [Range(0, 2)]
    [Header("===小伞的升级===")]
    public int upgradelevel_1;

    //1阶：每发子弹命中后5%概率造成冻结
    public float freezeChance0 = 0.05f;
    //2阶：每发子弹命中后7.5%概率造成冻结
    public float freezeChance1 = 0.075f;
    //3阶：每发子弹命中后10%概率造成冻结
    public float freezeChance2 = 0.1f;

    /// <summary>
    /// Selects the matching damageRadius and damageValue pair, so tier 2 gives a 1.0 radius with 10
    /// damage.
    /// </summary>
    [Range(0, 2)]
    public int upgradelevel_2;

    //1阶：冰霜弹爆炸波及半径0.50米；2阶：半径0.75米；3阶：半径1.00米
    public float damageRadius0 = 0.5f;
    public float damageRadius1 = 0.75f;
    public float damageRadius2 = 1f;
    /// <summary>
    /// Per-shot damage for each tier, paired with the radius of the same index.
    /// </summary>
    public float damageValue0 = 8f;
    public float damageValue1 = 9f;
    public float damageValue2 = 10f;


    private bool isInstant = true;

    //弹药信息
    [Header("===弹药参数===")]
    public float maxAmmo = 100f;
    public float currentAmmo = 100f;                //当前弹药
    public float ammoPerShoot = 1f;     			//每次子弹消耗

    //武器冷却参数
    [Header("===武器属性===")]
    public float coolDownTime = 0.5f;               //武器冷却时间
    public float fireDelayTime = 0.2f;              //开火延迟
    public float firePrepareTime = 0.2f;            //开火预备动画时间
    public float firingTime = 0.2f;                 //开火动画时间
    /// <summary>
    /// Starts at infinity, so no round counts as in progress until Fire sets it to 0.
    /// </summary>
    private float roundTimer = Mathf.Infinity;      //射击间隔

    //Damage
    [Header("===伤害属性===")]
    public DamageType damageType = DamageType.Ranged;
    public float damageForce = 500f;                 //击飞时的力，若武器没击飞效果设为0

    //射击偏移
    [Header("===武器特别属性===")]
    public float fireOffset = 10;                    //射击偏转角度

    //IWeaponBase接口
    public float MaxAmmo { get { return maxAmmo; } }
    public float CurrentAmmo { get { return currentAmmo; } set { currentAmmo = value; } }
    public float AmmoPerShoot { get { return ammoPerShoot; } }

   
    void Awake()
    {
        playerUnit = GetComponentInParent<Unit>();
    }

    /// <summary>
    /// Timers advance per physics step. coolDownTimer starts at 0 and Fire requires it below zero,
    /// so the first shot waits at least one step.
    /// </summary>
    void FixedUpdate()
    {
        //更新计时器
        coolDownTimer -= Time.fixedDeltaTime;
        fireDelayTimer -= Time.fixedDeltaTime;
        roundTimer += Time.fixedDeltaTime;
    }

    //开火
    public bool Fire()
    {
        // Meant to be called on every frame the trigger is held. The first call after a Cease
        // starts the fireDelayTime countdown. Later calls open a round only when that delay and
        // the cooldown are below zero, ammo covers ammoPerShoot and no round is open.
        bool fireTrigger = false;
        if (OnFire == false)
        {
            OnFire = true;
            fireDelayTimer = fireDelayTime;
        }
        if (fireDelayTimer < 0)
        {
            //如果武器冷却完成
            if (coolDownTimer < 0)
            {
                //如果弹药够
                if (currentAmmo >= ammoPerShoot)
                {
                    if (OnRound == false)
                    {
                        OnRound = true;
                        isInstant = true;
                        roundTimer = 0;
                        // Unlike the alternating weapon, every round opening reports true, once
                        // per round.
                        fireTrigger = true;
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

        //开火
        if (OnRound)
            OnRound = Round();

        //传回是否开火（判定在角色攻击循环里）
        return fireTrigger;
    }

    /// <summary>
    /// Returns false once roundTimer passes firePrepareTime + firingTime. With the defaults, the
    /// shot goes out at 0.2 s, the round ends after 0.4 s, and the 0.5 s cooldown set by the shot
    /// lets the next round open about 0.7 s after this one began.
    /// </summary>
    private bool Round()
    {
        bool roundSet = true;

        if (roundTimer < firePrepareTime)                                                //Perparation Time 开枪前延时
        {
        }
        //Instant Fire 初始化开枪
        else
        {
            // The first call past the preparation time fires once, and clearing isInstant stops
            // later calls in the round from firing again. The heading is the unit's rotation
            // turned by a random yaw between -fireOffset and fireOffset degrees, so -10 to 10 with
            // the default.
            if (isInstant)
            {
                isInstant = false;

                //Bullet rotation 子弹的transform
                Quaternion playerRotation = playerUnit.transform.rotation;
                //偏转
                playerRotation *= Quaternion.Euler(0, UnityEngine.Random.Range(-fireOffset, fireOffset), 0);

                //创建子弹gameobject
                Bullet bullet = BulletSystem.CreateBullet(playerUnit, BulletType.BulletCirnoIce, playerUnit.attachPoints.shootPoint.position, playerRotation, true);

                //给子弹填参数
                switch (upgradelevel_1)                        //子弹特效
                {
                    // Bullet parameters are set right after creation, before the bullet gets a
                    // physics step.
                    case 0:
                        bullet.freezeChance = freezeChance0;

                        break;
                    case 1:
                        bullet.freezeChance = freezeChance1;

                        break;
                    case 2:
                        bullet.freezeChance = freezeChance2;

                        break;

                    // Values outside 0–2, which can only come from code, fall back to the first
                    // tier.
                    default:
                        bullet.freezeChance = freezeChance0;

                        break;
                }
                switch (upgradelevel_2)                        //子弹伤害
                {
                    case 0:
                        //触发后的爆炸半径
                        bullet.damageRadius = damageRadius0;
                        //设置单发子弹伤害
                        bullet.SetBulletDamage(damageValue0, damageType, damageForce);

                        break;
                    case 1:
                        bullet.damageRadius = damageRadius1;
                        bullet.SetBulletDamage(damageValue1, damageType, damageForce);

                        break;
                    case 2:
                        bullet.damageRadius = damageRadius2;
                        bullet.SetBulletDamage(damageValue2, damageType, damageForce);

                        break;

                    // Any out-of-range level falls back to the first tier's radius and damage
                    // together, so the pair never mixes tiers.
                    default:
                        bullet.damageRadius = damageRadius0;
                        bullet.SetBulletDamage(damageValue0, damageType, damageForce);

                        break;
                }


                PlayShootSound();

                //武器cd设置
                coolDownTimer = coolDownTime;
                // Ammo can reach exactly 0; Fire then refuses new rounds until CurrentAmmo is
                // raised through the interface setter.
                currentAmmo -= ammoPerShoot;

                                                            // Effect generation.
                Effect bulletFire = EffectSystem.CreateEffect(EffectType.CirnoBulletFire, playerUnit.attachPoints.shootPoint.position, playerRotation).GetComponent<Effect>();
                                                            // Attach to.
                bulletFire.attachToTarget = playerUnit.attachPoints.shootPoint;
                // Unlike the alternating weapon, this muzzle effect is also told to take rotation
                // from the shoot point.
                bulletFire.enableRotation = true;                                                            
            }
        }

        //退出开火循环如果超过开火时间
        if (roundTimer > firePrepareTime + firingTime)            //firing duration
        {
            roundSet = false;
        }
        return roundSet;
    }

    //停火
    public bool Cease()
    {
        // Returns true only on the first call after firing began. Clearing OnRound also drops a
        // round whose shot has not gone out, and the next Fire restarts the first-shot delay.
        if (OnFire)
        {
            OnFire = false;
            OnRound = false;
            return true;
        }
        return false;
    }

    //火炮开炮声（随机选择）
    public void PlayShootSound()
    {
        // Integer Random.Range gives 0 for an empty array. The Length check comes first, so no
        // index is read and nothing plays.
        int i = UnityEngine.Random.Range(0, shootSound.Length);

        if (shootSound.Length > 0 && shootSound[i] != null)
        {
            AudioManager.instance.AudioPlay(gameObject, shootSound[i]);
        }
    }
}
