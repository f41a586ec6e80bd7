/*
 * While the function is enabled, spawns the item prefab at this object's pose every dropInterval
 * seconds, with a chance of a second copy.
 */
using UnityEngine;

public class DropItemByTime : MonoBehaviour {

    //掉东西功能开启
    public bool functionEnabled = false;
    //物品掉落间隔，注意不能小于物体DestroyWithTime的时间，最好要大于
    public float dropInterval = 20f;
    //掉落的物品prefab
    public GameObject itemObj;
    float timer = 0.0f;
    public float probability = 0.5f;

	// Use this for initialization
	void Start () {
        timer = 0f;
	}
	
	// Update is called once per frame
	void Update () {
        if (functionEnabled)
        {
            timer += Time.deltaTime;

            if (timer > dropInterval)
            {
                // Resetting to 0 rather than subtracting the interval drops the overshoot, so
                // drops drift slightly later than exact multiples.
                timer = 0;
                DropItem();
            }
        }
	}

    private void DropItem()
    {
        Instantiate(itemObj, transform.position, transform.rotation);
        // With probability 0.5, about half of the drops produce two items; 0 never adds a second
        // item and any value above 1 always does.
        if ((Random.Range(0.0f, 1.0f)) < probability)
        {
            Instantiate(itemObj, transform.position, transform.rotation);
        }
    }
}
