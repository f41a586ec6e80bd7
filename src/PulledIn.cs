/*
 * A status that drags a unit toward a point by moving its transform directly every frame, and can
 * also stun it. The unit's Rigidbody velocity is cleared when the status starts and when it ends.
 * Refresh takes every value from the newer status.
 */
using UnityEngine;

/// <summary>
/// 被引力场吸引效果 
/// </summary>
public class PulledIn : UnitStatus
{
    private Vector3 center;
    private float strength;

    private Rigidbody rigidbody;

    private AIAgent agent;

    public PulledIn(Unit unit, float duration, Vector3 center, float strength, bool enableStun, Unit attacker) :
        base(unit, duration, attacker)
    {
        AttribMask = (uint)(UnitStatusAttrib.Push | UnitStatusAttrib.Negative);

        if (enableStun)
        {
            // The Stun bit is added only when enableStun is set, and OnEnter and Refresh play the
            // stunned animation only when that bit is present.
            AttribMask |= (uint)UnitStatusAttrib.Stun;
        }

        this.center = center;
        this.strength = strength;
        rigidbody = unit.GetComponent<Rigidbody>();

        center.y = 0;
        center.Normalize();

        agent = unit.GetComponent<AIAgent>();
    }

    public override UnitStatus Clone()
    {
        return this.MemberwiseClone() as PulledIn;
    }

    public override void OnEnter()
    {
        // Clearing velocity keeps earlier rigidbody motion from adding to the pull that Update
        // applies through the transform.
        rigidbody.velocity = Vector3.zero;

        if (HasAttribute(UnitStatusAttrib.Stun))
        {
            agent.PlayAnimation(AiAnimState.Stunned, false);
        }
    }

    public override void OnExit()
    {
        rigidbody.velocity = Vector3.zero;
    }

    public override void Refresh(UnitStatus other)
    {
        PulledIn otherStatus = other as PulledIn;

        center = otherStatus.center;
        strength = otherStatus.strength;

        // Unlike the poison, slow and stun statuses, the new duration is always taken here, even
        // when it is shorter.
        Duration = otherStatus.Duration;
        attacker = otherStatus.attacker;

        if (HasAttribute(UnitStatusAttrib.Stun))
        {
            agent.PlayAnimation(AiAnimState.Stunned, false);
        }
    }

    public override void Update()
    {
        // Each frame closes the fraction strength * deltaTime of the remaining gap, including
        // height. Example: strength 2 and a 0.02 s frame cover 4% of the distance, so the unit
        // slows as it nears center.
        unit.transform.position += (center - unit.transform.position) * strength * Time.deltaTime;
    }
}
