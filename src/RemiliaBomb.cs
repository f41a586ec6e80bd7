/*
 * Throws one spinning bomb bullet from shootPoint per bomb cycle. Repeated Fire calls share state.
 * The first call of a cycle stores hitPoint from mouse or stick aim, limited to maxBombDistance
 * and a height cap, and turns the character. Once FixedUpdate has advanced timer past
 * firePrepareTime, the next call launches, sets a random spin, spends a bomb, and adds the
 * crosshair, fire effect and sound. Cease must be called before another cycle can start.
 */
using UnityEngine;

/// <summary>
/// Fire sets targetRotation on this required CharacterSystem.
/// </summary>
[RequireComponent(typeof(CharacterSystem))]
public class RemiliaBomb : MonoBehaviour, IBombBase
{
    private Unit playerUnit;
    private PlayerSystem playerSystem;
    private CharacterSystem characterSystem;
    private bool OnBomb;

    private Vector3 hitPoint;
    private float xLength;

    [Header("===其他属性===")]
    public Object bombCrosshair;

    [Header("===声音设置===")]
    public AudioSource shootSound;
    /// <summary>
    /// True from cycle start until the launching call, which stops a second bullet from being
    /// fired.
    /// </summary>
    private bool isInstant = true;

    [Header("===BOMB属性===")]
    public float firePrepareTime = 0.2f;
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
        // Unit supplies the attach points and PlayerSystem the bomb count; either may sit on a
        // parent.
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
                    // Without stick input, the aim is 0.6 × 8 = 4.8 units straight ahead, cast
                    // down from 100 above.
                    ray = new Ray(transform.position + maxBombDistance * 0.6f * transform.forward + new Vector3(0, 100, 0), Vector3.down);
                }
                else
                {
                    float turnAngel = playerInputs.Aim.Angle + Camera.main.transform.rotation.eulerAngles.y;
                    Vector3 rayDirection = new Vector3(0, 100, 1);
                    rayDirection = Quaternion.Euler(0, turnAngel, 0) * rayDirection;
                    // After rotation, rayDirection still has y = 100, so the origin is 480 up and
                    // 4.8 out with the default 8.
                    ray = new Ray(transform.position + maxBombDistance * 0.6f * rayDirection, Vector3.down);
                }
            }
            //射向地面
            RaycastHit rayCastHitInfo;
            if (Physics.Raycast(ray, out rayCastHitInfo, float.MaxValue, 1 << 28))
            {
                hitPoint = ray.GetPoint(rayCastHitInfo.distance);
            }
            else
            {
                // Plane(up, -y) is the level plane at the character's height, used when layer 28
                // yields nothing.
                Plane groundPlane = new Plane(Vector3.up, -transform.position.y);
                float distanceToGround = 0;
                groundPlane.Raycast(ray, out distanceToGround);
                hitPoint = ray.GetPoint(distanceToGround);
            }

            Vector3 shootOriginPosition = new Vector3(playerUnit.attachPoints.shootPoint.position.x, 0, playerUnit.attachPoints.shootPoint.position.z);
            Vector3 hitPointInXZ = new Vector3(hitPoint.x, 0, hitPoint.z);
            // Horizontal distance only, as both y values are 0.
            xLength = Vector3.Distance(shootOriginPosition, hitPointInXZ);
            if (xLength > maxBombDistance)
            {
                // maxBombDistance / xLength places the point exactly maxBombDistance out: 12 with
                // max 8 gives t ≈ 0.67.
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
            // Time to the top of the arc. Default gravity and yv 5 give yLength ≈ 1.27.
            float time = yv / (-Physics.gravity.y);
            // yv · time / 2 equals yv² / (2g).
            float yLength = yv * 0.5f * time;
            // The target's y is held to no higher than 1.27 above shootPoint.
            if (hitPoint.y - playerUnit.attachPoints.shootPoint.position.y > yLength)
            {
                hitPoint.y = playerUnit.attachPoints.shootPoint.position.y + yLength;
            }
            Vector3 direction = hitPointInXZ - characterSystem.transform.position;
            direction.y = 0;
            characterSystem.targetRotation = Quaternion.LookRotation(direction);
        }

        if (timer < firePrepareTime)
        {
            return;
        }
        // Only the first call after the wait gets past this check in a cycle.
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
        Bullet bullet = BulletSystem.CreateBullet(playerUnit, BulletType.BulletRemliaBomb, playerUnit.attachPoints.shootPoint.position, Quaternion.LookRotation(shootForward), true, false);
        bullet.SetBulletDamage(damageValue, damageType, damageForce);
        //设置投射速度
        float sxLength = Vector3.Distance(new Vector3(playerUnit.attachPoints.shootPoint.position.x, 0.5f, playerUnit.attachPoints.shootPoint.position.z), new Vector3(hitPoint.x, 0.5f, hitPoint.z));
        if (sxLength > maxBombDistance)
        {
            sxLength = maxBombDistance;
        }
        float syLength = playerUnit.attachPoints.shootPoint.position.y - hitPoint.y;
        UtilityFunctions.SetVelocity(minL, yv, upAngel, syLength, sxLength, bullet);
        // One bomb is spent per launch; no count check happens here.
        playerSystem.currentBomb--;
        Rigidbody rigid = bullet.GetComponent<Rigidbody>();
        // The integer overload of Random.Range is used, so each axis gets a whole number from -10
        // to 9 radians per second.
        rigid.angularVelocity = new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), Random.Range(-10, 10));
        if (bombCrosshair)
        {
            GameObject crosshair = Instantiate(bombCrosshair, hitPoint, Quaternion.LookRotation(Vector3.down)) as GameObject;
            // The projector is sized from the bullet's damage radius; the bullet must have
            // BulletBombCrosshair to take the marker.
            crosshair.GetComponent<Projector>().orthographicSize = bullet.damageRadius;
            bullet.GetComponent<BulletBombCrosshair>().bombCrosshair = crosshair;
        }
        // The fire effect spawns at shootPoint with no rotation.
        EffectSystem.CreateEffect(EffectType.RemiliaBombFire, playerUnit.attachPoints.shootPoint.position, Quaternion.identity);
        if (shootSound)
        {
            AudioManager.instance.AudioPlay(playerUnit.attachPoints.shootPoint.gameObject, shootSound);
        }
    }

    public void Cease()
    {
        // Clearing this lets the next Fire choose a fresh target.
        OnBomb = false;
    }
}
