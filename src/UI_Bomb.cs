using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bomb panel of the HUD: how many bombs the player holds.
/// </summary>
public class UI_Bomb : MonoBehaviour
{
    public Text bombCount;

    void Update()
    {
        if (PlayerSystem.instance)
        {
            bombCount.text = PlayerSystem.instance.currentBomb.ToString();
        }
    }
}
