using UnityEngine;

/// <summary>
/// Store helper component with empty Start and Update hooks.
/// </summary>
public class UI_StoreHelper : MonoBehaviour {
  // Use this for initialization
  void Start() {

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
