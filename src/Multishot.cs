/*
 * Runs a channelled volley in rounds. After a precast it fires the rounds of multiShotInfoList in
 * order, each a fan of bullets aimed horizontally at the target's latest known position.
 * ChannelUpdate keeps targetPos and the caster's facing on the target every frame, times rounds
 * with intervalTimer and roundCounter, and calls ShootBullet for the current round before
 * advancing. Awake sets the channel length once from the precast, the backswing and the intervals
 * between rounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Multishot : ChannelSkill
{
	private AIAgent agent;
	
	[Header("===攻击相关参数设置===")]
	// 特效
	public EffectType gatherEffect;
	
	// 子弹参数
	[System.Serializable]
	public struct MultishotInfo
	{
		[Header("===子弹相关参数设置===")]
		public BulletType bulletType;
		public EffectType fireEffect;
		public int bulletNumber;
		public float startAngle;
		public float angle;
		public float intervalTime;
		[Header("===伤害属性===")]
		public float damageValue;
		public DamageType damageType;
		public float damageForce;
		[Header("===声音设置===")]
		public AudioSource shootSound;
	}

	/// <summary>
	/// Each entry is one round, and its intervalTime is the wait before the next round.
	/// </summary>
	public List<MultishotInfo> multiShotInfoList;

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
	private float totalAttackTime;
	
	private float attackTimer;
	private Vector3 targetPos;
	
	private void Awake()
	{
		// The last interval is left out because no round follows it. For example, two rounds with
		// intervals 0.8 and 5 give 0.5 + 0.8 + 0.5 = 1.8 seconds.
		float allShotTime = 0;
		for(int i = 0; i < multiShotInfoList.Count - 1; i++)
		{
			allShotTime += multiShotInfoList[i].intervalTime;
		}
		totalAttackTime = attackPrecastTime + allShotTime + attackBackswingTime;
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
		
		attackTimer = 0;
		intervalTimer = 0;
		
		agent.AnimCrossFade(AiAnimState.Spell1, agent.crossFadeTime, 0f);
		agent.StopAgent();
		
		// Gather 特效
		GameObject gatherEff = EffectSystem.CreateEffect(gatherEffect, owner.attachPoints.shootPoint.position, transform.rotation);
		gatherEff.GetComponent<Effect>().attachToTarget = owner.attachPoints.shootPoint;
		// A first snapshot; it needs a target, which SkillCondition checks.
		targetPos = agent.targetUnit.transform.position;
	}
	
	public override bool ChannelEndCondition()
	{
		if(attackTimer >= totalAttackTime)
			return true;
		return false;
	}
	
	public override void ChannelExitByCondition()
	{
		// roundCounter is reset only on exit and in AdditionalInit, not in SkillEnter.
		roundCounter = 0;
	}
	
	public override void ChannelExitByInterruption()
	{
		roundCounter = 0;
	}
	
	public override void ChannelUpdate()
	{		
		attackTimer += Time.deltaTime;
		// If the target is lost, rounds keep aiming at the last recorded position.
		if(agent.targetUnit)
		{
			targetPos = agent.targetUnit.transform.position;
			agent.RotateToTarget(targetPos, 1f);
		}
		
		if(attackTimer >= attackPrecastTime && roundCounter < multiShotInfoList.Count)
		{
			// intervalTimer starts at 0, so the first round fires on the first frame after
			// precast.
			if(intervalTimer <= 0)
			{
				intervalTimer = multiShotInfoList[roundCounter].intervalTime;
				ShootBullet();
				// ShootBullet reads roundCounter, so it must run before this increment.
				roundCounter++;
			}
			else
			{
				intervalTimer -= Time.deltaTime;
			}
		}
	}
	
	// 原定用Owner.ShootBullet, 但是Owner没有决定攻击频率的机制
	// 如果bullet type->simple那么Owner无法看见instantiate的Bullet
	// 把bullet的决定权给成分，则会出现Bullet闪烁等不必要的现象
	public void ShootBullet()
	{
		// 计算朝向targetPosition的方向,并置于y = 0
		Vector3 dir = targetPos - owner.attachPoints.shootPoint.position;
		// Flattening keeps the bullets level even when the shoot point sits above or below the
		// target. For example, startAngle -20, angle 10 and bulletNumber 5 spread the bullets from
		// -20 to 20 degrees around this heading.
		dir.y = 0f;
		// delegate the quaternion
		Quaternion q = Quaternion.LookRotation(dir);
		
		for(int i = 0; i < multiShotInfoList[roundCounter].bulletNumber; i++)
		{
			// Rotate the orignal quaternion around y axis (up) for angle = startAngle + angle * i
			Quaternion q1 = q * Quaternion.Euler(Vector3.up * (multiShotInfoList[roundCounter].startAngle + multiShotInfoList[roundCounter].angle * i));
			EffectSystem.CreateEffect(multiShotInfoList[roundCounter].fireEffect, owner.attachPoints.shootPoint.position, q1);
			// The first flag is false while the owner has Crazy status.
			Bullet bullet = BulletSystem.CreateBullet(owner, multiShotInfoList[roundCounter].bulletType, owner.attachPoints.shootPoint.position, q1, !owner.StatusManager.HasStatus(UnitStatusAttrib.Crazy), false);
			bullet.SetBulletDamage(multiShotInfoList[roundCounter].damageValue, multiShotInfoList[roundCounter].damageType, multiShotInfoList[roundCounter].damageForce);
		}
		
		// The shoot sound plays once per round, not once per bullet.
		if(multiShotInfoList[roundCounter].shootSound)
        {
			AudioManager.instance.AudioPlay(owner.attachPoints.chest.gameObject, multiShotInfoList[roundCounter].shootSound);
		}
	}
}
