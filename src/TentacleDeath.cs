/*
 * Each frame lowers the object by dropSpeed units per second and shrinks every scale axis by
 * shrinkSpeed per second, with no stop. Example: a scale of 1 reaches zero after 5 s at 0.2.
 */
using UnityEngine;

public class TentacleDeath : MonoBehaviour
{
    /// <summary>
    /// 下沉相关
    /// </summary>
    public float dropSpeed = 5.0f;
    public float shrinkSpeed = 0.2f;

    void Update()
    {
        transform.position = transform.position - new Vector3(0, dropSpeed * Time.deltaTime, 0);
        transform.localScale -= new Vector3(shrinkSpeed * Time.deltaTime, shrinkSpeed * Time.deltaTime, shrinkSpeed * Time.deltaTime);
    }
}
