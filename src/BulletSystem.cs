/*
 * Hands out pooled bullets by type and takes them back. CreateBullet pops an object, sets its
 * pose, owner, type, shotgun group and collision layer, then activates it. RecycleBullet returns a
 * bullet to the pool named by the bulletType stored at creation. Both methods index
 * bulletSystemList with the BulletType value, so entries must sit in enum order.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BulletSystemObject
{
    public BulletType bulletType;
    public ObjectPool objectPool;
    public GameObject objectProto;

    [HideInInspector]
    public string bulletTypeName;

    public BulletSystemObject(BulletType type, ObjectPool pool, GameObject proto)
    {
        bulletType = type;
        bulletTypeName = type.ToString();
        objectPool = pool;
        objectProto = proto;
    }
}

public class BulletSystem : MonoBehaviour
{
    private static BulletSystem _instance;
    /// <summary>
    /// Found in the scene on first use and cached.
    /// </summary>
    public static BulletSystem instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BulletSystem>();
            }
            return _instance;
        }
    }

    public List<BulletSystemObject> bulletSystemList;

    public static Bullet CreateBullet(Unit owner, BulletType type, Vector3 inPos, Quaternion inRot, bool isMine = true, bool hasEffect = false)
    {
        // The bomb scripts pass these two by the names isMine and hasEffect.
        bool damageEnemyOnly = isMine, hitOnlyObjects = hasEffect;
        GameObject bullet = instance.bulletSystemList[(int)type].objectPool.Pop(type);
        bullet.transform.position = inPos;
        bullet.transform.rotation = inRot;
        Bullet thisBullet = bullet.GetComponent<Bullet>();
        thisBullet.ownerUnit = owner;
        thisBullet.bulletType = type;
        thisBullet.damageEnemyOnly = damageEnemyOnly;
        ShootGunList.Join(thisBullet.GetComponent<BulletShotGun>(), owner);

        // Bullets that hit only objects take their own layer and keep colliding with their owner.
        // All others get a layer from the owner's force, or BulletCrazy when they may hit any
        // unit, and ignore the owner's collider.
        if (hitOnlyObjects)
        {
            bullet.layer = Bullet.BulletHitOnlyObjectsLayer;
        }
        else
        {
            if (damageEnemyOnly)
            {
                switch (owner.unitForce)
                {
                    case UnitForce.CREEP:
                        bullet.layer = Bullet.BulletCreepLayer;
                        break;
                    case UnitForce.PLAYER:
                        bullet.layer = Bullet.BulletPlayerLayer;
                        break;
                    case UnitForce.NEUTRAL:
                        bullet.layer = Bullet.BulletNeutralLayer;
                        break;
                    default:
                        Debug.Log("CreateBullet: owner.unitForce error");
                        break;
                }
            }
            else
            {
                bullet.layer = Bullet.BulletCrazy;
            }

            Physics.IgnoreCollision(thisBullet.thisCollider, owner.thisCollider, true);
        }


        // Activated last so OnEnable handlers, such as one that launches along transform.forward,
        // see the position and rotation set above.
        bullet.SetActive(true);

        return thisBullet;
    }

    public static void RecycleBullet(GameObject bullet)
    {
        // Relies on the bulletType written by CreateBullet to find the matching pool.
        BulletType type = bullet.GetComponent<Bullet>().bulletType;
        instance.bulletSystemList[(int)type].objectPool.Recycle(bullet);
    }
}
