/*
 * A status that throws a unit with a single velocity set on its Rigidbody, horizontally along the
 * given direction and vertically at upSpeed. While it lasts, the unit's NavMeshAgent is disabled
 * and, for upward throws, keep-on-ground is turned off. OnExit undoes both. Refresh replaces every
 * parameter with the incoming one and calls OnEnter again, which restarts the timer and reapplies
 * the velocity.
 */
using UnityEngine;

public class KnockbackStatus : UnitStatus
{
	private Vector3 direction;
	private float forwardSpeed;
	private float upSpeed;
	private Rigidbody rigidbody;
	private NavMeshAgent navMeshAgent;

	public KnockbackStatus(Unit unit, float forwardSpeed, float upSpeed, Vector3 direction, float duration, Unit attacker = null) : base(unit, duration, attacker)
	{
		this.AttribMask = (uint)(UnitStatusAttrib.Mobile | UnitStatusAttrib.Stop);
		this.forwardSpeed = forwardSpeed;
		this.upSpeed = upSpeed;
		// The height is zeroed before normalizing, so the push is always horizontal. An input of
		// (3, 4, 0) becomes (1, 0, 0).
		direction.y = 0f;
		this.direction = direction.normalized;
		rigidbody = unit.GetComponent<Rigidbody>();
		navMeshAgent = unit.GetComponent<NavMeshAgent>();
	}

	public override void OnEnter()
	{
		// Resetting here means a call from Refresh restarts the full duration, not just the
		// velocity.
		ResetTimer();
		// Example: forwardSpeed 5, direction (1, 0, 0), upSpeed 2 gives a velocity of (5, 2, 0).
		Vector3 vel = forwardSpeed * direction;
		vel.y = upSpeed;
		if (rigidbody)
			rigidbody.velocity = vel;
		if(upSpeed > 0.0f)
			unit.tempDisableKeepOnGround = true;
		// Disabled for the whole knockback and re-enabled in OnExit.
		if(navMeshAgent)
			navMeshAgent.enabled = false;
	}

	public override void OnExit()
	{
		if (upSpeed > 0.0f)
			unit.tempDisableKeepOnGround = false;
		if (navMeshAgent)
			navMeshAgent.enabled = true;
	}

	public override void Update()
	{

	}

	public override UnitStatus Clone()
	{
		return this.MemberwiseClone() as KnockbackStatus;
	}

	public override void Refresh(UnitStatus other)
	{
		KnockbackStatus stat = other as KnockbackStatus;
		// Unlike the other statuses, a repeat knockback always takes the new duration, whether it
		// is shorter or longer.
		this.Duration = stat.Duration;
		this.direction = stat.direction;
		// OnEnter lifts keep-on-ground again if the new knockback also goes up.
		if (this.upSpeed > 0.0f)
			unit.tempDisableKeepOnGround = false;
		this.upSpeed = stat.upSpeed;
		this.forwardSpeed = stat.forwardSpeed;
		this.attacker = stat.attacker;
		this.OnEnter();
	}
}
