/*
 * Plays a switch animation when enabled. After 0.25 s it spawns an effect, and at 0.35 s it
 * replaces this object with the PowerUp object at the same position. The component starts
 * disabled, and PowerUp stays hidden until then.
 */
using UnityEngine;
using System.Collections;

public class NPCSwitch : MonoBehaviour
{
	public Animator MystiaAnim;
	public GameObject PowerUp;
	void Awake ()
	{
		enabled = false;
		PowerUp.SetActive(false);
	}

    void OnEnable()
    {
		MystiaAnim.CrossFade("Switch", 0.1f);
		StartCoroutine(MystiaNPC());
    }

    IEnumerator MystiaNPC()
    {
		yield return new WaitForSeconds(0.25f);
		EffectSystem.CreateEffect(EffectType.SwitchFX, transform.position, Quaternion.LookRotation(Vector3.up));
		yield return new WaitForSeconds(0.1f);
		gameObject.SetActive(false);
		PowerUp.transform.position = transform.position;
		PowerUp.SetActive(true);
    }
}
