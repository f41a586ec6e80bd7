/*
 * Keeps at most one spawned item above this object. While currentObject exists it is held at the
 * spawner's x and z. Once it is gone, a timer counts down spawnTime and then makes one weighted
 * pick from itemDropList at transform.position plus spawnOffset.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSpawner : MonoBehaviour {
	public Vector3 spawnOffset = new Vector3 (0f, 8f, 0f);

	[Header("=== 当前刷出的物品 ===")]
	public GameObject currentObject = null;
	public bool enabledDrop = true;
	public List<ItemDropSet> itemDropList;
	public float spawnTime = 20f;
	private float min;
	private float max;
	private float rand;
	private float spawnTimer;

	void Start (){
		// Without a preset object the timer starts at zero, so the first spawn happens on the
		// first Update.
		if (currentObject)
			spawnTimer = spawnTime;
	}

	void Update(){
		if (currentObject) {
			currentObject.transform.position = new Vector3(transform.position.x, currentObject.transform.position.y, transform.position.z);
		}
		if (enabledDrop && !currentObject) {
			spawnTimer -= Time.deltaTime;

			if (spawnTimer < 0f) {
				spawnTimer = spawnTime;

				Vector3 spawnPosition = transform.position + spawnOffset;

				min = 0f;
				max = 0f;
				rand = Random.Range (0f, 1.0f);
				for (int i = 0; i < itemDropList.Count; i++) {
					min = max;
					max += itemDropList [i].dropChance;
					if (rand >= min && rand < max) {
						PowerUp pu = ((GameObject)itemDropList [i].item).GetComponent<PowerUp> ();
						if (pu) {
							// For power types amount copies are created but currentObject keeps
							// only the last; other types, point included, spawn once with amount
							// applied as value when positive.
							if (pu.type == PowerUpType.POWER_FULL||pu.type == PowerUpType.POWER_MID||pu.type == PowerUpType.POWER_SMALL) {
								for (int k = 0; k < itemDropList [i].amount; k++) {
									currentObject =  Instantiate (itemDropList [i].item, spawnPosition, transform.rotation) as GameObject;
								}
							} else {
								currentObject =  Instantiate (itemDropList [i].item, spawnPosition, transform.rotation) as GameObject;

								PowerUp powerup = currentObject.GetComponent<PowerUp> ();
								if (powerup){
									float value = itemDropList [i].amount;
									if (value > 0.0f) {
										powerup.value = value;
									}
								}
							}
						} else {
							currentObject =  Instantiate (itemDropList [i].item, spawnPosition, transform.rotation) as GameObject;
						}
						break;
					}
				}
			}
		}
	}
}
