using UnityEngine;

/// <summary>
/// Reisen's weapon (BasicWeapon, shooting BulletReisenBasic); its Kogasa upgrade levels are set by
/// PlayerData.LoadKogasaSystem.
/// </summary>
public class ReisenWeapon : BasicWeapon
{
    public enum ReisenUpgrade
    {
        UpgradeOne,
        UpgradeTwo,
        UpgradeThree
    }

    protected override BulletType bulletType { get { return BulletType.BulletReisenBasic; } }

    [Header("===小伞的升级===")]
    public ReisenUpgrade upgradelevel_1;
    public ReisenUpgrade upgradelevel_2;
}
