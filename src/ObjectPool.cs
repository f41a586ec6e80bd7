using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps a pool of inactive copies of protoObj for bullets or effects. Awake preloads preLoadNumber
/// copies under this transform. Pop hands out the first entry of poolList and removes it, creating
/// a batch of copies when the list is empty, and Recycle puts an object back.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public GameObject protoObj;
    public int preLoadNumber;    // 预加载个数
    public int extendNumber;    // 扩展个数
    public List<GameObject> poolList;

    void Awake()
    {
        if (protoObj != null)
        {
            for (int i = 0; i < preLoadNumber; i++)
            {
                GameObject go = GameObject.Instantiate(protoObj);
                // Instances are not added to poolList here: deactivating one runs its OnDisable,
                // which hands it to Recycle.
                go.transform.parent = transform;    // 空间坐标，保持原始系统中的坐标不变
                go.SetActive(false);
            }
        }
    }

    public void Recycle(GameObject obj)
    {
        poolList.Add(obj);
    }

    public GameObject Pop(BulletType type)
    {
        if (poolList.Count <= 0)
        {
            // Creates extendNumber + 1 copies, so an extendNumber of 0 still yields one; an
            // extendNumber of 4 creates 5.
            for (int i = 0; i < extendNumber + 1; i++)
            {
                GameObject go = GameObject.Instantiate(protoObj);
                go.transform.parent = transform;
                // The type is assigned before SetActive(false), so the copy already has its type
                // when it reaches the pool.
                go.GetComponent<Bullet>().bulletType = type;
                go.SetActive(false);
            }
        }
        // The new copies reached poolList through OnDisable and Recycle when deactivated.
        GameObject result = poolList[0];    // 弹出对象
        poolList.Remove(poolList[0]);
        // The returned object is still inactive, and the pool no longer lists it until it is
        // recycled.
        return result;
    }

    public GameObject Pop(EffectType type) {
        if (poolList.Count <= 0)
        {
            for (int i = 0; i < extendNumber + 1; i++)
            {
                GameObject go = GameObject.Instantiate(protoObj);
                go.transform.parent = transform;
                go.GetComponent<Effect>().effectType = type;
                go.SetActive(false);
            }
        }
        GameObject result = poolList[0];    // 弹出对象
        poolList.Remove(poolList[0]);
        return result;
    }
}
