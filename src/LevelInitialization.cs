/*
 * Sets up the player's characters, ammo, bombs and piece count from saved data at level start,
 * hides listed objects, then removes itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelInitialization : MonoBehaviour {
	public CharacterType mainCharacter = CharacterType.TENSHI;
	public CharacterType secondCharacter = CharacterType.REISEN;
	[Header("=== 玩家初始化设置 ===")]
	public int startBombNumber;
	public float mainCharacterAmmo;
	public float secondCharacterAmmo;

	public List<GameObject> hiddenList;

	// 有几块碎片
	public int[] checkPieceId;

	void Awake () {
		PlayerData.LoadOnLevelStart();

		// The inspector values for both characters and their ammo are overwritten by the saved
		// level-start data.
		mainCharacter = PlayerData.LevelInitCh[0];
		secondCharacter = PlayerData.LevelInitCh[1];

		mainCharacterAmmo	= PlayerData.LevelInitChAmmo[0];
		secondCharacterAmmo = PlayerData.LevelInitChAmmo[1];

		PlayerData.tempPiece.Clear();

		PlayerSystem playerSystem = PlayerSystem.instance;

		int pieceCount = 0;
		// Counts the listed piece ids already owned; for example, ids {2, 5} with only Piece[5]
		// set give 1.
		for(int i = 0; i < checkPieceId.Length; i++) {
			if(PlayerData.Piece[checkPieceId[i]]) pieceCount++;
		}

		playerSystem.pieceCount = pieceCount;
		playerSystem.currentBomb = startBombNumber;
		// currentChar and secondChar are assigned before GetCurrCharacter and GetSecondCharacter,
		// so the ammo goes to the newly chosen characters.
		playerSystem.currentChar = mainCharacter;
		playerSystem.GetCurrCharacter().thisWeapon.CurrentAmmo = mainCharacterAmmo;

		playerSystem.secondChar = secondCharacter;
		playerSystem.GetSecondCharacter().thisWeapon.CurrentAmmo = secondCharacterAmmo;

		if(hiddenList != null && hiddenList.Count > 0) {
			for(int i = 0; i < hiddenList.Count; i++) {
				hiddenList[i].SetActive(false); 
			}
		}

		playerSystem.GetComponent<PlayerActionBar>().RefreshActionBar();

		// Only this component is destroyed; the GameObject stays.
		Destroy(this);
	}
}
