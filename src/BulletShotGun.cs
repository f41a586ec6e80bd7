/*
 * Shotgun pellet that, on touching a unit, plays hit effects, rolls status effects and deals
 * damage that shrinks each time pellets sharing one ShootGunList hit the same target again. Each
 * pellet keeps its own unitList, so it hits a given unit only once. The shared list's parallel
 * unitList and unitDamageCountList count hits across the whole group. When a pellet is disabled it
 * leaves the group, the group object is destroyed with its last pellet, and the pellet returns to
 * its pool through BulletSystem.
 */
using UnityEngine;

public class BulletShotGun : Bullet
{
    [Header("伤害递减表(从第二次命中开始)")]
    public float[] damageReduceModifier;
    [HideInInspector]
    public ShootGunList shootGunList;

    private void OnDisable ()
    {
        if (shootGunList)
        {
            shootGunList.bulletList.Remove(this);
            if (shootGunList.bulletList.Count == 0)
            {
                Destroy(shootGunList.gameObject);
            }
        }

        // Cleared so the pooled pellet carries no stale group reference.
        shootGunList = null;

        BulletSystem.RecycleBullet(gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!isDead && Unit.IsInUnitLayer(other.gameObject))
        {
            // Only penetrating pellets are handled; any other explosive type just logs.
            switch (explosiveType)
            {
                case BulletExplosiveType.Penetrate:
                    #region 穿透子弹
                    Unit unit = other.gameObject.GetComponent<Unit>();

                    // With damageEnemyOnly false the pellet can hit allies as well as enemies.
                    if (ownerUnit.IsEnemy(unit) || !damageEnemyOnly)
                    {
                        if (!unitList.Contains(unit))
                        {
                            unitList.Add(unit);

                            Vector3 pos = transform.position;
                            Quaternion rot = transform.rotation;
                            for (int i = 0; i < hitEffect.Length; i++)
                            {
                                EffectSystem.CreateEffect(hitEffect[i], pos, rot);
                            }

                            UnitStatus status = null;
                            // Stun and knockback share this one roll, while freeze, crazy and slow
                            // each roll separately below, so one hit can apply several statuses.
                            if (Random.Range(0f, 1f) <= stunKnockChance)
                            {
                                if (stunTime > 0)
                                {
                                    status = new StunStatus(unit, stunTime, ownerUnit);
                                    unit.AddStatus(status);
                                }

                                if (knockBackTime > 0)
                                {
                                    status = new KnockbackStatus(unit, knockBackSpeed, knockBackUpSpeed, thisRigidbidy.velocity, knockBackTime, ownerUnit);
                                    unit.AddStatus(status);
                                }
                            }

                            if (freezeTime > 0)
                            {
                                if (Random.Range(0f, 1f) <= freezeChance)
                                {
                                    status = new FreezeStatus(unit, freezeTime, ownerUnit);
                                    unit.AddStatus(status);
                                }
                            }

                            if (crazyTime > 0)
                            {
                                if (Random.Range(0f, 1f) <= crazyChance)
                                {
                                    status = new CrazyStatus(unit, crazyTime, ownerUnit);
                                    unit.AddStatus(status);
                                }
                            }

                            if (slowTime > 0)
                            {
                                if (Random.Range(0f, 1f) <= slowChance)
                                {
                                    status = new SlowStatus(unit, slowTime, slowRate, Color.cyan, ownerUnit);
                                    unit.AddStatus(status);
                                }
                            }

                            // Damage goes through CalculateDamage, which also records this hit in
                            // the group so later pellets on the same unit deal less.
                            DamageSystem.UnitDamageTarget(ownerUnit, unit, damageType, 
                                CalculateDamage(damageValue, unit),
                                damageForce, transform.position, thisRigidbidy.velocity, 0f, true, true);
                        }
                    }
                    #endregion
                    break;
                default:
                    Debug.Log("Bullet Type Error");
                    break;
            }
        }
    }

    /// <summary>
    /// Looks the target up in the group's hit list. A first hit registers it with count 1 and
    /// returns full damage. Otherwise the count picks a multiplier: with a table of 0.8, 0.6 and
    /// 0.4, hits two, three and four deal 80%, 60% and 40%. Every later hit stays at 40%, because
    /// counts at or past the table length use the last entry. The count then rises by one.
    /// </summary>
    private float CalculateDamage(float originDamage, Unit target)
    {
        int targetIndex = -1;
        if (shootGunList.unitList.Count > 0)
        {
            targetIndex = shootGunList.unitList.LastIndexOf(target);
        }

        if (targetIndex < 0)
        {
            shootGunList.unitList.Add(target);
            shootGunList.unitDamageCountList.Add(1);

            return originDamage;
        }


        float newDamage = originDamage;
        // Count is at least 1 here, so damageCount - 1 never goes negative.
        int damageCount = shootGunList.unitDamageCountList[targetIndex];
        if (damageCount < damageReduceModifier.Length)
        {
            newDamage = originDamage * damageReduceModifier[damageCount - 1];
        }
        else
        {
            newDamage = originDamage * damageReduceModifier[damageReduceModifier.Length - 1];
        }

        shootGunList.unitDamageCountList[targetIndex]++;

        return newDamage;
    }
}
