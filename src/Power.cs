/*
 * Holds one amount per PowerUpType, set in the inspector and copied into amountList in Awake so it
 * can be indexed by the enum cast to int.
 */
using UnityEngine;

public class Power : MonoBehaviour
{
	void Awake()
	{
		// Sized by PowerUpType.count; types not assigned below stay at zero, and later changes to
		// the named fields are not copied again.
		amountList = new float[(int)PowerUpType.count];
		amountList [(int)PowerUpType.REIMU_YUKKURI] = reimuAmount;
		amountList [(int)PowerUpType.MARISA_YUKKURI] = marisaAmount;
		amountList [(int)PowerUpType.TENSHI_YUKKURI] = tenshiAmount;
		amountList [(int)PowerUpType.BYAKUREN_YUKKURI] = byakurenAmount;
		amountList [(int)PowerUpType.CIRNO_YUKKURI] = cirnoAmount;
		amountList [(int)PowerUpType.REISEN_YUKKURI] = reisenAmount;
		amountList [(int)PowerUpType.REMILIA_YUKKURI] = remiliaAmount;
		amountList [(int)PowerUpType.MYSTIA_YUKKURI] = mystiaAmount;
		amountList [(int)PowerUpType.UTSUHO_YUKKURI] = utsuhoAmount;
		amountList [(int)PowerUpType.BOMB]= bombAmount;
	}

	public float[] amountList;
	public float reimuAmount = Mathf.Infinity;
	public float marisaAmount = Mathf.Infinity;
	public float tenshiAmount = Mathf.Infinity;
	public float byakurenAmount = Mathf.Infinity;
	public float cirnoAmount = Mathf.Infinity;
	public float reisenAmount = Mathf.Infinity;
	public float remiliaAmount = Mathf.Infinity;
	public float mystiaAmount = Mathf.Infinity;
	public float utsuhoAmount = Mathf.Infinity;
	public float bombAmount = Mathf.Infinity;
}
