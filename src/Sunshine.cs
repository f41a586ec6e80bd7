/*
 * A channelled area attack. After attackPrecastTime, the first update makes the owner kinematic,
 * picks ground targets and starts one damage coroutine per target, with the wing and gather
 * effects. A feather effect follows once attackTimer reaches featherExpTime. Each coroutine waits
 * a staggered delay plus an aim time, shows a light effect, spawns a marker and then damages units
 * around its point every frame for lifeTime. Both channel exits turn kinematic off again. The
 * coroutines run on their own timers, apart from the channel.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Sunshine : ChannelSkill {
	/// <summary>
	/// Number of random points around the caster. traceTarget can add one more slot for the target.
	/// </summary>
	public int extraCastNumber = 10;
	public float castRadius = 8f;
	[Header("===攻击相关参数设置(施法数量)===")]
	public bool traceTarget;
	private AIAgent agent;
	/// <summary>
	/// Filled by SetCastTarget and read by the damage coroutines by index.
	/// </summary>
	private Vector3[] targetPositions;
	private GameObject[] targetObjects;

	[Header("===攻击相关参数设置(单个)===")]
	public EffectType gatherEffect;
	public EffectType featherExpEffect;
	public EffectType featherLightExpEffect;
	public UnityEngine.Object targetProto;
	public SkinnedMeshRenderer wings;
	public float damageRadius = 2.5f;
	public float sunShineTime = 1f;
	public float featherExpTime = 1f;
	public float sunShineIntervalTime = 0.2f;
	/// <summary>
	/// Makes the setup block in ChannelUpdate run once per cast. SkillEnter sets it back to true.
	/// </summary>
	private bool _isFirstEnter = true;
	private bool _isFeatherExpShowed;

	[Header("===伤害属性===")]
	public float damageValue = 40f;
	public DamageType damageType = DamageType.Ranged;
	public float damageForce = 300f;

	[Header("===攻击前后摇时间设置===")]
	public float attackPrecastTime = 1.5f;
	public float totalAttackTime = 3.5f;
	private float attackTimer = 0f;

	[Header("===攻击范围判断圈设置===")]
	public float attackPossibleRange = 8f;

	/// <summary>
	/// Set in SetCastTarget, and read by each coroutine to compute its delay.
	/// </summary>
	private int castNumber;

	public override void AdditionalInit() {
		base.AdditionalInit();
		agent = owner.GetComponent<AIAgent>();
		attackTimer = 0f;
	}

	public override void SkillEnter() {
		base.SkillEnter();
		attackTimer = 0f;
		_isFirstEnter = true;
		_isFeatherExpShowed = false;

		agent.StopAgent();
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
	
	public override bool ChannelEndCondition() { 
		if (attackTimer >= totalAttackTime) {
			return true;
		}
		return false;
	}
	
	public override void ChannelExitByCondition() {
		owner.thisRigidbody.isKinematic = false;
	}
	
	public override void ChannelExitByInterruption() {
		owner.thisRigidbody.isKinematic = false;
	}

	public override void ChannelUpdate() {
		attackTimer += Time.deltaTime;
		
		if (agent.targetUnit) {
			agent.RotateToTarget(agent.targetUnit.transform.position);
		}
		if (attackTimer >= attackPrecastTime) {
			//First enter! do something here
			if (_isFirstEnter) {
				// Kinematic from the first post-precast frame until a channel exit, so physics
				// forces do not move the caster mid-cast.
				owner.thisRigidbody.isKinematic = true;
				agent.AnimCrossFade(AiAnimState.Spell2, agent.crossFadeTime);
				SetCastTarget();
				// One coroutine per slot. targetObjects.Length equals castNumber.
				for (int i = 0; i < targetObjects.Length; i++) {
					StartCoroutine(SunshineDamage(targetPositions[i], 1f, sunShineTime, targetObjects[i], i));
				}

				GameObject ef = EffectSystem.CreateEffect(gatherEffect, owner.attachPoints.leftWeapon.position, this.transform.rotation);
				ef.GetComponent<Effect>().attachToTarget = owner.attachPoints.leftWeapon;
				// The wings fade in over one second, then fade back out over another.
				wings.material.DOFade(1f, 1f).SetEase(Ease.Linear).OnComplete(() => wings.material.DOFade(0f, 1f));
				_isFirstEnter = false;
			}
			// attackTimer counts from channel start. With the defaults (featherExpTime 1, precast
			// 1.5), this fires on the first post-precast frame.
			if (attackTimer >= featherExpTime && !_isFeatherExpShowed) {
				GameObject ef = EffectSystem.CreateEffect(featherExpEffect, owner.attachPoints.chest.position, this.transform.rotation);
				ef.GetComponent<Effect>().attachToTarget = owner.attachPoints.chest;
				_isFeatherExpShowed= true;
			}
		}
	}

	private IEnumerator SunshineDamage(Vector3 pos, float aimTime, float lifeTime, GameObject destroyObj, int index) {
		// Waits (castNumber − index − 1) × interval. Example: 11 slots and 0.2 gives 2.0 seconds
		// for index 0 and 0 for index 10, so the last slot goes first and the random points follow
		// in reverse order.
		yield return new WaitForSeconds(castNumber * sunShineIntervalTime - (index+1) * sunShineIntervalTime);
		yield return new WaitForSeconds(aimTime);
		//play effect here
		EffectSystem.CreateEffect(featherLightExpEffect, pos, Quaternion.LookRotation(Vector3.up));
		yield return new WaitForSeconds(0.1f);
		// The marker exists only while the damage loop runs and is destroyed after it.
		destroyObj = Instantiate(targetProto, pos, Quaternion.LookRotation(Vector3.down)) as GameObject;
		float timer = 0f;
		while (timer < lifeTime) {
			timer += Time.deltaTime;
			// The sphere is sampled again every frame, so units entering or leaving the area are
			// picked up during lifeTime.
			Collider[] colliderGroup = Physics.OverlapSphere(pos, damageRadius, (int)Unit.UnitLayerMask); 
			for (int i = 0; i < colliderGroup.Length; ++i) {
				Unit otherUnit = colliderGroup[i].GetComponent<Unit>();
				if (owner.IsEnemy( otherUnit ) || owner.StatusManager.HasStatus(UnitStatusAttrib.Crazy)) {
					// damageValue × deltaTime each frame comes to about damageValue per second for
					// a unit that stays inside.
					DamageSystem.UnitDamageTarget(owner, otherUnit, this.damageType, this.damageValue * Time.deltaTime, this.damageForce, pos, Vector3.zero, 0f, true, false);
				}
			}
			yield return null;
		}
		Destroy(destroyObj);
	}

	private void SetCastTarget() {
		//pick random points within castRadius around the caster.
		if (traceTarget && agent.targetUnit) {
			// With traceTarget and a target left, the extra slot at the end holds the target's
			// ground position; random points fill slots 0 to extraCastNumber - 1.
			castNumber = extraCastNumber + 1;
			
		}
		else {
			castNumber = extraCastNumber;
		}
		// Both arrays are rebuilt on each cast at the size chosen above.
		targetPositions = new Vector3[castNumber];
		targetObjects = new GameObject[castNumber];
		
		for (int i = 0; i < extraCastNumber; ++i) {
			Vector2 randomXZ = Random.insideUnitCircle * castRadius;
			Vector3 randomPos = new Vector3( randomXZ.x, 0, randomXZ.y );
			// The random points are centred on the caster, unlike RocketAttack, which centres them
			// on the target.
			randomPos += agent.transform.position;
			targetPositions[i] = UtilityFunctions.GetPointOnGround(randomPos);
		}
		
		if (traceTarget && agent.targetUnit) {
			targetPositions[castNumber - 1] = UtilityFunctions.GetPointOnGround(agent.targetUnit.transform.position);
		}
	}
}
