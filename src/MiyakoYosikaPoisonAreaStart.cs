/*
 * When enabled, spawns the poison-area prefab at this bullet's position and gives it the bullet's
 * owner as attacker; Awake has already cached the Bullet, because Unity runs Awake before
 * OnEnable.
 */
using UnityEngine;

public class MiyakoYosikaPoisonAreaStart : MonoBehaviour
{
    public Object poisonAreaObject;
    private Bullet thisBullet;

    private void Awake()
    {
        thisBullet = GetComponent<Bullet>();
    }

    private void OnEnable()
    {
        GameObject poisonArea = 
            Object.Instantiate(poisonAreaObject, transform.position, Quaternion.identity) as GameObject;

        poisonArea.GetComponent<MiyakoYosikaPoisonArea>().attacker = thisBullet.ownerUnit;
    }
}
