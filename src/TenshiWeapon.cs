using UnityEngine;

/// <summary>
/// Tenshi's weapon (BasicWeapon, shooting BulletTenshiSpread); its Kogasa upgrade levels are set by
/// PlayerData.LoadKogasaSystem.
/// </summary>
public class TenshiWeapon : BasicWeapon
{
    public enum TenshiUpgrade
    {
        UpgradeOne,
        UpgradeTwo,
        UpgradeThree
    }

    protected override BulletType bulletType { get { return BulletType.BulletTenshiSpread; } }

    [Header("===小伞的升级===")]
    public TenshiUpgrade upgradelevel_1;
    public TenshiUpgrade upgradelevel_2;
}
