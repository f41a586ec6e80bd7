/*
 * Runs a channelled laser attack in rounds, set up as a list where each round fires a fan of beams
 * from the caster's shoot point. After a precast in which the caster turns to its target,
 * ChannelUpdate fires one round per interval and advances roundCounter. ShootLaser spawns every
 * beam of the current round and hands each one to a MultiLaserAttack coroutine. Each coroutine
 * animates its beam's width through aim, start, attack and end phases, raycasts along the beam
 * during attack to hit units once each, and then destroys it. The caster's rigidbody stays
 * kinematic from the first round until either exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class Multilaser : ChannelSkill
{
	private const int BulletCreepMask = 268438785;
	private const int BulletPlayerMask = 268438017;
	private const int BulletNeutralMask = 268438017;
	private const int BulletCrazyMask = 268439297;
	private AIAgent agent;
	
	[Header("===攻击相关参数设置===")]
	// 特效
	public EffectType gatherEffect;
	
	// 单个激光参数设置
	[System.Serializable]
	public struct MultilaserInfo
	{
		[Header("===激光发射参数设置===")]
		public Object laserObject;
		public EffectType fireEffect;
		/// <summary>
		/// laserNumber, startAngle and angle define the fan: beam i turns startAngle + angle * i
		/// degrees about the up axis from the caster's facing.
		/// </summary>
		public int laserNumber;
		public float startAngle;
		public float angle;
		public float intervalTime;
		[Header("===单个激光参数设置===")]
		public float aimTime;
		/// <summary>
		/// aimTime, startTime, attackTime and endTime are consecutive phases of each beam, and
		/// their sum is the beam's lifetime.
		/// </summary>
		public float startTime;
		public float attackTime;
		public float endTime;
		public float length;
		public float aimSize;
		public float attackSize;
		[Header("===伤害属性===")]
		public float damageValue;
		public DamageType damageType;
		public float damageForce;
		public float stunTime;
		public float knockBackTime;
		public float knockBackSpeed;
		public float knockBackUpSpeed;
		[Header("===声音设置===")]
		public AudioSource shootSound;
		public AudioSource hitSound;
	}
	
	/// <summary>
	/// List order is firing order, and an entry's intervalTime is the wait before the next entry
	/// fires.
	/// </summary>
	public List<MultilaserInfo> multiLaserInfoList;
	
	// 控制计数器
	private int roundCounter;
	private float intervalTimer;
	
	// 攻击范围判定
	[Header("===攻击范围判断圈设置===")]
	public float attackPossibleRange = 8F;
	
	// 动作时间设置
	[Header("===攻击前后摇时间设置===")]
	public float attackPrecastTime = 0.5F;
	public float attackBackswingTime = 0.5F;
	
	private float attackTimer;
	private float totalAttackTime;

	private void Awake()
	{
		// Sums every interval except the last, because no round follows the last one. With
		// intervals 1, 2 and 3 and the default precast and backswing, this gives 0.5 + 3 + 0.5 = 4
		// seconds. Beam lifetimes are not included, so the last beams can outlive the channel. The
		// value is computed only here, in Awake.
		float allLaserTime = 0;
		for(int i = 0; i < multiLaserInfoList.Count - 1; i++)
		{
			allLaserTime += multiLaserInfoList[i].intervalTime;
		}
		totalAttackTime = attackPrecastTime + allLaserTime + attackBackswingTime;
	}
	
	public override void AdditionalInit()
	{
		base.AdditionalInit();
		agent = GetComponent<AIAgent>();
		roundCounter = 0;
		intervalTimer = 0;
		attackTimer = 0;
	}
	
	public override bool SkillCondition()
	{
		if(base.SkillCondition() && 
		   agent.targetUnit != null &&
		   agent.targetUnit.isAlive &&
		   !agent.skillSet.IsAnySkillChanneling() && 
		   agent.GetRealDistToTarget() <= attackPossibleRange)
			return true;
		return false;
	}
	
	public override void SkillEnter()
	{
		base.SkillEnter();
		
		// roundCounter is not reset here; AdditionalInit and both exit paths reset it.
		attackTimer = 0;
		intervalTimer = 0;
		
		agent.AnimCrossFade(AiAnimState.Spell1, agent.crossFadeTime, 0f);
		agent.StopAgent();
		
		// Gather 特效
		GameObject gatherEff = EffectSystem.CreateEffect(gatherEffect, owner.attachPoints.shootPoint.position, transform.rotation);
		gatherEff.GetComponent<Effect>().attachToTarget = owner.attachPoints.shootPoint;
	}
	
	public override bool ChannelEndCondition()
	{
		if(attackTimer >= totalAttackTime)
			return true;
		return false;
	}
	
	public override void ChannelExitByCondition()
	{
		roundCounter = 0;
		owner.thisRigidbody.isKinematic = false;
    }
	
	public override void ChannelExitByInterruption()
	{
		roundCounter = 0;
		owner.thisRigidbody.isKinematic = false;
    }
	
	public override void ChannelUpdate()
	{
		attackTimer += Time.deltaTime;
		
		// The caster turns only during precast, so later rounds fan out from the facing held at
		// that point.
		if(attackTimer < attackPrecastTime && agent.targetUnit)
		{
			agent.RotateToTarget(agent.targetUnit.transform.position, 1f);
		}
		
		if(attackTimer >= attackPrecastTime && roundCounter < multiLaserInfoList.Count)
		{
			// intervalTimer starts at 0 from SkillEnter, so the first round fires on the first
			// frame after precast.
			if(intervalTimer <= 0)
			{
				intervalTimer = multiLaserInfoList[roundCounter].intervalTime;
				
				// 正在发射细三则不移动
				owner.thisRigidbody.isKinematic = true;
				
				ShootLaser();
				// ShootLaser reads roundCounter, so it must run before this increment.
				roundCounter++;
			}
			else
			{
				intervalTimer -= Time.deltaTime;
			}
		}
	}

	public void ShootLaser()
	{
		// 扇形散射算法, 以全前方为起始均匀辐射
		for(int i = 0; i < multiLaserInfoList[roundCounter].laserNumber; i++)
		{
			// For example, startAngle -30, angle 15 and laserNumber 5 give yaws of -30, -15, 0, 15
			// and 30 degrees from the caster's facing.
			Quaternion q1 = owner.transform.rotation * Quaternion.Euler(Vector3.up * (multiLaserInfoList[roundCounter].startAngle + multiLaserInfoList[roundCounter].angle * i));
			GameObject laserObject = Instantiate(multiLaserInfoList[roundCounter].laserObject, owner.attachPoints.shootPoint.position, q1) as GameObject;
			UVAnimLineRenderer laser = laserObject.GetComponent<UVAnimLineRenderer>();
			
			// Pushes the end node out along local z to the round's length; the prefab needs a
			// UVAnimLineRenderer with an endNode and a LineRenderer.
			Vector3 endLocalPos = laser.endNode.localPosition;
			endLocalPos.z = multiLaserInfoList[roundCounter].length;
			laser.endNode.localPosition = endLocalPos;
			
			// The struct is passed by value, so each coroutine keeps its own round's settings.
			StartCoroutine(MultiLaserAttack(laser, laserObject.GetComponent<LineRenderer>(), multiLaserInfoList[roundCounter]));
		}
	}
	
	private System.Collections.IEnumerator MultiLaserAttack(UVAnimLineRenderer laserRenderer, LineRenderer lineRenderer, MultilaserInfo multiLaserInfo)
	{
		float laserTotalTime = multiLaserInfo.aimTime + multiLaserInfo.startTime + multiLaserInfo.attackTime + multiLaserInfo.endTime;
		float timer = 0;
		bool isShooted = false;
        // Taken once, after the length is set; every raycast of this beam uses this direction.
        Vector3 dir = laserRenderer.endNode.position - laserRenderer.startNode.position;
		// Each beam has its own list, so a unit is hit at most once per beam but can be hit by
		// several beams or rounds.
		List<Unit> damagedUnitList = new List<Unit>();

		while(timer < laserTotalTime)
		{
			// Phase boundaries are strict, so a frame landing exactly on one keeps the previous
			// width. A zero-length phase is never entered, so its division never runs; for
			// example, startTime 0 makes the second condition impossible.
			if(timer < multiLaserInfo.aimTime)
            {
				float width = Mathf.Lerp(0, multiLaserInfo.aimSize, timer / multiLaserInfo.aimTime);
				lineRenderer.SetWidth(width, width);
			}
			else if(timer > multiLaserInfo.aimTime && timer < multiLaserInfo.aimTime + multiLaserInfo.startTime)
            {
				float width = Mathf.Lerp(multiLaserInfo.aimSize, multiLaserInfo.attackSize, (timer - multiLaserInfo.aimTime) / multiLaserInfo.startTime);
				lineRenderer.SetWidth(width, width);
			}
			else if(timer > multiLaserInfo.aimTime + multiLaserInfo.startTime &&
				    timer < multiLaserInfo.aimTime + multiLaserInfo.startTime + multiLaserInfo.attackTime)
			{
				lineRenderer.SetWidth(multiLaserInfo.attackSize, multiLaserInfo.attackSize);
				// The fire effect and shoot sound play once per beam, on its first attack frame.
				if(!isShooted)
				{
					EffectSystem.CreateEffect(multiLaserInfo.fireEffect, owner.attachPoints.shootPoint.position, laserRenderer.transform.rotation);
					if(multiLaserInfo.shootSound)
                    {
						AudioManager.instance.AudioPlay(owner.attachPoints.chest.gameObject, multiLaserInfo.shootSound, "MultiLaser");
					}
					isShooted = true;
				}

				// Cast again on every attack frame, limited to the beam length and the unit layer.
				RaycastHit[] hitInfoList = Physics.RaycastAll(laserRenderer.startNode.position, dir, multiLaserInfo.length, Unit.UnitLayerMask);
				
				for(int i = 0; i < hitInfoList.Length; i++)
				{
					//碰撞到unit
					if(Unit.IsInUnitLayer(hitInfoList[i].collider.gameObject))
					{
						Unit otherUnit = hitInfoList[i].collider.gameObject.GetComponent<Unit>();
						
	                    if(!damagedUnitList.Contains(otherUnit))
						{

							// While the owner is Crazy, any unit the beam touches is hit, not only
							// enemies.
							if(owner.IsEnemy(otherUnit) || owner.StatusManager.HasStatus(UnitStatusAttrib.Crazy))
							{
								UnitStatus status = null;
								if(multiLaserInfo.stunTime > 0)
								{
									status = new StunStatus(otherUnit, multiLaserInfo.stunTime, owner);
									otherUnit.AddStatus(status);
								}
								if(multiLaserInfo.knockBackTime > 0)
								{
									// Knockback pushes along the caster's forward vector, not
									// along the beam.
									status = new KnockbackStatus(otherUnit, multiLaserInfo.knockBackSpeed, multiLaserInfo.knockBackUpSpeed, transform.forward, multiLaserInfo.knockBackTime, owner);
									otherUnit.AddStatus(status);
								}
	                            
								DamageSystem.UnitDamageTarget(owner, otherUnit, multiLaserInfo.damageType, multiLaserInfo.damageValue, multiLaserInfo.damageForce, hitInfoList[i].point, dir);
								if(multiLaserInfo.hitSound)
								{
									AudioManager.instance.AudioPlay(otherUnit.attachPoints.chest.gameObject, multiLaserInfo.hitSound);
								}

								damagedUnitList.Add(otherUnit);
							}
						}
					}
				}
			}
			else if(timer > multiLaserInfo.aimTime + multiLaserInfo.startTime + multiLaserInfo.attackTime)
			{
				float width = Mathf.Lerp(multiLaserInfo.attackSize, 0, (timer - multiLaserInfo.aimTime - multiLaserInfo.startTime - multiLaserInfo.attackTime) / multiLaserInfo.endTime);
				lineRenderer.SetWidth(width, width);
			}
			// The timer advances after the phase work, so the first frame runs at 0 with zero
			// width.
			timer += Time.deltaTime;
			yield return null;
		}
		// 销毁laser
		Destroy(laserRenderer.gameObject);
	}
}
