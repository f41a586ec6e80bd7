/*
 * Throws one arcing bomb bullet per bomb cycle. The first Fire call of a cycle picks a ground
 * target from mouse or joystick aim, limits it in distance and height, and turns the character
 * toward it. The first later call made once firePrepareTime has passed in FixedUpdate spawns the
 * bullet, sets its damage and launch velocity, and spends a bomb. Further calls do nothing until
 * Cease ends the cycle.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterSystem))]
public class ReimuBomb : MonoBehaviour, IBombBase
{
    private Unit playerUnit;
    private PlayerSystem playerSystem;
    private CharacterSystem characterSystem;
    /// <summary>
    /// While true, Fire skips target selection and reuses the stored hitPoint.
    /// </summary>
    private bool OnBomb;

    private Vector3 hitPoint;
    private float xLength;

    [Header("===其他属性===")]
    public Object bombCrosshair;

    [Header("===声音设置===")]
    public AudioSource shootSound;
    /// <summary>
    /// Cleared by the launching call, so a cycle launches at most one bullet however often Fire is
    /// called.
    /// </summary>
    private bool isInstant = true;

    [Header("===BOMB属性===")]
    public float firePrepareTime = 0.2f;
    /// <summary>
    /// Reset to 0 when a cycle starts and advanced only in fixed steps, so the launch waits
    /// firePrepareTime of physics time.
    /// </summary>
    private float timer = float.MaxValue;
    public float upAngel = 40;
    public float maxBombDistance = 5f;
    public float minL = 3;
    public float yv = 5;

    [Header("===BOMB伤害属性===")]
    public float damageValue = 80;
    public DamageType damageType = DamageType.Ranged;
    public float damageForce = 500;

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
                    ray = new Ray(transform.position + maxBombDistance * 0.6f * transform.forward + new Vector3(0, 100, 0), Vector3.down);
                }
                else
                {
                    float turnAngel = playerInputs.Aim.Angle + Camera.main.transform.rotation.eulerAngles.y;
                    Vector3 rayDirection = new Vector3(0, 100, 1);
                    rayDirection = Quaternion.Euler(0, turnAngel, 0) * rayDirection;
                    // After the yaw turn, rayDirection keeps y = 100 and a unit horizontal part.
                    // The ray therefore starts 0.6 × maxBombDistance out along the aim and 60 ×
                    // maxBombDistance up: 3 across and 300 up with the default 5.
                    ray = new Ray(transform.position + maxBombDistance * 0.6f * rayDirection, Vector3.down);
                }
            }
            //射向地面
            RaycastHit rayCastHitInfo;
            // Only colliders on layer 28 count as ground.
            if (Physics.Raycast(ray, out rayCastHitInfo, float.MaxValue, 1 << 28))
            {
                hitPoint = ray.GetPoint(rayCastHitInfo.distance);
            }
            else
            {
                // The fallback is the level plane at the character's height; the Raycast result is
                // ignored, so the distance it wrote is used as is.
                Plane groundPlane = new Plane(Vector3.up, -transform.position.y);
                float distanceToGround = 0;
                groundPlane.Raycast(ray, out distanceToGround);
                hitPoint = ray.GetPoint(distanceToGround);
            }

            Vector3 shootOriginPosition = new Vector3(playerUnit.attachPoints.shootPoint.position.x, 0, playerUnit.attachPoints.shootPoint.position.z);
            Vector3 hitPointInXZ = new Vector3(hitPoint.x, 0, hitPoint.z);
            xLength = Vector3.Distance(shootOriginPosition, hitPointInXZ);
            if (xLength > maxBombDistance)
            {
                // Pulls the target back along the line from the shoot point: xLength 10 with max 5
                // gives t = 0.5, a point exactly 5 away, then a fresh downward cast finds its
                // ground height.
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
            // Time to the top of the arc: with -9.81 and yv 5, time ≈ 0.51 and yLength ≈ 1.27.
            float time = yv / (-Physics.gravity.y);
            // This equals yv² / (2 × gravity), the peak of a straight-up throw at yv.
            float yLength = yv * 0.5f * time;
            // This keeps the target at most yLength above the shoot point's height.
            if (hitPoint.y - playerUnit.attachPoints.shootPoint.position.y > yLength)
            {
                hitPoint.y = playerUnit.attachPoints.shootPoint.position.y + yLength;
            }
            Vector3 direction = hitPointInXZ - characterSystem.transform.position;
            direction.y = 0;
            characterSystem.targetRotation = Quaternion.LookRotation(direction);
        }

        // Calls before the wait ends return here, including the target-picking call unless
        // firePrepareTime is 0 or less.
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
        Bullet bullet = BulletSystem.CreateBullet(playerUnit, BulletType.BulletReimuShadowBall, playerUnit.attachPoints.shootPoint.position, Quaternion.LookRotation(shootForward), true, true);
        bullet.SetBulletDamage(damageValue, damageType, damageForce);
        //设置投射速度
        float sxLength = Vector3.Distance(new Vector3(playerUnit.attachPoints.shootPoint.position.x, 0.5f, playerUnit.attachPoints.shootPoint.position.z), new Vector3(hitPoint.x, 0.5f, hitPoint.z));
        if (sxLength > maxBombDistance)
        {
            sxLength = maxBombDistance;
        }
        // Positive when the target is below the shoot point; the height cap keeps it at least
        // -yLength.
        float syLength = playerUnit.attachPoints.shootPoint.position.y - hitPoint.y;
        UtilityFunctions.SetVelocity(minL, yv, upAngel, syLength, sxLength, bullet);
        // One bomb is spent per launch, with no count check here.
        playerSystem.currentBomb--;
        if (bombCrosshair)
        {
            GameObject crosshair = Instantiate(bombCrosshair, hitPoint, Quaternion.LookRotation(Vector3.down)) as GameObject;
            // The marker's projector is sized from the bullet's damage radius, and the bullet must
            // carry BulletBombCrosshair to hold the marker.
            crosshair.GetComponent<Projector>().orthographicSize = bullet.damageRadius;
            bullet.GetComponent<BulletBombCrosshair>().bombCrosshair = crosshair;
        }
        if (shootSound)
        {
            AudioManager.instance.AudioPlay(playerUnit.attachPoints.shootPoint.gameObject, shootSound);
        }
    }

    public void Cease()
    {
        // Lets the next Fire pick a new target and restart the wait.
        OnBomb = false;
    }
}
