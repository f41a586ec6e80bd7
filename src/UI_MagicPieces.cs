/*
 * Restarts the shake animation on the piece whose index is the player's current piece count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_MagicPieces : MonoBehaviour
{
    public List<Image> pieceList;
    public List<Animator> animatorList;

    public void ShakePiece()
    {
        animatorList[PlayerSystem.instance.pieceCount].Play("PieceShake", 0, 0);
    }
}
