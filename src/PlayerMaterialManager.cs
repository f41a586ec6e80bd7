/*
 * Forwards color changes to one of several child material managers, picked by the player's current
 * character. Start builds one manager per child transform and adds a component where a child has
 * none.
 */
using UnityEngine;

public class PlayerMaterialManager : UnitMaterialManager {
	private UnitMaterialManager[] managers;
	private PlayerSystem player;

	void Start () {
		managers = new UnitMaterialManager[transform.childCount];
		player = gameObject.GetComponent<PlayerSystem>();
		for (int i = 0; i < transform.childCount; ++i) {
			managers[i] = transform.GetChild(i).GetComponent<UnitMaterialManager>();
			if (managers[i] == null) {
				managers[i] = transform.GetChild(i).gameObject.AddComponent<UnitMaterialManager>();
			}
		}
	}
	public override void ResetMaterialColor() {
		// currentChar, cast to int, must be a valid child index, since the array is sized by
		// childCount.
		managers[(int)player.currentChar].ResetMaterialColor();
	}

	public override void SetMaterialColor(Color color) {
		managers[(int)player.currentChar].SetMaterialColor(color);
	}
}
