using UnityEngine;

/// <summary>
/// Which companion pickups ItemDrop may drop in this level; levels switch them on as they go.
/// </summary>
public class ItemDropEnableList : MonoBehaviour
{
    public static ItemDropEnableList instance;

    public bool REIMU_YUKKURI;
    public bool MARISA_YUKKURI;
    public bool TENSHI_YUKKURI;
    public bool BYAKUREN_YUKKURI;
    public bool CIRNO_YUKKURI;
    public bool REISEN_YUKKURI;
    public bool REMILIA_YUKKURI;
    public bool MYSTIA_YUKKURI;
    public bool UTSUHO_YUKKURI;

    void Awake()
    {
        instance = this;
    }
}
