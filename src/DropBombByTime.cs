/*
 * Spawns itemObj at this object's position and rotation each time more than dropInterval seconds
 * of enabled time pass. Each drop makes one copy, plus a second with chance probability. Time only
 * accrues while functionEnabled is true.
 */
using UnityEngine;

public class DropBombByTime : MonoBehaviour
{
    public bool functionEnabled;
    public float probability;
    public float dropInterval = 30.0f;
    public GameObject itemObj;

    private float timer = 0.0f;

    void Start()
    {
        timer = 0.0f;
    }

    void Update()
    {
        if (functionEnabled)
        {
            timer += Time.deltaTime;

            if (timer > dropInterval)
            {
                timer = 0.0f;
                // 掉落道具
                DropItem();
            }
        }
    }

    void DropItem()
    {
        Instantiate(itemObj, transform.position, transform.rotation);
        // probability chance
        if (Random.Range(0.0f, 1.0f) < probability)
        {
            Instantiate(itemObj, transform.position, transform.rotation);
        }
    }
}
