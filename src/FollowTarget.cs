/*
 * Eases this object each frame toward a point offset from the target in the target's local frame.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {

	public Transform targetTransform;
	public Vector3 offset = Vector3.zero;
	public float smoothTime = 0.3F;
	
	/// <summary>
	/// SmoothDamp carries this velocity between frames.
	/// </summary>
	private Vector3 velocity = Vector3.zero;
 
	void Update ()
	{
		if(targetTransform)
		{
			// The offset converts to a Vector4 with w 0, so the matrix applies rotation and scale
			// but no translation; the target position is added separately.
			Vector3 targetPos =  targetTransform.position + (Vector3)(targetTransform.localToWorldMatrix * offset);
			transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, smoothTime);
		}
	}
}
