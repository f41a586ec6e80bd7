/*
 * Launches one arcing bomb bullet from the leftWeapon attach point per bomb cycle. Fire does its
 * work in two stages over repeated calls. The first call of a cycle fixes hitPoint from mouse or
 * stick aim, keeps it within maxBombDistance horizontally and under a height cap, and turns the
 * character. The first call after firePrepareTime of fixed steps spawns the bullet, sets damage
 * and velocity, spends a bomb, and adds the crosshair, fire effect and sound. Cease re-arms it.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterSystem))]
public class ReisenBomb : MonoBehaviour, IBombBase
{
    private Unit playerUnit;
    private PlayerSystem playerSystem;
    private CharacterSystem characterSystem;
    /// <summary>
    /// Set by the first Fire of a cycle and cleared only by Cease; hitPoint is kept between those
    /// calls.
    /// </summary>
    private bool OnBomb;

    private Vector3 hitPoint;
    private float xLength;

    [Header("===其他属性===")]
    public Object bombCrosshair;

    [Header("===声音设置===")]
    public AudioSource shootSound;
    private bool isInstant = true;

    [Header("===BOMB属性===")]
    public float firePrepareTime = 0.2f;
    /// <summary>
    /// Starts at float.MaxValue, but every cycle resets it to 0 before it is read.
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
                // With no stick input, the aim is 0.6 × maxBombDistance straight ahead, 4.8 units
                // with the default 8.
                if (playerInputs.Aim.X == 0 && playerInputs.Aim.Y == 0)
                {
                    ray = new Ray(transform.position + maxBombDistance * 0.6f * transform.forward + new Vector3(0, 100, 0), Vector3.down);
                }
                else
                {
                    // The stick angle is offset by the camera's yaw so aiming follows the view.
                    float turnAngel = playerInputs.Aim.Angle + Camera.main.transform.rotation.eulerAngles.y;
                    Vector3 rayDirection = new Vector3(0, 100, 1);
                    rayDirection = Quaternion.Euler(0, turnAngel, 0) * rayDirection;
                    ray = new Ray(transform.position + maxBombDistance * 0.6f * rayDirection, Vector3.down);
                }
            }
            //射向地面
            RaycastHit rayCastHitInfo;
            // The layer mask 1 << 28 limits the hit to layer 28.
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

            // Distance is measured from leftWeapon, the same point the bullet spawns from, on the
            // XZ plane only.
            Vector3 shootOriginPosition = new Vector3(playerUnit.attachPoints.leftWeapon.position.x, 0, playerUnit.attachPoints.leftWeapon.position.z);
            Vector3 hitPointInXZ = new Vector3(hitPoint.x, 0, hitPoint.z);
            xLength = Vector3.Distance(shootOriginPosition, hitPointInXZ);
            if (xLength > maxBombDistance)
            {
                // Clamp example: a target 16 away with max 8 gives t = 0.5, the midpoint, exactly
                // 8 away. The ray is then recast from y = 100 to find the ground height there.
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
            // Time to the top of the arc. Default gravity with yv 5 gives yLength ≈ 1.27.
            float time = yv / (-Physics.gravity.y);
            float yLength = yv * 0.5f * time;
            // Caps the target at about 1.27 above the leftWeapon height.
            if (hitPoint.y - playerUnit.attachPoints.leftWeapon.position.y > yLength)
            {
                hitPoint.y = playerUnit.attachPoints.leftWeapon.position.y + yLength;
            }
            Vector3 direction = hitPointInXZ - characterSystem.transform.position;
            direction.y = 0;
            // Only yaw changes, because direction has its y zeroed.
            characterSystem.targetRotation = Quaternion.LookRotation(direction);
        }

        if (timer < firePrepareTime)
        {
            return;
        }
        // The first call past the wait launches and clears the flag; every later call in the cycle
        // returns.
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
        // Rotation comes from the flattened vector toward hitPoint, so the spawn only turns about
        // the vertical axis.
        Bullet bullet = BulletSystem.CreateBullet(playerUnit, BulletType.BulletReisenBomb, playerUnit.attachPoints.leftWeapon.position, Quaternion.LookRotation(shootForward), true, false);
        bullet.SetBulletDamage(damageValue, damageType, damageForce);
        //设置投射速度
        float sxLength = Vector3.Distance(new Vector3(playerUnit.attachPoints.leftWeapon.position.x, 0.5f, playerUnit.attachPoints.leftWeapon.position.z), new Vector3(hitPoint.x, 0.5f, hitPoint.z));
        if (sxLength > maxBombDistance)
        {
            sxLength = maxBombDistance;
        }
        // Drop from leftWeapon to the target; it is negative when the target is higher, down to
        // -yLength.
        float syLength = playerUnit.attachPoints.leftWeapon.position.y - hitPoint.y;
        UtilityFunctions.SetVelocity(minL, yv, upAngel, syLength, sxLength, bullet);
        // One bomb is spent per launch; the count is not checked here.
        playerSystem.currentBomb--;
        if (bombCrosshair)
        {
            GameObject crosshair = Instantiate(bombCrosshair, hitPoint, Quaternion.LookRotation(Vector3.down)) as GameObject;
            // Projector size follows the bullet's damage radius; the bullet must have
            // BulletBombCrosshair to take the marker.
            crosshair.GetComponent<Projector>().orthographicSize = bullet.damageRadius;
            bullet.GetComponent<BulletBombCrosshair>().bombCrosshair = crosshair;
        }
        // The fire effect appears at leftWeapon with no rotation.
        EffectSystem.CreateEffect(EffectType.ReisenBombFire, playerUnit.attachPoints.leftWeapon.position, Quaternion.identity);
        if (shootSound)
        {
            // Sound plays on the shootPoint object, while the bullet and effect use leftWeapon.
            AudioManager.instance.AudioPlay(playerUnit.attachPoints.shootPoint.gameObject, shootSound);
        }
    }

    public void Cease()
    {
        OnBomb = false;
    }
}
