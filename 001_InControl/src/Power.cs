using UnityEngine;

public class Power : MonoBehaviour
{
	/// <summary>
	/// Slots 8–16 hold the companion limits and slot 0 the bomb limit; other slots stay 0.
	/// Inspector values are copied once here, so later field changes do not reach amountList.
	/// </summary>
	void Awake()
	{
		amountList = new float[17];
		amountList [8] = reimuAmount;
		amountList [9] = marisaAmount;
		amountList [10] = tenshiAmount;
		amountList [11] = byakurenAmount;
		amountList [12] = cirnoAmount;
		amountList [13] = reisenAmount;
		amountList [14] = remiliaAmount;
		amountList [15] = mystiaAmount;
		amountList [16] = utsuhoAmount;
		amountList [0]= bombAmount;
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
