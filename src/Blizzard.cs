/*
 * Runs a channelled area attack. On entry it scatters ground markers around the target. After a
 * precast delay it launches waves, and in each wave every marker gets a falling, optionally
 * slanted shard bullet. SkillEnter records the target centre and the marker positions once,
 * ChannelUpdate paces the waves from the channel timer, and each wave runs as a coroutine that
 * fires one shard per marker per step. Both exit paths destroy the markers after a delay, and the
 * channel ends once attackTimer reaches totalAttackTime.
 */
using UnityEngine;

public class Blizzard : ChannelSkill
{
	private AIAgent agent;
	private Vector3 targetCenter;
	
	// 施法数量
	public int extraCastNumber = 3;
	public float castRadius = 5F;
	[Header("===攻击相关参数设置(施法数量)===")]
	public bool traceTarget;
	public float targetObjectDestoryDelay = 1F;
	/// <summary>
	/// Ground points chosen in SkillEnter. Every shard of every wave reads from this array, so its
	/// length must match the cast count used in BlizzardWave.
	/// </summary>
	private Vector3[] targetPositions;
	private GameObject[] targetObjects;
	
	// 单个施法伤害判定范围
	public float effectRadius = 2F;
	public int wave = 3;
	public float waveInterval = 1F;
	public int shardsPerWave = 3;
	public float shardInterval = 0.2F;
	[Header("===攻击相关参数设置(单个)===")]
	public BulletType bulletType;
	public EffectType gatherEffect;
	public float startHeight = 5F;
	public Object targetProto;
	public float shardAngle;
	private int waveCounter;
	private float waveIntervalTimer;
	
	// 伤害设置
	[Header("===伤害属性===")]
	public float damageValue = 10F;
	public DamageType damageType = DamageType.Ranged;
	public float damageForce = 300F;
	
	// 攻击范围判定
	[Header("===攻击范围判断圈设置===")]
	public float attackPossibleRange = 8F;
	
	// 动作时间设置
	[Header("===攻击前后摇时间设置===")]
	public float attackPrecastTime = 0.5F;
	public float attackBackswingTime = 0.5F;
	/// <summary>
	/// Waves are not counted directly: one fires every waveInterval after precast until this time
	/// runs out. With the defaults it is 0.5 + (3 - 1) * 1 + 0.5 = 3 seconds, which leaves room for
	/// waves near 0.5, 1.5 and 2.5 seconds.
	/// </summary>
	public float totalAttackTime
	{
		get
		{
			return attackPrecastTime + (wave - 1) * waveInterval + attackBackswingTime;
		}
	}
	
	private float attackTimer;
	
	// 动画
	private int hashChannel;

	public override void AdditionalInit()
	{
		base.AdditionalInit();
		agent = owner.GetComponent<AIAgent>();
		attackTimer = 0;
		
		//动画
		hashChannel = Animator.StringToHash("Base.Channel");
	}
	
	public override void SkillEnter()
	{
		base.SkillEnter();
		attackTimer = 0;
		// Starting at waveInterval means the first frame past precast already exceeds it, so the
		// first wave fires right after precast.
		waveIntervalTimer = waveInterval;
		
		// 动画播放
		agent.AnimCrossFade(hashChannel, agent.crossFadeTime, 0f);
		agent.StopAgent();
		
		// 施法特效
		GameObject gatherEff = EffectSystem.CreateEffect(gatherEffect, owner.attachPoints.shootPoint.position, transform.rotation);
		gatherEff.GetComponent<Effect>().attachToTarget = owner.attachPoints.shootPoint;
		
		// 伤害范围初始化
		targetCenter = agent.targetUnit.transform.position;
		// traceTarget adds one marker on the target itself; for example, extraCastNumber 3 gives 4
		// slots, with index 3 at the centre.
		int castNumber = traceTarget ? extraCastNumber + 1 : extraCastNumber;
		targetPositions = new Vector3[castNumber];
		targetObjects = new GameObject[castNumber];
		for(int i = 0; i < extraCastNumber; i++)
		{
			// A random offset within castRadius on the horizontal plane, which is then projected
			// onto the ground.
			Vector2 point2D = Random.insideUnitCircle*castRadius;
			Vector3 point = new Vector3(point2D.x, 0, point2D.y);
			point += targetCenter;
			targetPositions[i] = UtilityFunctions.GetPointOnGround(point);
			targetObjects[i] = Instantiate(targetProto, targetPositions[i], Quaternion.LookRotation(Vector3.down)) as GameObject;
		}
		if(traceTarget)
		{
			targetPositions[castNumber - 1] = UtilityFunctions.GetPointOnGround(targetCenter);
			targetObjects[castNumber - 1] = Instantiate(targetProto, targetPositions[castNumber - 1], Quaternion.LookRotation(Vector3.down)) as GameObject;
		}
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
	
	public override bool ChannelEndCondition()
	{
		if(attackTimer >= totalAttackTime)
			return true;
		return false;
	}
	
	public override void ChannelExitByCondition()
	{
		if(targetObjects != null)
		{
			for(int i = 0; i < targetObjects.Length; i++)
			{
				// Unity's null check skips slots whose objects are already gone.
				if(targetObjects[i])
				{
					Destroy(targetObjects[i], targetObjectDestoryDelay);
				}
			}
		}
	}
	
	public override void ChannelExitByInterruption()
	{
		if(targetObjects != null)
		{
			for(int i = 0; i < targetObjects.Length; i++)
			{
				if(targetObjects[i])
				{
					Destroy(targetObjects[i], targetObjectDestoryDelay);
				}
			}
		}
	}
	
	public override void ChannelUpdate()
	{
		attackTimer += Time.deltaTime;
		agent.RotateToTarget(targetCenter, 1f);
		
		if(attackTimer >= attackPrecastTime)
		{
			waveIntervalTimer += Time.deltaTime;
			// The comparison is strict and the timer resets to 0 instead of subtracting, so
			// leftover frame time is dropped and waves land slightly later than every
			// waveInterval.
			if(waveIntervalTimer > waveInterval)
			{
				waveIntervalTimer = 0;
				GameObject gatherEff = EffectSystem.CreateEffect(gatherEffect, owner.attachPoints.shootPoint.position, transform.rotation);
				gatherEff.GetComponent<Effect>().attachToTarget = owner.attachPoints.shootPoint;
				// Each wave is its own coroutine, so its shards can keep falling after the channel
				// has ended.
				StartCoroutine(BlizzardWave(shardsPerWave, shardInterval));
			}
		}
	}
	
	private System.Collections.IEnumerator BlizzardWave(int shardsPerWave, float shardInterval)
	{
		// Starting at shardInterval makes the first step fire on the first frame.
		float timer = shardInterval;
		while(shardsPerWave > 0)
		{
			timer += Time.deltaTime;
			
			if(timer >= shardInterval)
			{
				// Computed from the same fields as in SkillEnter, so the loop stays within
				// targetPositions.
				int castNumber = traceTarget ? extraCastNumber + 1 : extraCastNumber;
				for(int i = 0; i < castNumber; i++)
				{
					Vector2 point = Random.insideUnitCircle*effectRadius;
					Vector3 startPosition = new Vector3(point.x, startHeight, point.y);
					// Rotating straight down about the world z axis by shardAngle tilts the shard
					// toward +x. Moving the start by tan(angle) * startHeight toward -x brings it
					// down on the spread point. For shardAngle 45 and startHeight 5, the start
					// sits 5 units toward -x, whatever way the caster faces.
					Vector3 direction = Quaternion.Euler(0f, 0f, shardAngle) * Vector3.down;
					startPosition.x -= Mathf.Tan(shardAngle * Mathf.Deg2Rad) * startHeight;
                    startPosition += targetPositions[i];
                    Quaternion rot = Quaternion.LookRotation(direction);
					// The first flag is false while the owner has Crazy status.
					Bullet bullet = BulletSystem.CreateBullet(owner, bulletType, startPosition, rot, !owner.StatusManager.HasStatus(UnitStatusAttrib.Crazy), true);
                    bullet.SetBulletDamage(damageValue, damageType, damageForce);
                }
				timer = 0;
				shardsPerWave--;
			}
			yield return null;
		}
	}
}
