/*
 * Melee attack for a unit, driven by three calls. Init starts the weapon trails and resets the
 * timer, Fire is called repeatedly and applies the hit once prepareTime has passed, and Cease
 * fades the trails out. The single hit finds enemy units in a sphere and keeps those within
 * damageAngle of the attacker's facing. Each of these gets hit effects, optional stun and
 * knockback statuses, and damage. The melee sound plays on every strike, and the hit sound plays
 * only when something was struck.
 */
using UnityEngine;
using System.Collections.Generic;

public class UtsuhoMelee : MonoBehaviour, IMeleeBase
{
	Unit playerUnit;
	[Header("===基本属性===")]
	public float prepareTime = 0.5f; // 准备时间
	public float damageValue = 100f;
	public float damageForce = 800f;
	public float damageRadius = 1.2f;
	public float damageAngle = 60f;
	/// <summary>
	/// Starts at float.MaxValue, so a Fire call before any Init passes the prepareTime test at
	/// once.
	/// </summary>
	float timer = float.MaxValue;
	public DamageType damageType;
	public EffectType[] hitEffect; 
	bool fired = false;

	[Header("===附加属性===")]
	public float stunTime = 0.5f; // 目标硬直时间
	public float knockBackTime = 0.5f;
	public float knockBackUpSpeed;
	public float knockBackSpeed = 3f;	// 击飞的水平初速度
	
	[Header("===特效属性===")]
	public Xft.XWeaponTrail weaponTrail1;
	public Xft.XWeaponTrail weaponTrail2;
	public float weaponTrailSmoothStopTime = 0.3f;
	public AudioSource meleeSound;
	public AudioSource hitSound;
	private bool hitSoundFlag;

	void Awake()
	{
		playerUnit = GetComponentInParent<Unit>();
		weaponTrail1.Deactivate();
		weaponTrail2.Deactivate();
	}


	public void Init()
	{

		weaponTrail1.Activate();
		weaponTrail2.Activate();
		timer = 0;
		fired = false;
		hitSoundFlag = false;
	}

	
	public void Fire()
	{
		// 计时，达到condition后激发伤害
		timer += Time.fixedDeltaTime;
		// Each call adds fixedDeltaTime, so the delay depends on the number of calls: at 0.02 s
		// steps, prepareTime 0.5 passes after about 25 calls. fired limits this to one strike per
		// Init.
		if (timer > prepareTime && !fired)
		{
			fired = true;
			// 取敌方单位

			List<Unit> enemy = DamageSystem.GetEnemyUnitsInSphere(playerUnit, transform.position, damageRadius);  // 传Unit和Vector3
			for (int i = 0; i < enemy.Count; i++)
			{
				Vector3 enemyDir = enemy[i].transform.position - playerUnit.transform.position;
				enemyDir.y = 0;
				// Vector3.Angle is unsigned, so damageAngle 60 covers a 120-degree cone centred on
				// the facing; the height of the enemy direction was flattened first.
				if (Vector3.Angle(playerUnit.transform.forward, enemyDir) < damageAngle)
				{
					Vector3 hitPos = enemy[i].attachPoints.chest.position;
					Quaternion hitRot = Quaternion.LookRotation(playerUnit.attachPoints.chest.position - hitPos);
					for (int j = 0; j < hitEffect.Length; j++)
					{
						EffectSystem.CreateEffect(hitEffect[j], hitPos, hitRot);
					}

					UnitStatus status = null;
					// 是否硬直
					if (stunTime > 0)
					{
						status = new StunStatus(enemy[i], stunTime, playerUnit);
						enemy[i].AddStatus(status);
					}
					// 敌方单位弹开
					if (knockBackTime > 0)
					{
						status = new KnockbackStatus(enemy[i], knockBackSpeed, knockBackUpSpeed, enemy[i].transform.position - playerUnit.transform.position, knockBackTime, playerUnit);
						enemy[i].AddStatus(status);
					}

					DamageSystem.UnitDamageTarget(playerUnit, enemy[i], damageType, damageValue, damageForce, playerUnit.attachPoints.chest.position, Vector3.zero, 0f, true, true);

					hitSoundFlag = true;
				}
			}

			AudioManager.instance.AudioPlay(playerUnit.attachPoints.shootPoint.gameObject, meleeSound);
			if (hitSoundFlag)
			{
				AudioManager.instance.AudioPlay(playerUnit.attachPoints.shootPoint.gameObject, hitSound);
			}
		}
	}


	// 近战结束
	public void Cease()
	{
		weaponTrail1.StopSmoothly(weaponTrailSmoothStopTime);
		weaponTrail2.StopSmoothly(weaponTrailSmoothStopTime);
	}
}
