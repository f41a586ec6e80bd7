/*
 * Destroys the assigned object whenever this component is enabled, if one is set.
 */
using UnityEngine;
 
public class DestroyWhenEnabled : MonoBehaviour
{
	public GameObject objectToDestroy;

	void OnEnable()
	{
		if (objectToDestroy)
			Destroy(objectToDestroy);
	}
}
