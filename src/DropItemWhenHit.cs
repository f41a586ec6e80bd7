/*
 * Reacts to reported damage amounts: when enabled and the hit is at least minDamage, it drops the
 * item prefab with the given probability.
 */
using UnityEngine;

public class DropItemWhenHit : OnUnitDamaged
{
    //掉东西功能开启
    public bool functionEnabled = false;
    //掉落的物品prefab
    public GameObject itemObj;
    //受到伤害多少才判定掉落，默认10伤害
    public float minDamage = 10f;
    //受伤后掉落概率
    public float probability = 0.3f;

    public override void UnitDamaged(float amount)
    {
        // With the defaults, a 12-point hit drops an item about 30% of the time and a 9-point hit
        // never does.
        if (functionEnabled && (amount >= minDamage))
        {
            if ((Random.Range(0.0f, 1.0f) < probability))
            {
                Instantiate(itemObj, transform.position, transform.rotation);
            }
        }
    }
}
