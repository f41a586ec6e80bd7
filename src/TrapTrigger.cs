/*
 * Hides triggerObject's renderer at start and listens for its trigger. The first collider on layer
 * 8 activates or deactivates magicWall, depending on magicWallFlag, and then triggerObject is
 * deactivated so it fires once.
 */
using UnityEngine;

public class TrapTrigger : MonoBehaviour
{
    [Header("======触发物体======")]
    public GameObject triggerObject;

    public MagicWall magicWall;

    public bool magicWallFlag;

	// Use this for initialization
	void Start ()
    {
        // Assigning with = replaces any handler the listener already had.
        ColliderListener.Get(triggerObject).onTriggerEnter = OnTriggerObjectTriggerEnter;
        triggerObject.GetComponent<Renderer>().enabled = false;
	}

    private void OnTriggerObjectTriggerEnter(Collider other)
    {
        if(other.gameObject.layer==8)
        {
            if(magicWallFlag)
            {
                magicWall.Activate();
            }
            else
            {
                magicWall.Deactivate();
            }

            triggerObject.SetActive(false);
        }
    }
}
