using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared record of one shotgun shot: its pellets, the units they hit and how often each was hit.
/// BulletSystem.CreateBullet joins every BulletShotGun pellet that one owner fires in one frame to
/// the same list; the last pellet to go away destroys it.
/// </summary>
public class ShootGunList : MonoBehaviour
{
    public List<BulletShotGun> bulletList = new List<BulletShotGun>();
    public List<Unit> unitList = new List<Unit>();
    public List<int> unitDamageCountList = new List<int>();

    private static ShootGunList current;
    private Unit owner;
    private int frame;

    public static void Join(BulletShotGun pellet, Unit owner)
    {
        if (pellet == null)
        {
            return;
        }

        if (!current || current.owner != owner || current.frame != Time.frameCount)
        {
            current = new GameObject("ShootGunList").AddComponent<ShootGunList>();
            current.owner = owner;
            current.frame = Time.frameCount;
        }

        current.bulletList.Add(pellet);
        pellet.shootGunList = current;
    }
}
