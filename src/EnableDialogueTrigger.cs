/*
 * Hides every listed trigger object on load and disables itself; enabling the component later
 * turns them all on.
 */
using UnityEngine;

public class EnableDialogueTrigger : MonoBehaviour 
{
	public GameObject[] Triggers;

	private void Awake() 
	{
		enabled = false;
		for (int i = 0; i < Triggers.Length; ++i)
		{
			Triggers[i].SetActive(false);
		}
	}

	private void OnEnable() 
	{
		for (int i = 0; i < Triggers.Length; ++i)
		{
			Triggers[i].SetActive(true);
		}
	}


}
