/*
 * On each enable, spawns one copy of spawenUnitObj at this position, unless UnitManger reports
 * MaxUnit or more units.
 */
using UnityEngine;
using DG.Tweening;

public class BossSuikaBulletSpawn : MonoBehaviour
{
    public Object spawenUnitObj;
    public int MaxUnit=22;
    private void OnEnable()
    {
        if (UnitManger.instance.CheckUnitNumber() < MaxUnit)
        {
            Instantiate(spawenUnitObj, transform.position, Quaternion.identity);
        }
    }
}
