/*
 * Drives a channelled charge in three timed phases. First comes a precast in which the caster
 * keeps turning toward its target. Then comes a dash along the last aimed horizontal direction,
 * with its per-frame speed taken from an animation curve. Last comes a backswing idle. During the
 * dash, every enemy touching a sphere at the caster's spine is stunned, knocked back and damaged
 * once per charge, tracked in damagedUnits. ChannelUpdate switches phases with bHasEnded and
 * signals completion through bHasFinishedBackswing, which ChannelEndCondition returns; SkillEnter
 * resets this state, and the weapon trails switch on at entry and fade out on either exit.
 */
using System.Collections.Generic;
using UnityEngine;
using Xft;

public class Charge : ChannelSkill
{
	// 冲击参数设置
	public AnimationCurve curve;
	public float curveMultiplier = 1f;
	public float dashTime = 0.5f;
	public float skillTriggerRange = 5f;
	private float dashTimer;
	
	// 伤害参数设置
	public float chargeDamage = 20f;
	public float chargeDamageForce = 1000f;
	public float chargeDamageRadius = 0.7f;
	public float knockBackUpSpeed = 2f;
	public float knockBackSpeed = 8f;
	public float knockBackTime = 0.5f;
	public float stunTime = 0.5f;
	
	// 动画
	public string animName = "Base.Attack3";
	private int animId;
	
	// 音效
	[Header("===音效===")]
	public AudioSource chargeStartSound;
	/// <summary>
	/// Limits the dash start effect and sound to the first dash frame.
	/// </summary>
	private bool bHasPlayedEffects = false;
	public AudioSource chargeDamageSound;
	
	// 特效
	[Header("===视觉效果===")]
	public EffectType chargeEff;
	private Effect chargeEffObj;
	public EffectType[] damageEff;
	public XWeaponTrail leftWeaponTrail1;
	public XWeaponTrail leftWeaponTrail2;
	public XWeaponTrail rightWeaponTrail1;
	public XWeaponTrail rightWeaponTrail2;
	public float weaponTrailSmoothStopTime = 0.3f;
	
	// 攻击时间
	[Header("===攻击前后摇时间设置===")]
	public float attackPrecastTime = 0.5f;
	public float attackBackswingTime = 0.5f;
	private float precastTimer;
	private float backswingTimer;
	private bool bHasEnded = false;
	private bool bHasFinishedBackswing = false;
	private Unit thisUnit;
	private AIAgent thisAgent;
	
	// 冲击方向和伤害范围
	private Vector3 targetPoint;
	private Vector3 chargeDirection;
	/// <summary>
	/// Cleared in SkillEnter, so a unit can be hit again only by a later charge.
	/// </summary>
	private List<Unit> damagedUnits;

	public override void AdditionalInit()
	{
		base.AdditionalInit();
		
		animId = Animator.StringToHash(animName);
		thisUnit = GetComponent<Unit>();
		thisAgent = GetComponent<AIAgent>();
		damagedUnits = new List<Unit>();
		
		// The trails stay off between charges and are switched on only in SkillEnter.
		leftWeaponTrail1.Deactivate();
		leftWeaponTrail2.Deactivate();
		rightWeaponTrail1.Deactivate();
		rightWeaponTrail2.Deactivate();
	}
	
	public override void SkillEnter()
	{
		base.SkillEnter();
		
		dashTimer = 0f;
		
		precastTimer = 0f;
		backswingTimer = 0f;
		bHasEnded = false;
		bHasFinishedBackswing = false;
		bHasPlayedEffects = false;
		curve.Evaluate(0f);
		
		thisAgent.ClearNavmeshAgentPath();
		damagedUnits.Clear();
		
		leftWeaponTrail1.Activate();
		leftWeaponTrail2.Activate();
		rightWeaponTrail1.Activate();
		rightWeaponTrail2.Activate();
	}
	
	public override bool SkillCondition()
	{
		if(thisAgent.targetUnit != null && 
		   thisAgent.targetUnit.isAlive &&
		   !thisAgent.skillSet.IsAnySkillChanneling() && 
		   thisAgent.GetRealDistToTarget() < skillTriggerRange)
			return true;
		return false;
	}
	
	public override bool ChannelEndCondition()
	{
		return bHasFinishedBackswing;
	}
	
	public override void ChannelExitByCondition()
	{
		// The effect only exists if the dash has started, so an early exit finds it null.
		if(chargeEffObj != null)
		{
			chargeEffObj.StopSmoothly(0.3f);
		}
		leftWeaponTrail1.StopSmoothly(weaponTrailSmoothStopTime);
		leftWeaponTrail2.StopSmoothly(weaponTrailSmoothStopTime);
		rightWeaponTrail1.StopSmoothly(weaponTrailSmoothStopTime);
		rightWeaponTrail2.StopSmoothly(weaponTrailSmoothStopTime);
    }
	
	public override void ChannelExitByInterruption()
	{
		if(chargeEffObj != null)
		{
			chargeEffObj.StopSmoothly(0.3f);
		}
		leftWeaponTrail1.StopSmoothly(weaponTrailSmoothStopTime);
		leftWeaponTrail2.StopSmoothly(weaponTrailSmoothStopTime);
		rightWeaponTrail1.StopSmoothly(weaponTrailSmoothStopTime);
		rightWeaponTrail2.StopSmoothly(weaponTrailSmoothStopTime);
    }
	
	public override void ChannelUpdate()
	{
		if(!bHasEnded)
		{
			precastTimer += Time.deltaTime;
			// The comparison is strict: the dash begins on the first frame where precastTimer
			// exceeds attackPrecastTime, and until then the else branch keeps re-aiming.
			if(precastTimer > attackPrecastTime)
			{
				if(!bHasPlayedEffects)
				{
					chargeEffObj = EffectSystem.CreateEffect(chargeEff, thisUnit.attachPoints.spine.position, transform.rotation).GetComponent<Effect>();
					chargeEffObj.attachToTarget = thisUnit.attachPoints.spine;
					AudioManager.instance.AudioPlay(thisUnit.attachPoints.shootPoint.gameObject, chargeStartSound);
					bHasPlayedEffects = true;
				}

				dashTimer += Time.deltaTime;
				// The curve is sampled at dash time normalised to 0..1 and gives speed. For
				// example, a curve value of 2 with curveMultiplier 5 moves 10 units per second
				// along chargeDirection.
				Vector3 movement = chargeDirection * curve.Evaluate(dashTimer / dashTime) * curveMultiplier * Time.deltaTime;

				thisAgent.MoveNavmeshAgent(movement);
				// The frame that reaches dashTime still moves and deals damage; the backswing
				// begins on the next frame.
				if(dashTimer >= dashTime)
				{
					bHasEnded = true;
				}
				
				// Checked on every dash frame; damagedUnits makes sure each unit takes only one
				// hit.
				List<Unit> units = DamageSystem.GetEnemyUnitsInSphere(thisUnit, thisUnit.attachPoints.spine.position, chargeDamageRadius);
                for(int i = 0; i < units.Count; i++)
                {
					Unit unit = units[i];
					if (damagedUnits.Contains(unit))
						continue;
					
					// Knockback and the hit direction point horizontally from the caster to the
					// victim.
					Vector3 dir = unit.transform.position - transform.position;
					dir.y = 0;
					dir.Normalize();
					

					UnitStatus status = null;
					// Stun is added before knockback, and each is skipped when its time is zero or
					// less.
					if(stunTime > 0)
					{
						status = new StunStatus(unit, stunTime, thisUnit);
						unit.AddStatus(status);
					}
					if (knockBackTime > 0)
					{
						status = new KnockbackStatus(unit, knockBackSpeed, knockBackUpSpeed, dir, knockBackTime, thisUnit);
						unit.AddStatus(status);
					}
					DamageSystem.UnitDamageTarget(thisUnit, unit, DamageType.Melee, chargeDamage, chargeDamageForce, transform.position, dir);
                    
                    // Damage实现
                    Vector3 damagePosition = unit.attachPoints.chest.position;
                    
                    // 计算特效源到damagePosition的朝向
					Quaternion q = Quaternion.LookRotation(thisUnit.attachPoints.chest.position - damagePosition);
                    for(int j = 0; j < damageEff.Length; j++)
                    {
                        EffectSystem.CreateEffect(damageEff[j], damagePosition, q);
                    }
                    
                    AudioManager.instance.AudioPlay(thisUnit.attachPoints.shootPoint.gameObject, chargeDamageSound);
                    
                    // Recorded after the hit so later dash frames skip this unit.
                    damagedUnits.Add(unit);
                }
				
			}
			else
			{
				if(thisAgent.targetUnit != null)
				{
					// Re-aimed on every precast frame, so the dash heads to where the target stood
					// on the last precast frame. Zeroing y keeps the dash level.
					targetPoint = thisAgent.targetUnit.transform.position;
					chargeDirection = targetPoint - thisAgent.transform.position;
					chargeDirection.y = 0;
					chargeDirection.Normalize();
					thisAgent.RotateToDirection(chargeDirection, 1f);
					thisAgent.PlayAnimationFaded(animId);
				}
			}
		}
		else
		{
			backswingTimer += Time.deltaTime;
			// Idle is requested on each backswing frame until the time is exceeded; after that the
			// completion flag ends the channel.
			if(backswingTimer > attackBackswingTime)
			{
				bHasFinishedBackswing = true;
			}
			else
			{
				thisAgent.PlayAnimationFaded(AiAnimState.Idle);
			}
		}
	}
}
