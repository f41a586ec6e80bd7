using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Character panel of the HUD: the second character's icon and ammo, the one a switch brings in.
/// </summary>
public class UI_Char : MonoBehaviour
{
    public Image secondIcon;
    public Text secondCountText;

    void Update()
    {
        PlayerSystem player = PlayerSystem.instance;
        if (player == null)
        {
            return;
        }
        CharacterObject second = player.CharacterList.Find(x => x.characterType == player.secondChar);
        if (second != null)
        {
            secondIcon.sprite = second.characterIcon;
            // Ammo is a float; the panel shows its whole part.
            secondCountText.text = ((int)second.character.GetComponent<IWeaponBase>().CurrentAmmo).ToString();
        }
    }
}
