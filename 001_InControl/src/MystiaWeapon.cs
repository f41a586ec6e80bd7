using UnityEngine;

/// <summary>
/// Mystia's Kogasa upgrade levels, set by PlayerData.LoadKogasaSystem.
/// </summary>
public class MystiaWeapon : MonoBehaviour
{
    public enum MystiaUpgrade
    {
        UpgradeOne,
        UpgradeTwo,
        UpgradeThree
    }

    [Header("===小伞的升级===")]
    public MystiaUpgrade upgradelevel_1;
    public MystiaUpgrade upgradelevel_2;
}
