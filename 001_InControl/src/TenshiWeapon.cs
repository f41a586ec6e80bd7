using UnityEngine;

/// <summary>
/// Tenshi's Kogasa upgrade levels, set by PlayerData.LoadKogasaSystem.
/// </summary>
public class TenshiWeapon : MonoBehaviour
{
    public enum TenshiUpgrade
    {
        UpgradeOne,
        UpgradeTwo,
        UpgradeThree
    }

    [Header("===小伞的升级===")]
    public TenshiUpgrade upgradelevel_1;
    public TenshiUpgrade upgradelevel_2;
}
