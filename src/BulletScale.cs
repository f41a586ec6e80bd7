/*
 * Restores the starting scale on each enable, then grows it uniformly by scaleSpeed per second;
 * for example, 2 adds 2 to each axis every second.
 */
using UnityEngine;

public class BulletScale : MonoBehaviour
{
    public float scaleSpeed = 2f;
    Vector3 defaultScale;

    void Awake()
    {
        defaultScale = transform.localScale;
    }

    void OnEnable()
    {
        transform.localScale = defaultScale;
    }

    void Update()
    {
        transform.localScale += new Vector3(scaleSpeed, scaleSpeed, scaleSpeed) * Time.deltaTime;
    }
}
