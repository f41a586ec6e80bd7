/*
 * A weapon that a caller polls through Fire on each frame the trigger is held, and stops through
 * Cease. FixedUpdate counts the cooldown and first-shot delay timers down and the round timer up.
 * Fire checks the delay, cooldown and ammo before opening a round. Round then fires one bullet,
 * with its muzzle effect, after the preparation time and closes the round when the firing window
 * ends. Shots alternate between two attach points, and fireCount carries that alternation across
 * rounds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CharacterSystem))]
public class ByakurenWeapon : MonoBehaviour, IWeaponBase
{
    //主人
    private Unit playerUnit;
    //是否开火
    private bool OnFire;
    /// <summary>
    /// True while a round is running. Round's return value clears it when the firing window ends,
    /// and Cease clears it at once.
    /// </summary>
    private bool OnRound;                               //是否射击间隔
    //自动计时器
    private float coolDownTimer;	                    //武器冷却计时器
    /// <summary>
    /// Set to fireDelayTime only when Fire is called while OnFire is false. The delay therefore
    /// applies to the first shot after each Cease, not between rounds.
    /// </summary>
    private float fireDelayTimer;                       //第一发子弹开火延迟

    [Header("===武器特别属性===")]
    // Special emit selector.
    private int fireCount;
    public float fireOffset = 0;

    //Audio
    [Header("===声音设置===")]
    public AudioSource[] shootSound;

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
    /// Starts at infinity, so no round counts as in progress on the first frame; Fire sets it to 0
    /// when a round opens.
    /// </summary>
    private float roundTimer = Mathf.Infinity;      //射击间隔

    //Damage
    [Header("===伤害属性===")]
    public float damageValue = 10f;                 //基础伤害（可随等级提高而提高）
    public DamageType damageType = DamageType.Ranged;
    public float damageForce = 300f;                 //击飞时的力，若武器没击飞效果设为0
    public int fireNumber = 2; //连发数

    //IWeaponBase接口
    public float MaxAmmo { get { return maxAmmo; } }
    public float CurrentAmmo { get { return currentAmmo; } set { currentAmmo = value; } }
    public float AmmoPerShoot { get { return ammoPerShoot; } }

    void Awake()
    {
        playerUnit = GetComponentInParent<Unit>();

    }

    /// <summary>
    /// Timers advance per physics step. coolDownTimer starts at 0 and Fire tests for below zero, so
    /// at least one step must pass before the first shot.
    /// </summary>
    void FixedUpdate()
    {
        coolDownTimer -= Time.fixedDeltaTime;
        fireDelayTimer -= Time.fixedDeltaTime;
        roundTimer += Time.fixedDeltaTime;
    }

    //开火
    public bool Fire()
    {
        // A round opens only when the delay and cooldown have run out, ammo covers one shot and no
        // round is running. The return is true only when a round opens with fireCount at 1. With
        // fireNumber 2, rounds fire from shootPoint, then other, then shootPoint, and the returns
        // are false, true, false.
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
                        if (fireCount == 1)
                        {
                            fireTrigger = true;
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
        }
        else
        {
            fireTrigger = false;
        }

        // Round also runs on the call that opened the round, and its false return closes the
        // round.
        if (OnRound)
            OnRound = Round();
        return fireTrigger;
    }

    /// <summary>
    /// With the defaults, the shot goes out once roundTimer reaches 0.2 s and the round closes
    /// after 0.4 s. The shot sets a 0.5 s cooldown, so the next round can open about 0.7 s after
    /// this one began.
    /// </summary>
    private bool Round()
    {
        bool roundSet = true;

        if (roundTimer < firePrepareTime)                                                //perparation
        {
        }
        else
        {
            if (isInstant)
            {
                isInstant = false;

                //投射物朝向
                Quaternion playerRotation = playerUnit.transform.rotation;

                if (fireCount >= fireNumber)
                    fireCount = 0;
                Transform firePoint;
                Vector3 shootPos;
                if (fireCount == 0)
                {
                    firePoint = playerUnit.attachPoints.shootPoint;
                    shootPos = playerUnit.attachPoints.shootPoint.position;
                }
                else
                {
                    firePoint = playerUnit.attachPoints.other;
                    shootPos = playerUnit.attachPoints.other.position;
                }

                //生成投射物
                Bullet bullet = BulletSystem.CreateBullet(playerUnit, BulletType.BulletByakurenBasic, shootPos, playerRotation, true, false);

                //Damage setting
                bullet.SetBulletDamage(damageValue, damageType, damageForce);

                PlayShootSound();

                //武器cd设置
                coolDownTimer = coolDownTime;
                // Ammo was checked in Fire before the round opened. With 100 ammo at 1 per shot,
                // that allows 100 shots.
                currentAmmo -= ammoPerShoot;


                //生成枪火
                Effect bulletFire = EffectSystem.CreateEffect(EffectType.ByakurenBulletFire, shootPos, playerRotation).GetComponent<Effect>();
                // Hands the effect the attach point this shot left from, so it matches the
                // alternation.
                bulletFire.attachToTarget = firePoint;

                fireCount++;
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
        // Returns true only on the first call after firing began. Clearing OnFire makes the next
        // Fire restart the first-shot delay. Clearing OnRound drops a round whose shot has not
        // gone out yet.
        if (OnFire)
        {
            OnFire = false;
            OnRound = false;
            return true;
        }
        return false;
    }

    public void PlayShootSound()
    {
        // Integer Random.Range excludes its upper bound and gives 0 for an empty array. The Length
        // check runs before indexing, so an empty array plays nothing.
        int i = UnityEngine.Random.Range(0, shootSound.Length);

        if(shootSound.Length > 0 && shootSound[i] != null)
        {
            AudioManager.instance.AudioPlay(gameObject,shootSound[i]);
        }
    }
}
