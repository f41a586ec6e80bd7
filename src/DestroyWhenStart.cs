/*
 * Destroys its own GameObject as soon as Start runs.
 */
using UnityEngine;
 
public class DestroyWhenStart : MonoBehaviour
{
	void Start () {
		Destroy(gameObject);
	}
}
