/*
 * Serializable per-level settings: scene, lock state, display text and image, free starting
 * characters with their ammo, death penalty, and the piece ids whose collected count pieceNumber
 * reads from PlayerData.Piece.
 */
using UnityEngine;

using System;
using Random = UnityEngine.Random;

[Serializable]
public class LevelInfo
{
    [Header("=== System ===")]
    public string sceneName;
    /// <summary>
    /// StageLevelManager.Awake overwrites this for each level in its list from
    /// PlayerData.LevelProgress, so a value set in the inspector does not last.
    /// </summary>
    public bool islocked;
    [Header("=== 关卡信息 ===")]
    public string locationName;
    public string locationDescription;
    public Sprite levelImageSprite;
    public string levelName;
    public string levelDescription;
    [Header("=== 关卡初始化角色信息(免费) ===")]
    public CharacterType mainCharacter;
    public float mainAmmo;
    public CharacterType subCharacter;
    public float subAmmo;
    [Header("=== 死亡惩罚点数 ===")]
    public float deathPenaltyPoint;
    [Header("=== 关卡信息的碎片配置 ===")]
    public bool showPiece;
    public int[] checkPieceId;

    /// <summary>
    /// Counts collected pieces among checkPieceId; each id must be a valid index into
    /// PlayerData.Piece, and an empty array gives 0.
    /// </summary>
    public int pieceNumber
    {
        get
        {
            int pieceCount = 0;
            for (int i = 0; i < checkPieceId.Length; i++)
            {
                if (PlayerData.Piece[checkPieceId[i]])
                {
                    pieceCount += 1;
                }
            }
            return pieceCount;
        }
    }
}
