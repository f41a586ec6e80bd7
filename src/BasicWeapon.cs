/*
 * Fire spends ammo, starts the cooldown and spawns a bullet from the owner's shoot point, while
 * FixedUpdate counts the cooldown down. Cease reports whether Fire was called since the previous
 * Cease, whether or not it shot.
 */
using UnityEngine;

/// <summary>
/// A character's plain weapon (CharacterSystem.thisWeapon): one bullet of its type per cooldown
/// while ammo lasts. Reimu, Tenshi, Mystia, Reisen, Utsuho and Remilia shoot this way.
/// </summary>
public abstract class BasicWeapon : MonoBehaviour, IWeaponBase
{
    protected abstract BulletType bulletType { get; }

    [Header("===弹药参数===")]
    public float maxAmmo = 100f;
    public float currentAmmo = 100f;
    public float ammoPerShoot = 1f;

    [Header("===武器属性===")]
    public float coolDownTime = 0.5f;
    public float damageValue = 10f;
    public DamageType damageType = DamageType.Ranged;
    public float damageForce = 300f;

    private Unit playerUnit;
    private bool onFire;
    private float coolDownTimer;

    public float MaxAmmo { get { return maxAmmo; } }
    public float CurrentAmmo { get { return currentAmmo; } set { currentAmmo = value; } }
    public float AmmoPerShoot { get { return ammoPerShoot; } }

    void Awake()
    {
        // Taken from the parent Unit, whose shoot point and rotation aim every bullet.
        playerUnit = GetComponentInParent<Unit>();
    }

    void FixedUpdate()
    {
        coolDownTimer -= Time.fixedDeltaTime;
    }

    public bool Fire()
    {
        onFire = true;
        // A shot needs the timer below zero and enough ammo; with 100 ammo at 1 per shot that is
        // 100 shots.
        if (coolDownTimer >= 0 || currentAmmo < ammoPerShoot)
        {
            return false;
        }
        // With coolDownTime 0.5 the next shot must wait until fixed steps have taken the timer
        // below zero again.
        coolDownTimer = coolDownTime;
        currentAmmo -= ammoPerShoot;
        Bullet bullet = BulletSystem.CreateBullet(playerUnit, bulletType, playerUnit.attachPoints.shootPoint.position, playerUnit.transform.rotation, true);
        bullet.SetBulletDamage(damageValue, damageType, damageForce);
        return true;
    }

    public bool Cease()
    {
        bool wasFiring = onFire;
        onFire = false;
        return wasFiring;
    }
}
