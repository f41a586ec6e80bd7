/*
 * Once this component is enabled, Update adds frame time to delayTimer until it reaches
 * explodeDelay. At that point it spawns a BulletGuilityBagExp bullet at the unit's first ragdoll
 * collider, turns itself off and hides every SkinnedMeshRenderer under the object.
 */
using UnityEngine;

/// <summary>
/// 主要是喷发光弹
/// </summary>
public class BomberDeath : MonoBehaviour
{
    public float explodeDelay;
    private float delayTimer;

	// Use this for initialization
	void Start ()
    {
        delayTimer = 0.0f;
	}

    public void SetActive(bool val)
    {
        this.enabled = val;
    }
	
	// Update is called once per frame
	void Update ()
    {
        delayTimer += Time.deltaTime;

        if (delayTimer >= explodeDelay)
        {
            Unit unit = GetComponent<Unit>();

            // This needs a UnitDeath component whose ragdollColliderList has at least one entry,
            // because index 0 is read without a check.
            BulletSystem.CreateBullet(unit, BulletType.BulletGuilityBagExp, GetComponent<UnitDeath>().ragdollColliderList[0].transform.position, transform.rotation);
            // Turning the component off stops Update, so later frames create no further bullets.
            this.SetActive(false);

            //从物体身上寻找SkinnedMeshRenderer
            SkinnedMeshRenderer[] localMesh = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

            for (int i = 0; i < localMesh.Length; i++)
            {
                localMesh[i].enabled = false;
            }

        }
    }
}
