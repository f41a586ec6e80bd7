/*
 * A status that tints the unit with poisonColor while it is active and deals damage every frame,
 * scaled by frame time. Reapplying the status goes through Refresh, which takes the new attacker
 * and color and may change the duration.
 */
using UnityEngine;

/// <summary>
/// 单位中毒状态 
/// </summary>
public class PoisonStatus : UnitStatus
{
    private UnitMaterialManager mat;
    private float damagePerSecond;
    private Color poisonColor;

    public PoisonStatus(Unit unit, float duration, Unit attacker, float damagePerSecond, Color poisonColor) :
        base(unit, duration, attacker)
    {
        // The Poison and Negative bits are what UnitStatusManager.HasStatus and the immunity
        // checks test against.
        AttribMask = (uint)(UnitStatusAttrib.Poison | UnitStatusAttrib.Negative);
        this.damagePerSecond = damagePerSecond;
        mat = unit.GetComponent<UnitMaterialManager>();
        this.poisonColor = poisonColor;
    }

    public override UnitStatus Clone()
    {
        return this.MemberwiseClone() as PoisonStatus;
    }

    public override void OnEnter()
    {
        if (mat)
        {
            mat.SetMaterialColor(poisonColor);
        }
    }

    public override void OnExit()
    {
        if (mat)
        {
            //恢复原来的颜色
            mat.ResetMaterialColor();
        }
    }

    public override void Refresh(UnitStatus other)
    {
        PoisonStatus otherPoison = other as PoisonStatus;
        attacker = otherPoison.attacker;

        poisonColor = otherPoison.poisonColor;

        // The duration is replaced when the new one is at least as long, or when GetTimeLeft() is
        // no more than the new duration. Example: Duration 5 with 2 left and a new duration of 3
        // gives 3 >= 5 false, then 2 <= 3 true, so Duration becomes 3.
        if (otherPoison.Duration >= Duration)
        {
            Duration = otherPoison.Duration;
        }
        else if (GetTimeLeft() <= otherPoison.Duration)
        {
            Duration = otherPoison.Duration;
        }
        if (mat)
        {
            mat.SetMaterialColor(poisonColor);
        }
    }

    public override void Update()
    {
        // Example: a 0.02 s frame at 10 damage per second deals 0.2, so the total comes to about
        // damagePerSecond each second.
        float damage = Time.deltaTime * damagePerSecond;

        // Explosive damage with zero force and no direction, credited to the latest attacker.
        DamageSystem.UnitDamageTarget(attacker, unit, DamageType.Explosive, damage, 0.0f, unit.transform.position, Vector3.zero, 0.0f, false, false);
    }
}
