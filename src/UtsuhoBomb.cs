/*
 * Fires a bomb at an aimed ground point over repeated Fire calls. The first call while unlatched
 * aims: it casts a ray from the mouse or joystick, clamps the target to maxBombDistance, turns the
 * character toward it and zeroes the timer that FixedUpdate advances. A later call, once
 * firePrepareTime has passed, spawns one decelerating bullet whose start speed makes it stop at
 * the target, spends a bomb and places a crosshair. Cease clears the latch, so the next Fire aims
 * again.
 */
using System;

using UnityEngine;

[RequireComponent(typeof(CharacterSystem))]
public class UtsuhoBomb : MonoBehaviour, IBombBase
{
    private Unit playerUnit;
    private PlayerSystem playerSystem;
    private CharacterSystem characterSystem;

    /// <summary>
    /// OnBomb latches the aim until Cease; isInstant lets only one bullet leave per latch.
    /// </summary>
    private bool isInstant = true;
    private bool OnBomb = false;

    [Header("===其他属性===")]
    public UnityEngine.Object bombCrosshair;

    private Vector3 hitPoint;
    private float xLength;

    [Header("===声音设置===")]
    public AudioSource shootSound;

    [Header("===BOMB属性===")]
    public float firePrepareTime = 0.2f;
    private float timer = float.MaxValue;
    public float maxBombDistance = 8.0f;

    [Header("===BOMB伤害属性===")]
    public float damageValue = 80;
    public DamageType damageType = DamageType.Explosive;
    public float damageForce = 800;

    private void Awake()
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
        if (OnBomb == false)
        {
            OnBomb = true;
            isInstant = true;
            timer = 0f;

            Ray ray;
            if (PlayerInputsManager.instance.isUsingJoystick == false)
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            }
            else
            {
                PlayerInputs inputs = PlayerInputsManager.instance.playerInputs;
                // With no stick input, the ray starts 100 units above a point maxBombDistance *
                // 0.6 ahead (4.8 units with the default 8) and points down.
                if (inputs.Aim.X == 0 && inputs.Aim.Y == 0)
                {
                    Vector3 dir = transform.forward;
                    dir *= maxBombDistance * 0.6f;
                    dir += new Vector3(0, 100, 0);
                    ray = new Ray(transform.position + dir, Vector3.down);
                }
                else
                {
                    float angle = inputs.Aim.Angle;
                    angle += Camera.main.transform.rotation.eulerAngles.y;
                    // The 100 is scaled along with the forward 1, so this ray starts 480 units up
                    // and 4.8 units out along the stick direction, turned by the camera's yaw.
                    Vector3 dir = new Vector3(0, 100, 1);
                    dir = Quaternion.Euler(0, angle, 0) * dir;
                    dir *= maxBombDistance * 0.6f;
                    ray = new Ray(transform.position + dir, Vector3.down);
                }
            }
            // Only layer 28 is hit, and the ray length has no limit.
            if (Physics.Raycast(ray, out RaycastHit hit, float.MaxValue, 1 << 28))
            {
                hitPoint = ray.GetPoint(hit.distance);
            }
            else
            {
                // With no ground hit, the landing point falls back to a horizontal plane.
                // Plane(normal, d) places this plane at y = -d, so d is the negated player height.
                Plane plane = new Plane(Vector3.up, -transform.position.y);//新建平面
                plane.Raycast(ray, out float dis);//射线发射
                hitPoint = ray.GetPoint(dis);
            }
            // Clamped on the ground plane from the shoot point. At 12 units with the default 8,
            // Lerp at 0.667 lands 8 units out, and a new ray from height 100 finds the ground
            // there.
            Vector3 xStart = playerUnit.attachPoints.shootPoint.position;
            xStart.y = 0;
            Vector3 xEnd = hitPoint;
            xEnd.y = 0;
            xLength = Vector3.Distance(xStart, xEnd);
            if (xLength > maxBombDistance)
            {
                hitPoint = Vector3.Lerp(xStart, xEnd, maxBombDistance / xLength);
                hitPoint.y = 100;
                ray = new Ray(hitPoint, Vector3.down);
                if (Physics.Raycast(ray, out hit, float.MaxValue, 1 << 28))
                {
                    hitPoint = ray.GetPoint(hit.distance);
                }
                else
                {
                    Plane plane = new Plane(Vector3.up, -transform.position.y);//新建平面
                    plane.Raycast(ray, out float dis);//射线发射
                    hitPoint = ray.GetPoint(dis);
                }
                xLength = maxBombDistance;
            }
            // Turning uses xEnd, the flattened aim point from before clamping.
            Vector3 dir2 = xEnd - characterSystem.transform.position;
            dir2.y = 0;
            characterSystem.targetRotation = Quaternion.LookRotation(dir2);
        }
        // Returns until firePrepareTime of fixed-step time has passed, so the caller must keep
        // calling Fire for the bullet to leave.
        if (timer < firePrepareTime) return;
        if (isInstant)
        {
            isInstant = false;

            Vector3 direction = hitPoint - transform.position;
            direction.y = 0;
            Bullet bullet = BulletSystem.CreateBullet(playerUnit, BulletType.BulletUtsuhoBomb, playerUnit.attachPoints.shootPoint.position, Quaternion.LookRotation(direction, Vector3.up), false, true);
            bullet.SetBulletDamage(damageValue, damageType, damageForce);
            BulletAccelerate accelerate = bullet.GetComponent<BulletAccelerate>();
            float dis = Vector3.Distance(
                new Vector3(playerUnit.attachPoints.shootPoint.position.x, 0.5f, playerUnit.attachPoints.shootPoint.position.z),
                new Vector3(hitPoint.x, 0.5f, hitPoint.z)
                );
            if (dis > maxBombDistance)
            {
                dis = maxBombDistance;
            }
            // Solves v² = 2|a|d so the bullet stops after d, and gives a real speed only when
            // accelerate is negative. For d 8 and accelerate -4: sqrt(16/4) * 4 = 8.
            accelerate.speed = Mathf.Sqrt(dis * 2 / -accelerate.accelerate) * -accelerate.accelerate;
            accelerate.SetStartSpeed();

            playerSystem.currentBomb -= 1;
            EffectSystem.CreateEffect(EffectType.UtsuhoBulletFire, playerUnit.attachPoints.shootPoint.position, playerUnit.attachPoints.shootPoint.rotation);
            if (shootSound)
            {
                AudioManager.instance.AudioPlay(playerUnit.attachPoints.shootPoint.gameObject, shootSound);
            }
            if (bombCrosshair)
            {
                GameObject bombCrosshairGameObject = Instantiate(bombCrosshair, hitPoint, Quaternion.LookRotation(Vector3.down)) as GameObject;
                // The projected crosshair matches the bullet's damage radius and is handed to the
                // bullet's BulletBombCrosshair component.
                bombCrosshairGameObject.GetComponent<Projector>().orthographicSize = bullet.damageRadius;
                bullet.GetComponent<BulletBombCrosshair>().bombCrosshair = bombCrosshairGameObject;
            }
        }
    }

    public void Cease()
    {
        // Clearing the latch lets the next Fire aim again and reset isInstant.
        OnBomb = false;
    }
}
