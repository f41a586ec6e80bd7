/*
 * A channelled attack that plays one of up to three spell animations, then after attackPrecastTime
 * fires a single volley of bullets from the shoot point. When traceTarget is set, one bullet aims
 * at the ground under the target. Another extraCastNumber bullets aim at random ground points
 * around the target whether or not traceTarget is set. Bullets carrying a DestroyWhenEnabled
 * component get a ground marker from targetProto that they own. The channel ends early if the
 * target is lost, dies or moves past attackStopRange.
 */
using UnityEngine;

public class RocketAttack : ChannelSkill {
	public int extraCastNumber;
	[Header("===攻击相关参数设置===")]
	public bool traceTarget = true;
	public EffectType gatherEffect;
	public EffectType fireEffect;
	public BulletType bulletType;
	public UnityEngine.Object targetProto;
	public float castRadius = 5f;
	/// <summary>
	/// Keeps ShootBullet to one call per channel. SkillEnter clears it.
	/// </summary>
	private bool hasDamaged = false;
	private AIAgent agent;

	[Header("===攻击前后摇时间设置===")]
	public float attackPrecastTime;
	public float attackBackswingTime;
	/// <summary>
	/// There is no separate firing phase, so the channel lasts precast plus backswing.
	/// </summary>
	public float totalAttackTime {
		get {
			return attackPrecastTime + attackBackswingTime;
		}
	}
	private float attackTimer = 0f;

	[Header("===攻击范围判断圈设置===")]
	public float attackPossibleRange;
	/// <summary>
	/// Checked every frame in ChannelEndCondition, with "&gt;=", so a target at exactly this
	/// distance ends the channel.
	/// </summary>
	public float attackStopRange;

	[Header("===声音设置===")]
	public AudioSource shootSound;

	[Header("===伤害属性===")]
	public float damageValue = 40f;
	public DamageType damageType = DamageType.Ranged;
	public float damageForce = 800f;

	/// <summary>
	/// Upper bound for the random animation pick in SkillEnter. 1 always plays Spell1.
	/// </summary>
	[Range(1, 3)][Header("===攻击动画随机个数===")]
	public int spellAnimRandomCount = 1;

	public override void AdditionalInit () {
		base.AdditionalInit();
		agent = GetComponent<AIAgent>();
		attackTimer = 0f;
		hasDamaged = false;
	}

	public override void SkillEnter() {
		base.SkillEnter ();
		attackTimer = 0f;
		hasDamaged = false;
		// Random.Range with integers excludes the maximum, so a count of 3 picks 1, 2 or 3.
		int randomSpell = Random.Range(1, spellAnimRandomCount + 1);
		if (randomSpell == 3) {
			agent.AnimCrossFade(AiAnimState.Spell3, agent.crossFadeTime);
		} 
		else if (randomSpell == 2) {
			agent.AnimCrossFade(AiAnimState.Spell2, agent.crossFadeTime);
		} 
		else {
			agent.AnimCrossFade(AiAnimState.Spell1, agent.crossFadeTime);
		}

		agent.StopAgent();
		//display an effect on shoot point.
		GameObject ef = EffectSystem.CreateEffect(gatherEffect, owner.attachPoints.shootPoint.position, this.transform.rotation);
		ef.GetComponent<Effect>().attachToTarget = owner.attachPoints.shootPoint;
	}

	public override bool SkillCondition() { 
		if (base.SkillCondition() && 
			agent.targetUnit != null && 
			agent.targetUnit.isAlive && 
			!agent.skillSet.IsAnySkillChanneling() &&
			agent.GetRealDistToTarget() <= attackPossibleRange)
			return true;
		return false;
	}
	
	/// <summary>
	/// The target checks run before the timer check, so losing the target ends the channel at once.
	/// </summary>
	public override bool ChannelEndCondition() { 
		if (agent.targetUnit == null)
			return true;
		if (!agent.targetUnit.isAlive)
			return true;
		if (agent.GetRealDistToTarget() >= attackStopRange)
			return true;

		if (attackTimer >= totalAttackTime) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Nothing is left over to clean up: bullets and markers are created in a single call and
	/// handed off.
	/// </summary>
	public override void ChannelExitByCondition() {
	}
	
	public override void ChannelExitByInterruption() { 
	}

	public override void ChannelUpdate() {
		attackTimer += Time.deltaTime;		
		agent.RotateToTarget(agent.targetUnit.transform.position);
		// Fires on the first frame at or after the precast time, and only once per channel.
		if (attackTimer >= attackPrecastTime && !hasDamaged) {
			ShootBullet();
			hasDamaged = true;
		}
	}

	public void ShootBullet() {
		EffectSystem.CreateEffect(fireEffect, owner.attachPoints.shootPoint.position, transform.rotation);
		if (traceTarget) {
			// Bullets aim at the ground point under the target rather than at its transform
			// position.
			Vector3 hitPos = UtilityFunctions.GetPointOnGround(agent.targetUnit.transform.position);
			Vector3 dir = hitPos - owner.attachPoints.shootPoint.position; 
			// The final argument is false while the owner has the Crazy status.
			Bullet detachBullet = BulletSystem.CreateBullet(owner, bulletType, owner.attachPoints.shootPoint.position, Quaternion.LookRotation(dir), !owner.StatusManager.HasStatus(UnitStatusAttrib.Crazy));
			detachBullet.SetBulletDamage(damageValue, damageType, damageForce);
			
			// The marker goes to the bullet's DestroyWhenEnabled as the object it removes. Bullets
			// without that component get no marker.
			DestroyWhenEnabled targetBullet = detachBullet.GetComponent<DestroyWhenEnabled>();
			if (targetBullet) {
				GameObject target = Instantiate(targetProto, hitPos, Quaternion.LookRotation(Vector3.down)) as GameObject;
				targetBullet.objectToDestroy = target;
			}
		}
		
		//pick random points within castRadius around the target position.
		for (int i = 0; i < extraCastNumber; ++i) {
			// Example: castRadius 5 puts each extra aim point anywhere within 5 units of the
			// target on the XZ plane, then GetPointOnGround snaps it to the ground.
			Vector2 randomXZ = Random.insideUnitCircle * castRadius;
			Vector3 randomPos = new Vector3(randomXZ.x, 0, randomXZ.y);
			randomPos += agent.targetUnit.transform.position;
			Vector3 hitPos = UtilityFunctions.GetPointOnGround(randomPos);
			Vector3 randomDir = hitPos - owner.attachPoints.shootPoint.position; 
			Bullet detachBullet2 = BulletSystem.CreateBullet(owner, bulletType, owner.attachPoints.shootPoint.position, Quaternion.LookRotation(randomDir), !owner.StatusManager.HasStatus(UnitStatusAttrib.Crazy));
			detachBullet2.SetBulletDamage(damageValue, damageType, damageForce);
			
			DestroyWhenEnabled targetBullet2 = detachBullet2.GetComponent<DestroyWhenEnabled>();
			if (targetBullet2) {
				GameObject target = Instantiate(targetProto, hitPos, Quaternion.LookRotation(Vector3.down)) as GameObject;
				targetBullet2.objectToDestroy = target;
			}
		}

		//Sound effect
		if (shootSound)
		AudioManager.instance.AudioPlay(owner.attachPoints.chest.gameObject, shootSound);
	}
}
