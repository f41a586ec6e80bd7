/*
 * After a start delay, finds the enemies of the bullet's owner within pullingRadius each frame and
 * gives each one a PulledIn status toward this position, with optional stun.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletPullUnit : MonoBehaviour
{
    public float startDelayTime = 0.2f;
    float timer;
    public float pullingTime = 0.2f;
    public float pullingStrength = 1.5f;
    public float pullingRadius = 1.5f;
    List<Unit> unitList;
    public Bullet thisBullet;
    public bool enableStun = false;
    void OnEnable()
    {
        timer = 0;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if(timer > startDelayTime)
        {
            // The list is fetched again every frame, so units that enter the sphere later are
            // pulled too, and a unit that stays inside gets a new status on each frame.
            unitList = DamageSystem.GetEnemyUnitsInSphere(thisBullet.ownerUnit, transform.position, pullingRadius);
            for (int i = 0; i < unitList.Count; i++)
            {
                // When pullingTime is zero or less, no status is created and the query has no
                // effect.
                if (pullingTime > 0)
                {
                    UnitStatus status1 = null;
                    status1 = new PulledIn(unitList[i], pullingTime, transform.position, pullingStrength, enableStun, thisBullet.ownerUnit);
                    unitList[i].AddStatus(status1);
                }
            }
        }
    }
}
