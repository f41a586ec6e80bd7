using UnityEngine;

/// <summary>
/// Reisen's Kogasa upgrade levels, set by PlayerData.LoadKogasaSystem.
/// </summary>
public class ReisenWeapon : MonoBehaviour
{
    public enum ReisenUpgrade
    {
        UpgradeOne,
        UpgradeTwo,
        UpgradeThree
    }

    [Header("===小伞的升级===")]
    public ReisenUpgrade upgradelevel_1;
    public ReisenUpgrade upgradelevel_2;
}
