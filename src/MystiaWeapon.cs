using UnityEngine;

/// <summary>
/// Mystia's weapon (BasicWeapon, shooting BulletMystiaBasic); its Kogasa upgrade levels are set by
/// PlayerData.LoadKogasaSystem.
/// </summary>
public class MystiaWeapon : BasicWeapon
{
    public enum MystiaUpgrade
    {
        UpgradeOne,
        UpgradeTwo,
        UpgradeThree
    }

    protected override BulletType bulletType { get { return BulletType.BulletMystiaBasic; } }

    [Header("===小伞的升级===")]
    public MystiaUpgrade upgradelevel_1;
    public MystiaUpgrade upgradelevel_2;
}
