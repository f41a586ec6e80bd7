/*
 * Each time this component is enabled on a unit, it plays the MiyakoYosikaExp effect at the unit's
 * chest and fires three BulletMiyakoYosika bullets from that same point.
 */
using UnityEngine;

public class MiyakoYosikaPoisonSpit : MonoBehaviour 
{
    private Unit thisUnit;
    private void Awake()
    {
        thisUnit = GetComponent<Unit>();
    }

    private void OnEnable()
    {
        EffectSystem.CreateEffect(EffectType.MiyakoYosikaExp, thisUnit.attachPoints.chest.position, Quaternion.identity);

        // Each bullet gets its own random rotation: a pitch of -90 to -30 degrees aims it between
        // straight up and 30 degrees above level, and a yaw of 0 to 360 spreads the bullets around
        // the unit.
        BulletSystem.CreateBullet(thisUnit, BulletType.BulletMiyakoYosika, 
            thisUnit.attachPoints.chest.position, Quaternion.Euler(Random.Range(-90f, -30f), Random.Range(0f, 360f), 0), true);
        BulletSystem.CreateBullet(thisUnit, BulletType.BulletMiyakoYosika, 
            thisUnit.attachPoints.chest.position, Quaternion.Euler(Random.Range(-90f, -30f), Random.Range(0f, 360f), 0), true);
        BulletSystem.CreateBullet(thisUnit, BulletType.BulletMiyakoYosika,
            thisUnit.attachPoints.chest.position, Quaternion.Euler(Random.Range(-90f, -30f), Random.Range(0f, 360f), 0), true);
    }
}
