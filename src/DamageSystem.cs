using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Deals damage to units and finds units in an area. Damage is cut by the target's reduction for
/// its type and scaled by the attacker's unitDamageModifier, then taken from the shield (dp) first
/// and the rest from hp. A unit left at 0 hp is killed with the hit's force, position, direction
/// and radius, which drive its ragdoll.
/// </summary>
public static class DamageSystem
{
    /// <param name="hasImpactEffect">spawn the target's shield/hp impact effects at hitPos</param>
    /// <param name="notifyDamaged">call the target's onUnitDamaged with the damage dealt</param>
    /// <param name="target_Parried">accepted from the bullet hits; nothing in the game parries, so
    /// it changes nothing</param>
    public static void UnitDamageTarget(Unit attacker, Unit target, DamageType damageType, float damage, float force, Vector3 hitPos, Vector3 hitDir = default(Vector3), float radius = 0f, bool hasImpactEffect = true, bool notifyDamaged = true, bool target_Parried = false)
    {
        DamageTarget(attacker, target, damageType, damage, force, hitPos, hitDir, radius, hasImpactEffect, notifyDamaged, true);
    }

    /// <summary>
    /// Same as UnitDamageTarget, but the shield is skipped and the damage goes straight to hp.
    /// </summary>
    public static void UnitDamageHPTarget(Unit attacker, Unit target, DamageType damageType, float damage, float force, Vector3 hitPos, Vector3 hitDir)
    {
        DamageTarget(attacker, target, damageType, damage, force, hitPos, hitDir, 0f, true, true, false);
    }

    private static void DamageTarget(Unit attacker, Unit target, DamageType damageType, float damage, float force, Vector3 hitPos, Vector3 hitDir, float radius, bool hasImpactEffect, bool notifyDamaged, bool useShield)
    {
        if (target.armorType == ArmorType.INVULNERABLE || target.GetCurrUnitState() == UnitState.DEATH)
        {
            return;
        }

        switch (damageType)
        {
            case DamageType.Melee:
                damage *= 1f - target.meleeDamageReduce;
                break;
            case DamageType.Ranged:
                damage *= 1f - target.rangedDamagedReduce;
                break;
            case DamageType.Explosive:
                damage *= 1f - target.explosiveDamageReduce;
                break;
            default:
                break;
        }

        if (attacker)
        {
            damage *= attacker.UnitDamageModifier;
            target.lastAttacker = attacker;
        }

        float dpBefore = target.GetDp();
        float hpBefore = target.GetHp();
        float valueChanged;
        float remaining = damage;

        if (useShield)
        {
            remaining = target.DpDecrease(damage, out valueChanged);
        }
        target.HpDecrease(remaining, out valueChanged);

        // Any hit delays the recovery of both bars.
        target.ResetDpRechargeTimer();
        target.ResetHpRechargeTimer();

        if (hasImpactEffect)
        {
            Quaternion rot = hitDir == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(-hitDir);

            // The large shield effect marks the hit that breaks the shield.
            if (target.GetDp() < dpBefore && target.minmalDpImpactEffectIntervalTimer <= 0f)
            {
                CreateImpactEffect(target.GetDp() > 0f ? target.dpImpactEffectSmall : target.dpImpactEffectLarge, hitPos, rot);
                target.minmalDpImpactEffectIntervalTimer = target.minmalDpImpactEffectInterval;
            }

            if (target.GetHp() < hpBefore && target.minmalHpImpactEffectIntervalTimer <= 0f)
            {
                CreateImpactEffect(target.hpImpactEffect, hitPos, rot);
                target.minmalHpImpactEffectIntervalTimer = target.minmalHpImpactEffectInterval;
            }
        }

        if (notifyDamaged && target.onUnitDamaged)
        {
            target.onUnitDamaged.UnitDamaged(damage);
        }

        if (target.GetHp() <= 0f)
        {
            target.Kill(attacker, force, hitPos, hitDir, radius);
        }
    }

    // CreateEffect itself gives nothing for an unset (NULL) type; count also stands for none.
    private static void CreateImpactEffect(EffectType type, Vector3 pos, Quaternion rot)
    {
        if (type != EffectType.count)
        {
            EffectSystem.CreateEffect(type, pos, rot);
        }
    }

    /// <summary>
    /// Living units of any side inside the sphere, self excluded.
    /// </summary>
    public static List<Unit> GetUnitsInSphere(Unit self, Vector3 center, float radius)
    {
        List<Unit> result = new List<Unit>();
        Collider[] colliders = Physics.OverlapSphere(center, radius, Unit.UnitLayerMask);

        for (int i = 0; i < colliders.Length; i++)
        {
            Unit unit = colliders[i].GetComponent<Unit>();
            if (unit != null && unit != self && unit.isAlive && !result.Contains(unit))
            {
                result.Add(unit);
            }
        }

        return result;
    }

    public static List<Unit> GetEnemyUnitsInSphere(Unit self, Vector3 center, float radius)
    {
        List<Unit> result = GetUnitsInSphere(self, center, radius);
        result.RemoveAll(unit => !self.IsEnemy(unit));
        return result;
    }

    public static List<Unit> GetAllianceUnitsInSphere(Unit self, Vector3 center, float radius)
    {
        List<Unit> result = GetUnitsInSphere(self, center, radius);
        result.RemoveAll(unit => !self.IsAlliance(unit));
        return result;
    }
}
