using UnityEngine;

/// <summary>
/// Per-level data the HUD reads, set in the level scene: the minimap picture.
/// </summary>
public class UI_DataGetter : MonoBehaviour
{
    public static UI_DataGetter instance;

    public Sprite mapSprite;

    void Awake()
    {
        instance = this;
    }
}
