/*
 * A status that gives a unit the Stop and Crazy attributes and keeps an effect attached to its
 * overhead point while it lasts. For AI units, OnEnter saves the agent's current target and puts
 * it on Stay, or on Hold if it was already holding; OnExit restores that target and calls
 * IssueLastCommand. Player, static and other unit types only get the effect. Refresh merges a
 * repeated application into the running one. Clone is a shallow MemberwiseClone, so a copy shares
 * the same effect, agent and transform references.
 */
using UnityEngine;

public class CrazyStatus : UnitStatus
{
	/// <summary>
	/// Created in OnEnter and stopped and cleared in OnExit, so OnExit expects OnEnter to have run
	/// first.
	/// </summary>
	private GameObject effectObject;
	private Transform overhead;
	private AIAgent agent;
	private Unit targetUnitSaved;

	public CrazyStatus(Unit unit, float duration, Unit attacker) : base(unit, duration, attacker)
	{
		this.AttribMask = (uint)(UnitStatusAttrib.Stop | UnitStatusAttrib.Crazy);
		agent = unit.GetComponent<AIAgent>();
		overhead = unit.attachPoints.overhead;
	}

	public override UnitStatus Clone()
	{
		return this.MemberwiseClone() as CrazyStatus;
	}

	public override void OnEnter()
	{
		effectObject = EffectSystem.CreateEffect(EffectType.Crazy, overhead.transform.position, overhead.transform.rotation);
		effectObject.GetComponent<Effect>().attachToTarget = overhead;
		switch (unit.unitType)
		{
			case UnitType.AI:
			{
				// The target is saved here because it is written back in OnExit, once the Stay or
				// Hold command no longer applies.
				this.targetUnitSaved = agent.targetUnit;
				if(agent.currentCommand != AiCommand.Hold)
					this.agent.IssueCommand(AiCommand.Stay);
				else
					this.agent.IssueCommand(AiCommand.Hold);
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
	}

	public override void OnExit()
	{
		effectObject.GetComponent<Effect>().StopSmoothly(0.1f);
		effectObject = null;
		switch (unit.unitType)
		{
			case UnitType.AI:
			{
				// The saved target is put back before IssueLastCommand, so that call sees the
				// target the agent had at OnEnter.
				this.agent.targetUnit = this.targetUnitSaved;
				this.agent.IssueLastCommand();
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
	}

	/// <summary>
	/// The incoming duration replaces the old only when it is longer than the old or than the time
	/// left, so a shorter repeat leaves the longer time running.
	/// </summary>
	public override void Refresh(UnitStatus other)
	{
		CrazyStatus stat = other as CrazyStatus;
		this.attacker = stat.attacker;
		if (stat.Duration >= this.Duration)
		{
			this.Duration = stat.Duration;
		}
		else if (this.GetTimeLeft() <= stat.Duration)
		{
			// Example: Duration 5, time left 2, incoming 3. 3 is below 5, but 2 is at most 3, so
			// Duration becomes 3.
			this.Duration = stat.Duration;
		}
	}

	public override void Update()
	{
	}
}
