/*
 * Spawns loot at a given position when DropItem is called. Power, point and bomb prefabs each get
 * an independent chance roll and a random count. Then LootRound weighted picks are made from
 * itemDropList, with character-specific PowerUp types filtered through the flags in
 * ItemDropEnableList.instance. Last, each itemEnableList object is moved there and activated.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDrop : MonoBehaviour {

	public int LootRound = 1;

	public int powerMin;
	public int powerMax;
	public float powerChance;
	public Object power;
	public int pointMin;
	public int pointMax;
	public float pointChance;
	public Object point;
	public int bombMin;
	public int bombMax;
	public float bombChance;
	public Object bomb;
	public List<ItemDropSet> itemDropList;
	public List<GameObject> itemEnableList;

	float min;
	float max;
	float rand;
	int randAmount;

	[HideInInspector]
	public bool enabledDrop = true;

	public void DropItem(Vector3 position) {
		if (enabledDrop) {
			rand = Random.Range (0f, 1.0f);
			if (powerChance > rand) {
				// Integer Random.Range excludes its upper bound, so the +1 makes powerMax
				// reachable: min 1, max 3 yields 1, 2 or 3 copies.
				randAmount = Random.Range (powerMin, powerMax + 1);
				for (int i = 0; i < randAmount; i++) {
					Instantiate (power, position, transform.rotation);
				}
			}
			rand = Random.Range (0f, 1.0f);
			if (pointChance > rand) {
				randAmount = Random.Range (pointMin, pointMax + 1);
				for (int i = 0; i < randAmount; i++) {
					Instantiate (point, position, transform.rotation);
				}
			}
			rand = Random.Range (0f, 1.0f);
			if (bombChance > rand) {
				randAmount = Random.Range (bombMin, bombMax + 1);
				for (int i = 0; i < randAmount; i++) {
					Instantiate (bomb, position, transform.rotation);
				}
			}
		}

		// Entries own consecutive slices of [0,1] sized by dropChance. With chances 0.2 and 0.5
		// the slices are [0,0.2) and [0.2,0.7), so a roll of 0.8 drops nothing in that round.
		for (int j = 0; j < LootRound; j++) {
			if (enabledDrop) {
				min = 0f;
				max = 0f;
				rand = Random.Range (0f, 1.0f);
				for (int i = 0; i < itemDropList.Count; i++) {
					min = max;
					max += itemDropList [i].dropChance;
					if (rand >= min && rand < max) {
						PowerUp pu = ((GameObject)itemDropList [i].item).GetComponent<PowerUp> ();
						if (pu) {
							// Power and point pickups drop amount copies; other PowerUp types drop
							// a single copy, and only when CheckDropable allows their type.
							if (pu.type == PowerUpType.POWER_FULL || pu.type == PowerUpType.POWER_MID || pu.type == PowerUpType.POWER_SMALL || pu.type == PowerUpType.POINT) {
								for (int k = 0; k < itemDropList [i].amount; k++) {
									Instantiate (itemDropList [i].item, position, transform.rotation);
								}
							} else {
								if (CheckDropable (pu)) {
									GameObject g = Instantiate (itemDropList [i].item, position, transform.rotation) as GameObject;
									PowerUp powerup = g.GetComponent<PowerUp> ();

									// Here amount becomes the pickup's value, applied only when
									// positive so a zero keeps the prefab's own value.
									float value = itemDropList [i].amount;
									if (value > 0.0f) {
										powerup.value = value;
									}
								}
							}
						} else {
							Instantiate (itemDropList [i].item, position, transform.rotation);
						}
						break;
					}
				}
			}
		}
		// Runs even when enabledDrop is false.
		for (int i = 0; i < itemEnableList.Count; i++) {
			itemEnableList [i].transform.position = position;
			itemEnableList [i].SetActive (true);
		}
	}

	/// <summary>
	/// Returns the ItemDropEnableList flag for the nine character types it names; any other type is
	/// allowed.
	/// </summary>
	private bool CheckDropable(PowerUp pu){
		ItemDropEnableList list = ItemDropEnableList.instance;
		switch (pu.type) {
		case PowerUpType.REIMU_YUKKURI:
			return list.REIMU_YUKKURI;
		case PowerUpType.MARISA_YUKKURI:
			return list.MARISA_YUKKURI;
		case PowerUpType.TENSHI_YUKKURI:
			return list.TENSHI_YUKKURI;
		case PowerUpType.BYAKUREN_YUKKURI:
			return list.BYAKUREN_YUKKURI;
		case PowerUpType.CIRNO_YUKKURI:
			return list.CIRNO_YUKKURI;
		case PowerUpType.REISEN_YUKKURI:
			return list.REISEN_YUKKURI;
		case PowerUpType.REMILIA_YUKKURI:
			return list.REMILIA_YUKKURI;
		case PowerUpType.MYSTIA_YUKKURI:
			return list.MYSTIA_YUKKURI;
		case PowerUpType.UTSUHO_YUKKURI:
			return list.UTSUHO_YUKKURI;
		}
		return true;
	}
}
