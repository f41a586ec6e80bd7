/*
 * Every frame copies the player's point total, truncated to a whole number, and the piece count
 * into the two labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Resource : MonoBehaviour
{
    public Text pointText;
    public Text pieceText;

    private void Load()
    {
        pointText.text = ((int)PlayerData.Point).ToString();
        pieceText.text = PlayerData.PieceCount.ToString();
    }
    void Start()
    {
    }

    void Update()
    {
        Load();
    }
}
