using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools the effect objects. Each pool in effectPoolList holds copies of one effect prefab, whose
/// Effect component names its EffectType; CreateEffect pops from the pool of that type and
/// Effect.OnDisable hands the object back.
/// </summary>
public class EffectSystem : MonoBehaviour
{
    private static EffectSystem _instance;
    public static EffectSystem instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<EffectSystem>();
            }
            return _instance;
        }
    }

    public List<ObjectPool> effectPoolList;

    /// <summary>
    /// Places a pooled effect and activates it last, so its OnEnable sees the final pose. An unset
    /// type (NULL) holds no effect and gives null.
    /// </summary>
    public static GameObject CreateEffect(EffectType type, Vector3 inPos, Quaternion inRot)
    {
        if (type == EffectType.NULL)
        {
            return null;
        }

        GameObject effect = GetPool(type).Pop(type);
        effect.transform.position = inPos;
        effect.transform.rotation = inRot;
        effect.SetActive(true);

        return effect;
    }

    public static void RecycleEffect(GameObject effect)
    {
        // Only copies made by a pool (kept under it) go back; an Effect placed on any other object
        // is left alone.
        ObjectPool pool = GetPool(effect.GetComponent<Effect>().effectType);
        if (pool != null && effect.transform.parent == pool.transform)
        {
            pool.Recycle(effect);
        }
    }

    private static ObjectPool GetPool(EffectType type)
    {
        if (instance == null || instance.effectPoolList == null)
        {
            return null;
        }

        for (int i = 0; i < instance.effectPoolList.Count; i++)
        {
            ObjectPool pool = instance.effectPoolList[i];
            if (pool != null && pool.protoObj != null && pool.protoObj.GetComponent<Effect>().effectType == type)
            {
                return pool;
            }
        }
        return null;
    }
}
