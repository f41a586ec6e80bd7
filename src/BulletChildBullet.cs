/*
 * On enable, spawns bulletCount child bullets owned by the same unit as this Bullet, spread around
 * the vertical axis.
 */
using UnityEngine;

public class BulletChildBullet : MonoBehaviour
{
    public BulletType bulletType = BulletType.BulletUtsuhoChild;
    public int bulletCount = 3;
    public float eulerAngleXRandomMin = -90f;
    public float eulerAngleXRandomMax = -30f;

    void OnEnable()
    {
        for (int i = 0; i < bulletCount; i++)
        {
            Bullet baseBullet = GetComponent<Bullet>();
            // Each child gets its own yaw slice: with 3 bullets, i=1 picks a yaw between 120 and
            // 240 degrees; pitch is random in the X range, where negative values tilt upward.
            BulletSystem.CreateBullet(baseBullet.ownerUnit, bulletType, transform.position, Quaternion.Euler(
                Random.Range(eulerAngleXRandomMin, eulerAngleXRandomMax), Random.Range(i*360f/bulletCount, (i+1f)*360f/bulletCount),0),
                 true);
        }
    }
}
