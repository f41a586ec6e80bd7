/*
 * Each frame, copies the target's position onto this object axis by axis. It then either holds the
 * rotation this object had at Start or copies the target's rotation.
 */
using UnityEngine;

public class AttachToTarget : MonoBehaviour
{
	public Transform target;
	public bool enablePositionX = true;
	public bool enablePositionY = true;
	public bool enablePositionZ = true;
	public bool freezeRotation = true;

	Quaternion startRot;

	void Start()
	{
		startRot = transform.rotation;
	}

	// Update is called once per frame
	void Update()
	{
		// The current position is the starting point, so an axis whose flag is off stays where it
		// already is.
		Vector3 finalPos = transform.position;

		if (enablePositionX){
			finalPos.x = target.transform.position.x;
		}
		if (enablePositionY){
			finalPos.y = target.transform.position.y;
		}
		if (enablePositionZ){
			finalPos.z = target.transform.position.z;
		}

		transform.position = finalPos;

		//Attach rotation
		if (freezeRotation){
			// The rotation was captured once in Start, so turning freezeRotation on later restores
			// the start rotation rather than the last copied one.
			transform.rotation = startRot;
		}else {
			transform.rotation = target.transform.rotation;
		}

	}
}
