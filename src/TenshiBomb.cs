/*
 * Hurls one arcing keystone bullet per bomb cycle from the attach point named other. The first
 * Fire call of a cycle fixes hitPoint from mouse or stick aim, holds it within maxBombDistance and
 * a height cap, and turns the character. After firePrepareTime of fixed steps, the next call
 * spawns the bullet, sets damage and velocity, spends a bomb, and plays the effect, sound and
 * crosshair. Cease clears OnBomb so a new cycle can start.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterSystem))]
public class TenshiBomb : MonoBehaviour, IBombBase
{
    private Unit playerUnit;
    private PlayerSystem playerSystem;
    private CharacterSystem characterSystem;
    /// <summary>
    /// Set on the first Fire of a cycle; while it is set, the hitPoint from that call is reused.
    /// </summary>
    private bool OnBomb;

    private Vector3 hitPoint;
    private float xLength;

    [Header("===其他属性===")]
    public Object bombCrosshair;

    [Header("===声音设置===")]
    public AudioSource shootSound;
    /// <summary>
    /// Reset to true each cycle and cleared at launch, giving one bullet per cycle.
    /// </summary>
    private bool isInstant = true;

    [Header("===BOMB属性===")]
    public float firePrepareTime = 0.2f;
    /// <summary>
    /// Counts fixed-step time since the cycle's target was picked; reset to 0 at each cycle start.
    /// </summary>
    private float timer = float.MaxValue;
    public float upAngel = 40;
    public float maxBombDistance = 8f;
    public float minL = 3;
    public float yv = 5;

    [Header("===BOMB伤害属性===")]
    public float damageValue = 80;
    public DamageType damageType = DamageType.Ranged;
    public float damageForce = 800;

    void Awake()
    {
        playerUnit = GetComponentInParent<Unit>();
        playerSystem = GetComponentInParent<PlayerSystem>();
        characterSystem = GetComponent<CharacterSystem>();
    }

    void FixedUpdate()
    {
        timer += Time.fixedDeltaTime;
    }

    public void Fire()
    {
        if (!OnBomb)
        {
            OnBomb = true;
            isInstant = true;
            timer = 0;

            //射向对准的物体
            Ray ray;
            if (!PlayerInputsManager.instance.isUsingJoystick)
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            }
            else
            {
                PlayerInputs playerInputs = PlayerInputsManager.instance.playerInputs;
                if (playerInputs.Aim.X == 0 && playerInputs.Aim.Y == 0)
                {
                    // With no stick input, the aim is 4.8 units ahead with the default 8, cast
                    // from 100 units above.
                    ray = new Ray(transform.position + maxBombDistance * 0.6f * transform.forward + new Vector3(0, 100, 0), Vector3.down);
                }
                else
                {
                    float turnAngel = playerInputs.Aim.Angle + Camera.main.transform.rotation.eulerAngles.y;
                    Vector3 rayDirection = new Vector3(0, 100, 1);
                    rayDirection = Quaternion.Euler(0, turnAngel, 0) * rayDirection;
                    // The rotated (0, 100, 1) keeps its height, so the origin is 4.8 out and 480
                    // up.
                    ray = new Ray(transform.position + maxBombDistance * 0.6f * rayDirection, Vector3.down);
                }
            }
            //射向地面
            RaycastHit rayCastHitInfo;
            // Only layer 28 is tested; with no hit, hitPoint falls back to the plane at the
            // character's height.
            if (Physics.Raycast(ray, out rayCastHitInfo, float.MaxValue, 1 << 28))
            {
                hitPoint = ray.GetPoint(rayCastHitInfo.distance);
            }
            else
            {
                Plane groundPlane = new Plane(Vector3.up, -transform.position.y);
                float distanceToGround = 0;
                groundPlane.Raycast(ray, out distanceToGround);
                hitPoint = ray.GetPoint(distanceToGround);
            }

            // Distance is measured from other, the same point the keystone spawns at, ignoring
            // height.
            Vector3 shootOriginPosition = new Vector3(playerUnit.attachPoints.other.position.x, 0, playerUnit.attachPoints.other.position.z);
            Vector3 hitPointInXZ = new Vector3(hitPoint.x, 0, hitPoint.z);
            xLength = Vector3.Distance(shootOriginPosition, hitPointInXZ);
            if (xLength > maxBombDistance)
            {
                // Example: aim 10 away with max 8 gives t = 0.8, a point 8 away on the same line;
                // it is then recast down from y = 100.
                hitPoint = Vector3.Lerp(shootOriginPosition, hitPointInXZ, maxBombDistance / xLength);
                hitPoint.y = 100;
                ray = new Ray(hitPoint, Vector3.down);
                //射向地面
                if (Physics.Raycast(ray, out rayCastHitInfo, float.MaxValue, 1 << 28))
                {
                    hitPoint = ray.GetPoint(rayCastHitInfo.distance);
                }
                else
                {
                    Plane groundPlane = new Plane(Vector3.up, -transform.position.y);
                    float distanceToGround = 0;
                    groundPlane.Raycast(ray, out distanceToGround);
                    hitPoint = ray.GetPoint(distanceToGround);
                }
                xLength = maxBombDistance;
            }
            // Time to the top of the arc; yv 5 gives yLength ≈ 1.27.
            float time = yv / (-Physics.gravity.y);
            // Same as yv² / (2g), the rise of a throw straight up at yv.
            float yLength = yv * 0.5f * time;
            // Keeps the target at most 1.27 above the height of other.
            if (hitPoint.y - playerUnit.attachPoints.other.position.y > yLength)
            {
                hitPoint.y = playerUnit.attachPoints.other.position.y + yLength;
            }
            Vector3 direction = hitPointInXZ - characterSystem.transform.position;
            direction.y = 0;
            characterSystem.targetRotation = Quaternion.LookRotation(direction);
        }

        // Calls during the wait return here; the one after it falls through once.
        if (timer < firePrepareTime)
        {
            return;
        }
        if (isInstant)
        {
            isInstant = false;
        }
        else
        {
            return;
        }

        Vector3 shootForward = hitPoint - transform.position;
        shootForward.y = 0;
        // The bullet is created at other's position, turned level toward hitPoint.
        Bullet bullet = BulletSystem.CreateBullet(playerUnit, BulletType.BulletTenshiKeyStone, playerUnit.attachPoints.other.position, Quaternion.LookRotation(shootForward), true, true);
        bullet.SetBulletDamage(damageValue, damageType, damageForce);
        //设置投射速度
        float sxLength = Vector3.Distance(new Vector3(playerUnit.attachPoints.other.position.x, 0.5f, playerUnit.attachPoints.other.position.z), new Vector3(hitPoint.x, 0.5f, hitPoint.z));
        if (sxLength > maxBombDistance)
        {
            sxLength = maxBombDistance;
        }
        // Drop from other to the target; it is at least -yLength because of the height cap.
        float syLength = playerUnit.attachPoints.other.position.y - hitPoint.y;
        UtilityFunctions.SetVelocity(minL, yv, upAngel, syLength, sxLength, bullet);
        // One bomb is spent per launch; the count is not checked here.
        playerSystem.currentBomb--;
        // The fire effect copies other's rotation.
        EffectSystem.CreateEffect(EffectType.TenshiBombFire, playerUnit.attachPoints.other.position, playerUnit.attachPoints.other.rotation);
        if (shootSound)
        {
            // Sound is tied to shootPoint's object rather than other.
            AudioManager.instance.AudioPlay(playerUnit.attachPoints.shootPoint.gameObject, shootSound);
        }
        if (bombCrosshair)
        {
            GameObject crosshair = Instantiate(bombCrosshair, hitPoint, Quaternion.LookRotation(Vector3.down)) as GameObject;
            // Projector size follows the damage radius; the bullet needs BulletBombCrosshair to
            // hold the marker.
            crosshair.GetComponent<Projector>().orthographicSize = bullet.damageRadius;
            bullet.GetComponent<BulletBombCrosshair>().bombCrosshair = crosshair;
        }
    }

    public void Cease()
    {
        OnBomb = false;
    }
}
