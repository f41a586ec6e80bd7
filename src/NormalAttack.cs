/*
 * Basic attack, melee or ranged, run as a channel. It needs a live target within
 * attackPossibleRange while no skill channels. SkillEnter picks one of up to three attack
 * animations, stops the agent and records the target's position. ChannelUpdate keeps facing the
 * target and strikes once after attackPrecastTime. The channel ends at totalAttackTime, or earlier
 * if the target is lost, dies or gets attackStopRange away.
 */
using UnityEngine;

[RequireComponent (typeof(AIAgent))]
public class NormalAttack : ChannelSkill
{
	private AIAgent agent;
	/// <summary>
	/// Set once this channel's single strike has been resolved, whether it hit or missed;
	/// SkillEnter clears it.
	/// </summary>
	private bool hasDamaged;
	
	[Header("===攻击相关参数设置===")]
	public AttackType attackType;
	public DamageType damageType;
	
	[Header("==近战==")]
	
	public EffectType damageEffectForInstant;
	
	[Header("==远程==")]
	
	public BulletType bulletForProjectile;
	public EffectType fireEffect;
	
	[Header("===攻击前后摇时间设置===")]
	public float attackPrecastTime;
	public float attackBackswingTime;
	public float totalAttackTime
	{
		get { return attackPrecastTime + attackBackswingTime; }
	}
	
	private float attackTimer;
	
	[Header("===攻击范围判断圈设置===")]
	public float attackPossibleRange;
	public float attackDamageRange;
	public float attackStopRange;
	public float stunTime;
	public float knockBackTime;
	public float knockBackUpSpeed;
	
	[Header("===声音设置===")]
	
	public AudioSource attackSound;
	public AudioSource attackMissSound;
	
	/// <summary>
	/// Last known target position, refreshed on each frame the target exists, so a projectile is
	/// still aimed somewhere if the target vanishes before precast ends.
	/// </summary>
	private Vector3 targetPos;

    public float damageValue = 10;

    public float damageForce = 100;

    [Header("===攻击动画随机个数===")]
    [Range(1, 3)]
    public int attackAnimRandomCount = 1;

	[Header("===Instant攻击附加属性===")]
	public float stunKnockChance = 0.2f;
	public float knockBackSpeed = 5;
	
	public override void AdditionalInit()
	{
		base.AdditionalInit();
		
		agent = GetComponent<AIAgent>();
		attackTimer = 0;
		hasDamaged = false;
	}
	
	public override bool SkillCondition()
	{
		if (
			base.SkillCondition()
			&& agent.targetUnit != null
			&& agent.targetUnit.isAlive
			&& !agent.skillSet.IsAnySkillChanneling()
			&& agent.GetRealDistToTarget() <= attackPossibleRange
		)
		{
			return true;
		}
		return false;
	}
	
	public override bool ChannelEndCondition()
	{
		if (agent.targetUnit == null)
		{
			return true;
		}
		if (!agent.targetUnit.isAlive)
		{
			return true;
		}
		if (agent.GetRealDistToTarget() >= attackStopRange)
		{
			return true;
		}
		if (attackTimer >= totalAttackTime)
		{
			return true;
		}
		return false;
	}
	
	public override void ChannelExitByCondition()
	{
		
	}
	
	public override void ChannelExitByInterruption()
	{
		
	}
	
	public override void SkillEnter()
	{
		base.SkillEnter();
		
		attackTimer = 0;
		hasDamaged = false;

        // With int bounds, Random.Range excludes the upper one, so a count of 2 yields 1 or 2 and
        // only a count of 3 can reach Attack3.
        int animIndex = Random.Range(1, attackAnimRandomCount + 1);
        if (animIndex == 3)
        {
            agent.AnimCrossFade(AiAnimState.Attack3, agent.crossFadeTime, 0f);
        }
        else if (animIndex == 2)
        {
            agent.AnimCrossFade(AiAnimState.Attack2, agent.crossFadeTime, 0f);
        }
        else 
        {
            agent.AnimCrossFade(AiAnimState.Attack1, agent.crossFadeTime, 0f);
        }
		
		agent.StopAgent();

        targetPos = agent.targetUnit.transform.position;
	}
	
	public override void ChannelUpdate()
	{
		attackTimer += Time.deltaTime;
		
		if (agent.targetUnit)
		{
            targetPos = agent.targetUnit.transform.position;

			agent.RotateToTarget(targetPos, 1f);
		}
		
		if (attackTimer >= attackPrecastTime && !hasDamaged)
		{
			switch (attackType)
			{
				case AttackType.Instant:
				{
					// Range is checked only at the strike moment: a target beyond
					// attackDamageRange counts as a miss and plays the miss sound, and hasDamaged
					// still blocks any retry.
					if (agent.GetRealDistToTarget() <= attackDamageRange)
					{
						if (attackSound)
						{
							AudioManager.instance.AudioPlay(owner.attachPoints.chest.gameObject, attackSound);
						}
							
						ApplyDamage();
					}
					else
					{
						if (attackMissSound)
						{
							AudioManager.instance.AudioPlay(owner.attachPoints.chest.gameObject, attackMissSound);
						}
					}
				} break;
				case AttackType.Projectile:
				{
					ShootBullet();
				} break;
			}
			
			hasDamaged = true;
		}
	}

    public void ApplyDamage()
    {
        UnitStatus status = null;

        // One roll decides both effects: with stunKnockChance 0.2, about one hit in five applies
        // stun and knockback together, each only if its time is above zero.
        if (Random.Range(0f, 1f) <= stunKnockChance)
        {
            if (stunTime > 0)
            {
                status = new StunStatus(agent.targetUnit, stunTime, owner);
                agent.targetUnit.AddStatus(status);
            }
            if (knockBackTime > 0)
            {
                // The knockback direction is the unnormalised offset from the attacker to the
                // target.
                status = new KnockbackStatus(agent.targetUnit, knockBackSpeed, knockBackUpSpeed, agent.targetUnit.transform.position - this.transform.position, knockBackTime, owner);
                agent.targetUnit.AddStatus(status);
            }
        }

        DamageSystem.UnitDamageTarget(agent.thisUnit, agent.targetUnit, damageType, damageValue, damageForce, agent.thisUnit.attachPoints.chest.position, Vector3.zero);

        // The hit effect sits on the target's chest and faces back toward the attacker's shoot
        // point.
        EffectSystem.CreateEffect(damageEffectForInstant, agent.targetUnit.attachPoints.chest.position, Quaternion.LookRotation(agent.thisUnit.attachPoints.shootPoint.position - agent.targetUnit.attachPoints.chest.position));
    }
    
    public void ShootBullet()
    {
    	if (attackSound)
		{
			AudioManager.instance.AudioPlay(owner.attachPoints.chest.gameObject, attackSound);
		}
    	
		Vector3 shootDir = targetPos - owner.attachPoints.shootPoint.position;
		// Dropping the vertical part keeps the shot level even when the target stands higher or
		// lower.
		shootDir.y = 0;
		Quaternion rot = Quaternion.LookRotation(shootDir);
		
		EffectSystem.CreateEffect(fireEffect, owner.attachPoints.shootPoint.position, rot);
		
		Bullet bullet = BulletSystem.CreateBullet(agent.thisUnit, bulletForProjectile, owner.attachPoints.shootPoint.position, rot, !owner.StatusManager.HasStatus(UnitStatusAttrib.Crazy));
		
		bullet.SetBulletDamage(damageValue, damageType, damageForce);
    }
}
