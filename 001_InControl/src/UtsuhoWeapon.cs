using UnityEngine;

/// <summary>
/// Utsuho's Kogasa upgrade levels, set by PlayerData.LoadKogasaSystem.
/// </summary>
public class UtsuhoWeapon : MonoBehaviour
{
    public enum UtsuhoUpgrade
    {
        UpgradeOne,
        UpgradeTwo,
        UpgradeThree
    }

    [Header("===小伞的升级===")]
    public UtsuhoUpgrade upgradelevel_1;
    public UtsuhoUpgrade upgradelevel_2;
}
