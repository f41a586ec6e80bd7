/*
 * Drives one pooled projectile from activation to recycling. OnEnable arms it and reloads the
 * bounce budget and timer. OnCollisionEnter then branches on explosiveType to a single-target hit,
 * an area blast around the bullet, a piercing pass whose unit hits come through OnTriggerEnter, a
 * wait for the Timed fuse, or a bounce with area damage. Each hit rolls the configured statuses
 * onto the unit before calling DamageSystem.UnitDamageTarget. Death comes from the spent bounce
 * budget in OnCollisionEnter or from lifeTime in Update, which may also blast; the shared isDead
 * flag lets whichever happens first win, and any deactivation reaches OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Projectile that resolves hits by explosiveType, applies status effects and damage, and dies
/// after bounceCount hits or lifeTime seconds.
/// </summary>
public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Every hit path passes ownerUnit to IsEnemy or to DamageSystem, so it must be assigned before
    /// the bullet can touch anything.
    /// </summary>
    [HideInInspector]
    public Unit ownerUnit;
    [HideInInspector]
    public BulletType bulletType;
    public const int BulletPlayerLayer = 12;
    public const int BulletCreepLayer = 13;
    public const int BulletNeutralLayer = 14;
    public const int BulletHitOnlyObjectsLayer = 15;
    public const int BulletCrazy = 18;
    [HideInInspector]
    public Collider thisCollider;
    /// <summary>
    /// Read only by the Penetrate trigger path, where its velocity supplies both the knockback and
    /// the damage direction.
    /// </summary>
    protected Rigidbody thisRigidbidy;
    /// <summary>
    /// Seconds alive since the last OnEnable, advanced in Update and compared with lifeTime.
    /// </summary>
    float timer;

    [Header("===子弹基本属性===")]
    public float lifeTime = 10f;
    [Header("===子弹伤害属性===")]
    public BulletExplosiveType explosiveType;
    public DamageType damageType;
    /// <summary>
    /// Spawned on hits; the Bounce branch splits the array, index 0 at the contact and the rest on
    /// each unit, so Bounce needs at least one entry.
    /// </summary>
    public EffectType[] hitEffect;
    public bool explosiveTypeBulletDeathDamage = false;
    /// <summary>
    /// Starts true so nothing reacts before OnEnable; set true again on death so later collisions
    /// and Update do nothing.
    /// </summary>
    protected bool isDead = true;
    /// <summary>
    /// damageValue, damageType and damageForce are not reset by OnEnable, so values set through
    /// SetBulletDamage stay on a reused bullet until set again.
    /// </summary>
    public float damageValue = 200f;
    public float damageForce = 500f;
    /// <summary>
    /// Radius of the sphere searched around transform.position by the Explosive and Bounce branches
    /// and by the lifetime blast; Single and Penetrate never read it.
    /// </summary>
    public float damageRadius = 2f;
    /// <summary>
    /// When false, Single and Penetrate damage any unit they touch and the area branches use
    /// GetUnitsInSphere instead of the enemy-only query.
    /// </summary>
    [HideInInspector]
    public bool damageEnemyOnly = true;
    /// <summary>
    /// Holds the units already pierced this shot for Penetrate, and is replaced by the blast target
    /// list when lifeTime ends.
    /// </summary>
    protected List<Unit> unitList;
    /// <summary>
    /// Collisions left before death, reloaded from bounceCount on each enable.
    /// </summary>
    int bounceCounter;
    [Header("===子弹附加属性===")]
    public int bounceCount = 1;
    public float knockBackSpeed = 5f;
    public float knockBackUpSpeed = 0f;
    /// <summary>
    /// Chances are compared with Random.Range(0f, 1f), which can return 0 or 1, so 1 always
    /// succeeds and 0 succeeds only on an exact 0 roll; freezeChance 0.1 lands about one hit in
    /// ten.
    /// </summary>
    public float stunKnockChance = 1f;
    public float stunTime = 0f;
    /// <summary>
    /// Each status is skipped while its time is 0, whatever its chance, so these defaults apply no
    /// status at all until a time is set.
    /// </summary>
    public float knockBackTime = 0f;
    public float freezeChance = 0.1f;
    public float freezeTime = 0f;
    public float crazyChance = 1f;
    public float crazyTime = 0;
    /// <summary>
    /// Passed straight to SlowStatus together with Color.cyan.
    /// </summary>
    public float slowRate = 0.3f;
    public float slowTime;
    public float slowChance = 0f;
    [Header("===声音相关属性===")]
    public AudioSource[] hitSound; // 随机播放
    public AudioSource collisionSound;
    public AudioSource deathSound;
    BulletDeath bulletDeathScript;

    void Awake()
    {
        // BulletDeath is optional; without it both death paths fall back to SetActive(false).
        bulletDeathScript = GetComponent<BulletDeath>();
        thisCollider = GetComponent<Collider>();
        thisRigidbidy = GetComponent<Rigidbody>();
        isDead = true;
        // Created once here so OnEnable can clear it on each reuse instead of allocating a new
        // list.
        unitList = new List<Unit>();
    }

    /// <summary>
    /// Bullets are reused after being disabled, so every per-shot value is reset here rather than
    /// in Awake.
    /// </summary>
    void OnEnable()
    {
        // Resetting the timer gives each shot the full lifeTime even when the previous use ended
        // by expiry.
        timer = 0;
        isDead = false;
        // Clears the pierced-unit record so a reused bullet can hit the same units again.
        unitList.Clear();
        // Example: bounceCount 3 lets an Explosive bullet blast on three collisions and die on the
        // third.
        bounceCounter = bounceCount;
    }

    /// <summary>
    /// Every deactivation, whether from death, decay or lifetime, hands the object back to
    /// BulletSystem.
    /// </summary>
    void OnDisable()
    {
        BulletSystem.RecycleBullet(gameObject);
    }

    /// <summary>
    /// A dead bullet ignores further contacts, including any others reported in the same physics
    /// step after the one that killed it.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (!isDead)
        {
            // collisionSound plays on every contact before any type logic, even for Timed bullets
            // and for friendly units that take no damage.
            if (collisionSound)
            {
                AudioManager.instance.AudioPlay(gameObject, collisionSound);
            }

            switch (explosiveType)
            {
                case BulletExplosiveType.Single:
                    // Every collision spends one bounce; with bounceCount 1 the first hit kills
                    // the bullet.
                    bounceCounter--;
                    Vector3 pos1;
                    Quaternion rot1;
                    // Effects are placed at the first contact point and turned to face along that
                    // contact's normal.
                    pos1 = collision.contacts[0].point;
                    rot1 = Quaternion.LookRotation(collision.contacts[0].normal);
                    for (int i = 0; i < hitEffect.Length; i++)
                    {
                        EffectSystem.CreateEffect(hitEffect[i], pos1, rot1);
                    }
                    PlayHitSound();
                    // 命中单位时不可反弹
                    if (Unit.IsInUnitLayer(collision.gameObject))
                    {
                        Unit hitUnit = collision.gameObject.GetComponent<Unit>();
                        // A friendly unit under damageEnemyOnly is treated like a wall: the bounce
                        // is spent and effects and sound still play, but no status or damage
                        // lands.
                        if (ownerUnit.IsEnemy(hitUnit) || !damageEnemyOnly)
                        {
                            // Zeroing the counter forces death after a damaging hit even if
                            // bounces remain; with bounceCount 3, one wall hit leaves 2, then the
                            // unit hit drops it straight to 0.
                            bounceCounter = 0;
                            UnitStatus status1 = null;
                            // One roll gates both stun and knockback, so they always land together
                            // or not at all; freeze, confusion and slow each roll separately.
                            float value = Random.Range(0f, 1f);
                            if (value <= stunKnockChance)
                            {
                                if (stunTime > 0)
                                {
                                    status1 = new StunStatus(hitUnit, stunTime, ownerUnit);
                                    hitUnit.AddStatus(status1);
                                }
                                if (knockBackTime > 0)
                                {
                                    // Knockback pushes into the surface, against the contact
                                    // normal.
                                    status1 = new KnockbackStatus(hitUnit, knockBackSpeed, knockBackUpSpeed, -collision.contacts[0].normal, knockBackTime, ownerUnit);
                                    hitUnit.AddStatus(status1);
                                }
                            }
                            if (freezeTime > 0 && Random.Range(0f, 1f) <= freezeChance)
                            {
                                status1 = new FreezeStatus(hitUnit, freezeTime, ownerUnit);
                                hitUnit.AddStatus(status1);
                            }
                            if (crazyTime > 0 && Random.Range(0f, 1f) <= crazyChance)
                            {
                                status1 = new CrazyStatus(hitUnit, crazyTime, ownerUnit);
                                hitUnit.AddStatus(status1);
                            }
                            if (slowTime > 0 && (Random.Range(0f, 1f) <= slowChance))
                            {
                                status1 = new SlowStatus(hitUnit, slowTime, slowRate, Color.cyan, ownerUnit);
                                hitUnit.AddStatus(status1);
                            }
                            // Damage comes after the statuses, at the contact point and along the
                            // inward direction; target_Parried is passed as true on every damage
                            // call in this class.
                            DamageSystem.UnitDamageTarget(ownerUnit, hitUnit, damageType, damageValue, damageForce, collision.contacts[0].point, -collision.contacts[0].normal, target_Parried: true);
                        }
                    }
                    break;
                case BulletExplosiveType.Explosive:
                    // Every collision, wall or unit, spends a bounce and blasts the whole sphere
                    // around the bullet's center rather than the contact point.
                    bounceCounter--;
                    List<Unit> units;
                    if (damageEnemyOnly)
                    {
                        units = DamageSystem.GetEnemyUnitsInSphere(ownerUnit, transform.position, damageRadius);
                    }
                    else
                    {
                        units = DamageSystem.GetUnitsInSphere(ownerUnit, transform.position, damageRadius);
                    }
                    for (int j = 0; j < units.Count; j++)
                    {
                        // The ray aims at the chest only to place the hit effect; status and
                        // damage still apply when the ray misses the collider.
                        Ray r = new Ray(transform.position, units[j].attachPoints.chest.position - transform.position);
                        if (units[j].thisCollider.Raycast(r, out var hitInfo, float.PositiveInfinity))
                        {
                            Vector3 pos = hitInfo.point;
                            Quaternion rot = Quaternion.LookRotation(hitInfo.normal);
                            for (int k = 0; k < hitEffect.Length; k++)
                            {
                                EffectSystem.CreateEffect(hitEffect[k], pos, rot);
                            }
                        }
                        UnitStatus status1 = null;
                        float value = Random.Range(0f, 1f);
                        if (value <= stunKnockChance)
                        {
                            if (stunTime > 0)
                            {
                                status1 = new StunStatus(units[j], stunTime, ownerUnit);
                                units[j].AddStatus(status1);
                            }
                            if (knockBackTime > 0)
                            {

                                // Area knockback points from the blast center out to each unit's
                                // position.
                                status1 = new KnockbackStatus(units[j], knockBackSpeed, knockBackUpSpeed, 
                                    units[j].transform.position - transform.position, knockBackTime, ownerUnit);
                                units[j].AddStatus(status1);
                            }
                        }
                        if (freezeTime > 0 && Random.Range(0f, 1f) <= freezeChance)
                        {
                            status1 = new FreezeStatus(units[j], freezeTime, ownerUnit);
                            units[j].AddStatus(status1);
                        }
                        if (crazyTime > 0 && Random.Range(0f, 1f) <= crazyChance)
                        {
                            status1 = new CrazyStatus(units[j], crazyTime, ownerUnit);
                            units[j].AddStatus(status1);
                        }
                        if (slowTime > 0 && (Random.Range(0f, 1f) <= slowChance))
                        {
                            status1 = new SlowStatus(units[j], slowTime, slowRate, Color.cyan, ownerUnit);
                            units[j].AddStatus(status1);
                        }
                        // This damage call passes no direction, unlike the Single and Penetrate
                        // calls.
                        DamageSystem.UnitDamageTarget(ownerUnit, units[j], damageType, damageValue, damageForce, transform.position, target_Parried: true);
                    }
                    // The hit sound plays once per blast after the unit loop, even when the sphere
                    // holds no units.
                    PlayHitSound();
                    break;
                // Penetrate deals no damage on collision; unit hits come through OnTriggerEnter,
                // so here it only spends a bounce and plays effects.
                case BulletExplosiveType.Penetrate:
                    bounceCounter--;
                    // Penetrate collision effects sit at the bullet's center instead of the
                    // contact point, while their rotation still follows the contact normal.
                    pos1 = transform.position;
                    rot1 = Quaternion.LookRotation(collision.contacts[0].normal);
                    for (int i = 0; i < hitEffect.Length; i++)
                    {
                        EffectSystem.CreateEffect(hitEffect[i], pos1, rot1);
                    }
                    PlayHitSound();
                    break;
                // Timed bullets ignore collisions entirely and never die from bouncing; they only
                // explode when lifeTime runs out in Update.
                case BulletExplosiveType.Timed:
                    // do nothing here
                    break;
                case BulletExplosiveType.Bounce:
                    // Like Explosive, each collision spends a bounce and damages everything within
                    // damageRadius, but effects are split between the contact and the units.
                    bounceCounter--;
                    pos1 = collision.contacts[0].point;
                    rot1 = Quaternion.LookRotation(collision.contacts[0].normal);
                    // 播放hitEffect0
                    EffectSystem.CreateEffect(hitEffect[0], pos1, rot1);
                    PlayHitSound();
                    // 对范围内 敌方单位 造成伤害
                    if (damageEnemyOnly)
                    {
                        units = DamageSystem.GetEnemyUnitsInSphere(ownerUnit, transform.position, damageRadius);
                    }
                    else
                    {
                        units = DamageSystem.GetUnitsInSphere(ownerUnit, transform.position, damageRadius);
                    }
                    for (int j = 0; j < units.Count; j++)
                    {
                        Ray r = new Ray(transform.position, units[j].attachPoints.chest.position - transform.position);
                        if (units[j].thisCollider.Raycast(r, out var hitInfo, float.PositiveInfinity))
                        {
                            Vector3 pos = hitInfo.point;
                            Quaternion rot = Quaternion.LookRotation(hitInfo.normal);
                            //播放hitEffect1
                            for (int k = 1; k < hitEffect.Length; k++)
                            {
                                EffectSystem.CreateEffect(hitEffect[k], pos, rot);
                            }
                        }
                        UnitStatus status1 = null;
                        float value = Random.Range(0f, 1f);
                        if (value <= stunKnockChance)
                        {
                            if (stunTime > 0)
                            {
                                status1 = new StunStatus(units[j], stunTime, ownerUnit);
                                units[j].AddStatus(status1);
                            }
                            if (knockBackTime > 0)
                            {

                                status1 = new KnockbackStatus(units[j], knockBackSpeed, knockBackUpSpeed,
                                    units[j].transform.position - transform.position, knockBackTime, ownerUnit);
                                units[j].AddStatus(status1);
                            }
                        }
                        if (freezeTime > 0 && Random.Range(0f, 1f) <= freezeChance)
                        {
                            status1 = new FreezeStatus(units[j], freezeTime, ownerUnit);
                            units[j].AddStatus(status1);
                        }
                        if (crazyTime > 0 && Random.Range(0f, 1f) <= crazyChance)
                        {
                            status1 = new CrazyStatus(units[j], crazyTime, ownerUnit);
                            units[j].AddStatus(status1);
                        }
                        if (slowTime > 0 && (Random.Range(0f, 1f) <= slowChance))
                        {
                            status1 = new SlowStatus(units[j], slowTime, slowRate, Color.cyan, ownerUnit);
                            units[j].AddStatus(status1);
                        }
                        DamageSystem.UnitDamageTarget(ownerUnit, units[j], damageType, damageValue, damageForce, transform.position, target_Parried: true);
                    }
                    // Unlike Explosive, no second hit sound plays after the unit loop; the only
                    // one came before the blast.
                    break;
                default:
                    Debug.Log("explosiveType: Explosive Type Error");
                    break;
            }
            // isDead is set before Death so that contacts later in the death fall do nothing more.
            if (bounceCounter <= 0 && explosiveType != BulletExplosiveType.Timed)
            {
                isDead = true;
                if (bulletDeathScript != null)
                {
                    // Collision death passes the contact normal to Death, while lifetime expiry
                    // passes transform.up.
                    bulletDeathScript.Death(collision.contacts[0].normal);
                }
                else
                {
                    // Deactivating fires OnDisable, which hands the bullet back to BulletSystem.
                    gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Unity stores serialized enum fields by integer value, so reordering these members would
    /// change the type of bullets already set in the inspector.
    /// </summary>
    public enum BulletExplosiveType
    {
        Single,
        Explosive,
        Penetrate,
        Timed,
        Bounce
    }

    /// <summary>
    /// Penetrate only: unitList keeps each unit from being hit more than once per shot.
    /// </summary>
    void OnTriggerEnter(Collider other) // 只会有穿透子弹(Penetrate)打在Unit层
    {
        if (!isDead)
        {
            // Overlaps with other triggers and with objects outside the unit layer are ignored, so
            // only solid unit colliders count.
            if (!other.isTrigger && Unit.IsInUnitLayer(other.gameObject))
            {
                // Any other type overlapping a unit only logs an error and applies nothing.
                switch (explosiveType)
                {
                    case BulletExplosiveType.Penetrate:

                        Unit hitUnit = other.gameObject.GetComponent<Unit>();

                        // Piercing a unit never touches bounceCounter, so a Penetrate bullet dies
                        // only from solid collisions or from lifeTime.
                        if (ownerUnit.IsEnemy(hitUnit) || !damageEnemyOnly)
                        {
                            if (!unitList.Contains(hitUnit))
                            {
                                unitList.Add(hitUnit);
                                Vector3 pos;
                                Quaternion rot;
                                // A trigger overlap reports no contact point, so effects use the
                                // bullet's own position and rotation.
                                pos = transform.position;
                                rot = transform.rotation;
                                for (int i = 0; i < hitEffect.Length; i++)
                                {
                                    EffectSystem.CreateEffect(hitEffect[i], pos, rot);
                                }
                                PlayHitSound();
                                UnitStatus status1 = null;
                                float value = Random.Range(0f, 1f);
                                if (value <= stunKnockChance)
                                {
                                    if (stunTime > 0)
                                    {
                                        status1 = new StunStatus(hitUnit, stunTime, ownerUnit);
                                        hitUnit.AddStatus(status1);
                                    }
                                    if (knockBackTime > 0)
                                    {
                                        // Piercing knockback follows the bullet's own velocity,
                                        // not a contact normal.
                                        status1 = new KnockbackStatus(hitUnit, knockBackSpeed, knockBackUpSpeed, thisRigidbidy.velocity, knockBackTime, ownerUnit);
                                        hitUnit.AddStatus(status1);
                                    }
                                }
                                if (freezeTime > 0 && Random.Range(0f, 1f) <= freezeChance)
                                {
                                    status1 = new FreezeStatus(hitUnit, freezeTime, ownerUnit);
                                    hitUnit.AddStatus(status1);
                                }
                                if (crazyTime > 0 && Random.Range(0f, 1f) <= crazyChance)
                                {
                                    status1 = new CrazyStatus(hitUnit, crazyTime, ownerUnit);
                                    hitUnit.AddStatus(status1);
                                }
                                if (slowTime > 0 && (Random.Range(0f, 1f) <= slowChance))
                                {
                                    status1 = new SlowStatus(hitUnit, slowTime, slowRate, Color.cyan, ownerUnit);
                                    hitUnit.AddStatus(status1);
                                }
                                // The raw velocity, magnitude included, is passed as the damage
                                // direction.
                                DamageSystem.UnitDamageTarget(ownerUnit, hitUnit, damageType, damageValue, damageForce, transform.position, thisRigidbidy.velocity, target_Parried: true);
                            }
                        }
                        break;
                    default:
                        Debug.Log("Bullet Type Error");
                        break;
                }
            }
        }
    }

    void Update()
    {
        if (!isDead)
        {
            // Time.deltaTime is scaled by Time.timeScale, so slowed game time stretches lifeTime;
            // at 60 frames per second a lifeTime of 10 expires after about 601 frames.
            timer += Time.deltaTime;
            // Strictly greater, so a lifeTime of 0 still lasts one frame.
            if (timer > lifeTime)
            {
                // This runs only if no collision killed the bullet first, so a bullet that dies on
                // impact never reaches the blast below.
                isDead = true;
                if (bulletDeathScript != null)
                {
                    bulletDeathScript.Death(transform.up);
                }
                else
                {
                    gameObject.SetActive(false);
                }
                if (deathSound)
                {
                    // deathSound plays only on lifetime expiry, never on collision death.
                    AudioManager.instance.AudioPlay(gameObject, deathSound);
                }
                // Timed bullets always explode on expiry; Explosive ones only when
                // explosiveTypeBulletDeathDamage is set.
                if (explosiveType == BulletExplosiveType.Timed || (explosiveTypeBulletDeathDamage && (explosiveType == BulletExplosiveType.Explosive)))
                {
                    Vector3 pos;
                    Quaternion rot;
                    // The blast runs after Death or SetActive(false) in the same call and reads
                    // transform.position as it is after them.
                    if (damageEnemyOnly)
                    {
                        // Reuses unitList for the blast targets; it is cleared again in OnEnable.
                        unitList = DamageSystem.GetEnemyUnitsInSphere(ownerUnit, transform.position, damageRadius);
                    }
                    else
                    {
                        unitList = DamageSystem.GetUnitsInSphere(ownerUnit, transform.position, damageRadius);
                    }
                    for (int i = 0; i < unitList.Count; i++)
                    {
                        // Each unit gets every hitEffect entry at the ray hit on its collider,
                        // unlike Bounce, which skips index 0.
                        Ray r = new Ray(transform.position, unitList[i].attachPoints.chest.position - transform.position);
                        if (unitList[i].thisCollider.Raycast(r, out var hitInfo, float.PositiveInfinity))
                        {
                            pos = hitInfo.point;
                            rot = Quaternion.LookRotation(hitInfo.normal);
                            for (int j = 0; j < hitEffect.Length; j++)
                            {
                                EffectSystem.CreateEffect(hitEffect[j], pos, rot);
                            }
                        }
                        UnitStatus status1 = null;
                        float value = Random.Range(0f, 1f);
                        if (value <= stunKnockChance)
                        {
                            if (stunTime > 0)
                            {
                                status1 = new StunStatus(unitList[i], stunTime, ownerUnit);
                                unitList[i].AddStatus(status1);
                            }
                            if (knockBackTime > 0)
                            {
                                status1 = new KnockbackStatus(unitList[i], knockBackSpeed, knockBackUpSpeed,
                                    unitList[i].transform.position - transform.position, knockBackTime, ownerUnit);
                                unitList[i].AddStatus(status1);
                            }
                        }
                        if (freezeTime > 0 && Random.Range(0f, 1f) <= freezeChance)
                        {
                            status1 = new FreezeStatus(unitList[i], freezeTime, ownerUnit);
                            unitList[i].AddStatus(status1);
                        }
                        if (crazyTime > 0 && Random.Range(0f, 1f) <= crazyChance)
                        {
                            status1 = new CrazyStatus(unitList[i], crazyTime, ownerUnit);
                            unitList[i].AddStatus(status1);
                        }
                        if (slowTime > 0 && (Random.Range(0f, 1f) <= slowChance))
                        {
                            status1 = new SlowStatus(unitList[i], slowTime, slowRate, Color.cyan, ownerUnit);
                            unitList[i].AddStatus(status1);
                        }
                        DamageSystem.UnitDamageTarget(ownerUnit, unitList[i], damageType, damageValue, damageForce, transform.position, target_Parried: true);
                    }
                    // As in Explosive, a single hit sound plays per blast, even with no units in
                    // range.
                    PlayHitSound();
                }
            }
        }
    }

    /// <summary>
    /// Sets the damage inputs read by every hit path; damageForce reaches only DamageSystem, while
    /// knockback strength comes from knockBackSpeed.
    /// </summary>
    public void SetBulletDamage(float inDamageValue, DamageType inDamageType, float inDamageForce)
    {
        damageValue = inDamageValue;
        damageType = inDamageType;
        damageForce = inDamageForce;
    }

    /// <summary>
    /// Shared by every branch that lands a hit; Timed collisions never call it.
    /// </summary>
    public void PlayHitSound()
    {
        // Picks one clip at random; Random.Range(0, 0) returns 0, so the length check must come
        // before indexing.
        int index = Random.Range(0,hitSound.Length);
        // With one clip the index is always 0; a null slot skips the sound for that roll without
        // trying another clip.
        if(hitSound.Length > 0 && hitSound[index] != null)
        AudioManager.instance.AudioPlay(gameObject, hitSound[index]);
    }
}
