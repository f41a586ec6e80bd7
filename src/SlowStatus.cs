/*
 * Slows AI units by adding a move-speed modifier on enter and removing the same value on exit. The
 * unit is tinted with slowColor the whole time. Players and static units get only the tint. Update
 * does nothing, so the status changes nothing between enter and exit.
 */
using UnityEngine;

/// <summary>
/// 单位减速效果 
/// </summary>
public class SlowStatus : UnitStatus
{
    private AIAgent agent;
    private UnitMaterialManager mat;

    /// <summary>
    /// 减速的比例 0-1
    /// </summary>
    private float slowRate;

    /// <summary>
    /// 被减速时的颜色
    /// </summary>
    private Color slowColor = Color.cyan;

    public SlowStatus(Unit unit, float duration, float slowRate, Color slowColor, Unit attacker) :
        base(unit, duration, attacker)
    {
        // The flags are Slow and InDOT; unlike PoisonStatus, Negative is not set.
        AttribMask = (uint)(UnitStatusAttrib.Slow | UnitStatusAttrib.InDOT);
        agent = unit.GetComponent<AIAgent>();
        this.slowColor = slowColor;

        this.slowRate = slowRate;
        mat = unit.GetComponent<UnitMaterialManager>();
    }

    public override UnitStatus Clone()
    {
       return this.MemberwiseClone() as SlowStatus;
    }

    public override void OnEnter()
    {
        switch (unit.unitType)
        {
            case UnitType.AI:
                // RemoveSpeedModifier in OnExit must receive the same slowRate. Refresh never
                // changes slowRate, so the two calls stay matched.
                agent.AddSpeedModifier(SpeedMultiplier.MoveSpeed, slowRate);
                break;
            case UnitType.PLAYER:
                break;
            case UnitType.STATIC:
                break;
            default:
                break;
        }

        // A UnitMaterialManager is required on the unit, since mat is not null-checked here or in
        // OnExit.
        mat.SetMaterialColor(slowColor);
    }

    public override void OnExit()
    {
        switch (unit.unitType)
        {
            case UnitType.AI:
                agent.RemoveSpeedModifier(SpeedMultiplier.MoveSpeed, slowRate);
                break;
            case UnitType.PLAYER:
                break;
            case UnitType.STATIC:
                break;
            default:
                break;
        }

        //恢复原来的颜色
        mat.ResetMaterialColor();
    }

    public override void Refresh(UnitStatus other)
    {
        SlowStatus otherSlow = other as SlowStatus;
        // Refresh updates only the attacker and the duration; the first slowRate and color stay in
        // place.
        attacker = otherSlow.attacker;

        // This uses the same rule as PoisonStatus: the new duration is taken when it is at least
        // as long, or when GetTimeLeft() is no more than it.
        if (otherSlow.Duration >= Duration)
        {
            Duration = otherSlow.Duration;
        }
        else if (GetTimeLeft() <= otherSlow.Duration)
        {
            Duration = otherSlow.Duration;
        }
    }

    public override void Update()
    {
        //do nothing here
    }
}
