/*
 * Turns an NPC toward the player on the horizontal plane and switches itself off once it faces the
 * player. It starts disabled, so another component must enable it before it turns.
 */
using UnityEngine;

public class NPCFacingPlayer : MonoBehaviour
{
	public float angularSpeed = 1000f;
	// Use this for initialization
	void Awake ()
	{
		enabled = false;
	}

	void Update ()
	{
		RotateToTarget(PlayerSystem.instance.transform.position);
	}

	public void RotateToTarget(Vector3 targetPos)  
	{  
		// Zeroing both heights limits the rotation to the vertical axis.
		targetPos.y = 0;  
		Vector3 pos = transform.position;  
		pos.y = 0;  
		targetPos -= pos;  
		
		Quaternion predQua = Quaternion.LookRotation(targetPos);  
		// angularSpeed is in degrees per second.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, predQua, Time.deltaTime * angularSpeed);  
		
		if (transform.rotation == predQua)  
		{  
			enabled = false;  
		}  
	} 
}
