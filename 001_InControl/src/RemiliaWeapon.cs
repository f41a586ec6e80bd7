using UnityEngine;

/// <summary>
/// Remilia's Kogasa upgrade levels, set by PlayerData.LoadKogasaSystem.
/// </summary>
public class RemiliaWeapon : MonoBehaviour
{
    public enum RemiliaUpgrade
    {
        UpgradeOne,
        UpgradeTwo,
        UpgradeThree
    }

    [Header("===小伞的升级===")]
    public RemiliaUpgrade upgradelevel_1;
    public RemiliaUpgrade upgradelevel_2;
}
