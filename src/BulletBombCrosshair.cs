/*
 * Once the bullet has hit something, keeps a separately assigned crosshair object pinned to the
 * bullet, and destroys that crosshair when the bullet is disabled.
 */
using UnityEngine;

public class BulletBombCrosshair : MonoBehaviour
{
    [HideInInspector]
    public GameObject bombCrosshair;
    [HideInInspector]
    public bool enableFollowBomb;

    void OnEnable()
    {
        // Cleared on every enable, so the crosshair only follows after a new collision.
        enableFollowBomb = false;
    }

    void OnDisable()
    {
        Destroy(bombCrosshair);
        bombCrosshair = null;
    }

    private void OnCollisionEnter(Collision collision)
    {
        enableFollowBomb = true;
    }

    private void Update()
    {
        if (enableFollowBomb && bombCrosshair)
        {
            bombCrosshair.transform.position = transform.position;
        }
    }
}
