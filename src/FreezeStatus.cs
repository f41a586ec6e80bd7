/*
 * A status that gives a unit the Immobile and Stop attributes, attaches a frozen effect to its
 * chest and raises an Interruption event on the unit. For AI units it also sets the agent's
 * animator speed to 0 on enter and back to 1 on exit. Refresh uses the same duration rule as
 * CrazyStatus and raises Interruption again on every repeat application.
 */
using UnityEngine;

public class FreezeStatus : UnitStatus
{
	private AIAgent agent;
	private GameObject effectObject;
	private Transform chest;

	public FreezeStatus(Unit unit, float duration, Unit attacker) : base(unit, duration, attacker)
	{
		this.AttribMask = (uint)(UnitStatusAttrib.Immobile | UnitStatusAttrib.Stop);
		chest = unit.GetComponent<UnitAttachPoints>().chest;
		agent = unit.GetComponent<AIAgent>();
	}

	public override UnitStatus Clone()
	{
		return this.MemberwiseClone() as FreezeStatus;
	}

	public override void OnEnter()
	{
		switch (unit.unitType)
		{
			case UnitType.AI:
			{
				// Speed 0 holds AI animation on its current frame. OnExit sets it back to 1, not
				// to any earlier value.
				agent.SetAnimatorOverallSpeed(0f);
				break;
			}
			case UnitType.PLAYER:
			{
				break;
			}
			case UnitType.STATIC:
			{
				break;
			}
			default:
			{
				break;
			}
		}
		// The effect is placed at the chest but takes the unit's rotation, not the chest's.
		effectObject = EffectSystem.CreateEffect(EffectType.Freezed, chest.transform.position, unit.transform.rotation);
		effectObject.GetComponent<Effect>().attachToTarget = chest;

		// Raised after the effect is created, so every fresh freeze interrupts whatever the unit
		// was doing.
		unit.HandleEvent(UnitEventType.Interruption);
	}

	public override void OnExit()
	{
		switch (unit.unitType)
		{
			case UnitType.AI:
			{
				agent.SetAnimatorOverallSpeed(1f);
				break;
			}
			case UnitType.PLAYER:
			{
				break;
			}
			case UnitType.STATIC:
			{
				break;
			}
			default:
			{
				break;
			}
		}
		// Both the generic Effect and the FreezedEffect on the same object get the same 0.2 second
		// fade.
		effectObject.GetComponent<Effect>().StopSmoothly(0.2f);
		effectObject.GetComponent<FreezedEffect>().StopSmoothly(0.2f);
		effectObject = null;
	}

	public override void Refresh(UnitStatus other)
	{
		FreezeStatus stat = other as FreezeStatus;
		this.attacker = stat.attacker;
		if (stat.Duration >= this.Duration)
		{
			this.Duration = stat.Duration;
		}
		else if (this.GetTimeLeft() <= stat.Duration)
		{
			this.Duration = stat.Duration;
		}

		// Raised even when the duration stays unchanged, so each repeat freeze interrupts the unit
		// again.
		unit.HandleEvent(UnitEventType.Interruption);
	}

	public override void Update()
	{
	}
}
