/*
 * Throws one bomb per press over repeated Fire calls. While OnBomb is false, Fire aims, clamps the
 * landing point into hitPoint, turns the character and zeroes timer. Once FixedUpdate has pushed
 * timer past firePrepareTime, the next Fire call spawns and launches the bullet. It also attaches
 * a fire effect to the shoot point, spends a bomb and adds the crosshair and sound. Cease clears
 * OnBomb for the next press.
 */
using UnityEngine;

/// <summary>
/// 米斯蒂娅使用的炸弹，角色需要挂载上此脚本
/// </summary>

[RequireComponent(typeof(CharacterSystem))]
public class MystiaBomb : MonoBehaviour, IBombBase 
{
	Unit playerUnit;

	PlayerSystem playerSystem;

	CharacterSystem characterSystem;

	/// <summary>
	/// Set by the first Fire call of a press and cleared only by Cease.
	/// </summary>
	bool OnBomb = false;

	/// <summary>
	/// 子弹落点
	/// </summary>
	Vector3 hitPoint;

	/// <summary>
	/// 玩家与子弹落点在xz直线上的距离
	/// </summary>
	float xLength;

	/// <summary>
	/// 是否瞬间发出，false为否，true为是
	/// 这种机制依赖于Update()，所以尽量不要使用coroutine
	/// </summary>
	bool isInstant = true;
    /// <summary>
	/// 按键动作与子弹发射之间的延迟
	/// </summary>
    [Header("===BOMB属性===")]
    public float firePrepareTime = 0.2f;
    //Timer of fire delay
    float timer = float.MaxValue;
    //射击炸弹的仰角
    public float upAngel = 40;
    /// <summary>
    /// 炸弹最大航程
    /// </summary>
    public float maxBombDistance = 5f;
    //最远距离运动时的y轴最小速度（为了保证落地时间大于等于1秒）
    public float minL = 3;
    /// <summary>
    /// 射击炸弹的y轴速度
    /// </summary>
    public float yv = 5;
    [Header("===BOMB伤害属性===")]
    public float damageValue = 50;
    public DamageType damageType = DamageType.Ranged;
    public float damageForce = 500;

    [Header("===其他属性===")]
	public UnityEngine.Object bombCrosshair;

	[Header("===声音设置===")]
	public AudioSource shootSound;

	void Awake()
	{
		playerUnit = GetComponentInParent<Unit>();

		playerSystem = GetComponentInParent<PlayerSystem>();

		characterSystem = GetComponent<CharacterSystem>();
	}

	/// <summary>
	/// Counts the throw delay in physics time; timer starts at float.MaxValue, so no delay is
	/// pending before the first press.
	/// </summary>
	void FixedUpdate()
	{
		//timer
		timer += Time.fixedDeltaTime;
	}

	public void Fire()
	{
		// 用于调整角色朝向以及选定子弹落点
		if(OnBomb == false)
		{
			OnBomb = true;

			// Timer is zeroed right after, so with a positive firePrepareTime this call only aims
			// and a later call throws.
			isInstant = true;

			//重置timer
			timer = 0;

			//检测对标点
			Ray aimRay;

			//使用键鼠
			if(PlayerInputsManager.instance.isUsingJoystick == false)
			{
				//使用射线法检测对准点
				//射线方向
				aimRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			}
			//使用手柄
			else
			{
				Vector3 AimRayDirection;

				PlayerInputs playerInputs = PlayerInputsManager.instance.playerInputs;

				// A resting stick aims at a point 0.6 × maxBombDistance ahead, 3 units for range
				// 5, through a downward ray from 100 units up.
				if(playerInputs.Aim.X == 0 && playerInputs.Aim.Y == 0)
				{
					aimRay = new Ray(transform.position + (transform.forward * maxBombDistance * 0.6f) + new Vector3(0, 100f, 0), Vector3.down);
				}
				else
				{
					// 炸弹吊篮瞄准使用相机角度-》相机瞄准角度等于瞄准角 + 相机角度
					float CamAim = playerInputs.Aim.Angle + Camera.main.transform.rotation.eulerAngles.y;

					AimRayDirection = new Vector3(0, 100f, 1f);

					AimRayDirection = Quaternion.Euler(0, CamAim, 0) * AimRayDirection;

					// With (0, 100, 1) turned only in yaw, the origin is 300 up and 3 out for
					// range 5; the ray then points straight down.
					aimRay = new Ray(transform.position + maxBombDistance * 0.6f * AimRayDirection, Vector3.down);
				}
			}

			RaycastHit hit;
			// Ground is searched on layer 28 only; a miss falls back to a plane at the character's
			// height.
			if (Physics.Raycast(aimRay, out hit, float.MaxValue, 1 << 28))
			{
				hitPoint = aimRay.GetPoint(hit.distance);
			}
			else
			{
				//射向视角中心，返回投影点
				Plane aimPlane = new Plane(Vector3.up, -transform.position.y);
				float distanceToGround;
				aimPlane.Raycast(aimRay, out distanceToGround);
				hitPoint = aimRay.GetPoint(distanceToGround);
			}

			//检测射弹距离
			Vector3 shootOriginPosition = new Vector3(playerUnit.attachPoints.shootPoint.position.x, 0, playerUnit.attachPoints.shootPoint.position.z);
			Vector3 hitPointInXZ = new Vector3(hitPoint.x, 0, hitPoint.z);
			//求出炸弹落点距离玩家的距离
			xLength = Vector3.Distance(shootOriginPosition, hitPointInXZ);
			
			// A far aim is pulled in along the same line: xLength 7.5 with range 5 gives t 0.667,
			// and the point is re-grounded from y 100.
			if(xLength > maxBombDistance)
			{
				hitPoint = Vector3.Lerp(shootOriginPosition, hitPointInXZ, maxBombDistance / xLength);
				hitPoint.y = 100f;
				aimRay = new Ray(hitPoint, Vector3.down);

				if (Physics.Raycast(aimRay, out hit, float.MaxValue, 1 << 28))
				{
					hitPoint = aimRay.GetPoint(hit.distance);
				}
				else
				{
					//射向视角中心，返回投影点
					Plane aimPlane = new Plane(Vector3.up, -transform.position.y);
					float distanceToGround;
					aimPlane.Raycast(aimRay, out distanceToGround);
					hitPoint = aimRay.GetPoint(distanceToGround);
				}

				xLength = maxBombDistance;
			}

			
			// Rise time and apex of a vertical launch at yv, about 0.51 s and 1.27 units with yv 5
			// and gravity -9.81; higher targets are lowered to the apex.
			float flyTime = yv / (-Physics.gravity.y);
			float maxFlyYDistance = yv * 0.5f * flyTime;
			if(hitPoint.y - playerUnit.attachPoints.shootPoint.position.y > maxFlyYDistance)
			{
				hitPoint.y = playerUnit.attachPoints.shootPoint.position.y + maxFlyYDistance;
			}

			//调整角色朝向
			Vector3 characterLookAt = hitPointInXZ - characterSystem.transform.position;
			// Facing uses the pre-clamp XZ aim point, measured from the character's own position.
			characterLookAt.y = 0;
			characterSystem.targetRotation = Quaternion.LookRotation(characterLookAt);
		}
		//每次fire只能发射一枚炸弹
		//用于延迟发射炸弹
		if(timer < firePrepareTime)
		{

		}
		//用于对炸弹施加作用力
		else if(isInstant)
		{
			// Once cleared, further Fire calls in this press fall through both branches until
			// Cease.
			isInstant = false;



			////////////////////////////炸弹子弹

            Vector3 shootForward = hitPoint - transform.position;
            shootForward.y = 0;
            Bullet bullet = BulletSystem.CreateBullet(
                playerUnit,
				BulletType.BulletMystiaBomb,
				playerUnit.attachPoints.shootPoint.position,
                Quaternion.LookRotation(shootForward),
                isMine: true,
                hasEffect: false
			);
			
			bullet.SetBulletDamage(damageValue, damageType, damageForce);

			// Flat distance to the final landing point, capped at the range, then passed with the
			// drop to SetVelocity.
			float sxLength = Vector3.Distance(
				new Vector3(playerUnit.attachPoints.shootPoint.position.x, 0.5f, playerUnit.attachPoints.shootPoint.position.z), 
				new Vector3(hitPoint.x, 0.5f, hitPoint.z)
			);

			if(sxLength > maxBombDistance)
			{
				sxLength = maxBombDistance;
			}

			// Positive when the landing point is lower than the shoot point.
			float syLength = playerUnit.attachPoints.shootPoint.position.y - hitPoint.y;

			UtilityFunctions.SetVelocity(minL, yv, upAngel, syLength, sxLength, bullet);

			//播放手部特效
			Effect effect =  EffectSystem.CreateEffect(EffectType.MystiaBombFire, playerUnit.attachPoints.shootPoint.position, playerUnit.attachPoints.shootPoint.rotation).GetComponent<Effect>();
            // The effect follows the shoot point; it is not stored, so Cease does not stop it.
            effect.attachToTarget = playerUnit.attachPoints.shootPoint;

			// The bomb count drops only here, once a bullet exists.
			playerSystem.currentBomb--;

			//如果存在炸弹瞄准物
			if(bombCrosshair)
			{
				GameObject crosshair = Instantiate(
					bombCrosshair,
                    hitPoint,
                    Quaternion.LookRotation(Vector3.down)
				) as GameObject;

                // The crosshair prefab must be a GameObject with a Projector, sized here to
                // damageRadius, and the bullet must carry BulletBombCrosshair.
                crosshair.GetComponent<Projector>().orthographicSize = bullet.damageRadius;

				bullet.GetComponent<BulletBombCrosshair>().bombCrosshair = crosshair;
			}

			//播放音效
			if(shootSound)
			{
				AudioManager.instance.AudioPlay(playerUnit.attachPoints.shootPoint.gameObject, shootSound);
			}
		}
	}

	// fire结束时调用
	public void Cease()
	{
		// The next Fire call aims again and re-arms the throw.
		OnBomb = false;
	}
}
