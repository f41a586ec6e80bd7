/*
 * Stuns a unit and shows a stunned effect at its overhead attach point. AI units drop their
 * behavior trees and play Hit, and players are stunned through their current character. Every unit
 * type raises an Interruption event. OnExit stops the effect and restores Idle or unstuns the
 * player. Refresh may extend the duration, and it replays Hit and raises Interruption again on
 * every reapply.
 */
using UnityEngine;

public class StunStatus : UnitStatus
{
    private GameObject effectObject;
    private Transform overhead;

    private AIAgent agent;

    public StunStatus(Unit unit, float duration, Unit attacker = null) :
        base(unit, duration, attacker)
    {
        AttribMask = (uint)(UnitStatusAttrib.Stun | UnitStatusAttrib.InDOT);
        agent = unit.GetComponent<AIAgent>();
        // The overhead transform is cached at construction, and OnEnter reads it without a null
        // check.
        overhead = unit.attachPoints.overhead;
    }

    public override UnitStatus Clone()
    {
        return this.MemberwiseClone() as StunStatus;
    }

    public override void OnEnter()
    {
            effectObject = EffectSystem.CreateEffect(EffectType.Stunned, overhead.transform.position, overhead.transform.rotation);
            effectObject.GetComponent<Effect>().attachToTarget = overhead;
            switch (unit.unitType)
            {
                case UnitType.AI:
                    agent.ForceCleanUpBehaviorTrees();
                    agent.PlayAnimation(AiAnimState.Hit, true);
                    break;
                case UnitType.PLAYER:
                    unit.GetComponent<PlayerSystem>().GetCurrCharacter().StunPlayer(true);
                    break;
                case UnitType.STATIC:
                    break;
                default:
                    break;
            }

            // The Interruption event is raised for every unit type, including STATIC.
            unit.HandleEvent(UnitEventType.Interruption);
    }

    /// <summary>
    /// 无条件退出
    /// </summary>
    public override void OnExit()
    {
        // OnExit relies on OnEnter having created effectObject. The effect is given 0.1 s to fade,
        // then the reference is dropped.
        effectObject.GetComponent<Effect>().StopSmoothly(0.1f);
        effectObject = null;
        switch (unit.unitType)
        {
            case UnitType.AI:
                agent.PlayAnimation(AiAnimState.Idle, false);
                break;
            case UnitType.PLAYER:
                unit.GetComponent<PlayerSystem>().GetCurrCharacter().StunPlayer(false);
                break;
            case UnitType.STATIC:
                break;
            default:
                break;
        }
    }

    public override void Update()
    {
    }

    public override void Refresh(UnitStatus other)
    {
        StunStatus otherStun = other as StunStatus;

        attacker = otherStun.attacker;
        if (otherStun.Duration >= Duration)
        {
            Duration = otherStun.Duration;
        }
        else if (GetTimeLeft() <= otherStun.Duration)
        {
            Duration = otherStun.Duration;
        }

        // Here agent is checked for null, so player and static units skip the animation but still
        // receive Interruption, even when the duration did not change.
        if (agent != null)
        {
            agent.PlayAnimation(AiAnimState.Hit, true);
        }
        unit.HandleEvent(UnitEventType.Interruption);
    }
}
