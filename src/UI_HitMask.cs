/*
 * Each frame sets this Image's alpha to one minus the player's HP percent, so 0.75 HP gives alpha
 * 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HitMask : MonoBehaviour
{
    int hashHitMask;
    Image thisImage;

    void Awake(){
        thisImage = this.GetComponent<Image>();
    }

    void Update()
    {
        Color tpl = thisImage.color;
        tpl.a = 1 - PlayerSystem.instance.thisUnit.GetHpPercent();
        thisImage.color = tpl;

    }
}
