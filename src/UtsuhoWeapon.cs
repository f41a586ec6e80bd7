using UnityEngine;

/// <summary>
/// Utsuho's weapon (BasicWeapon, shooting BulletUtsuho); its Kogasa upgrade levels are set by
/// PlayerData.LoadKogasaSystem.
/// </summary>
public class UtsuhoWeapon : BasicWeapon
{
    public enum UtsuhoUpgrade
    {
        UpgradeOne,
        UpgradeTwo,
        UpgradeThree
    }

    protected override BulletType bulletType { get { return BulletType.BulletUtsuho; } }

    [Header("===小伞的升级===")]
    public UtsuhoUpgrade upgradelevel_1;
    public UtsuhoUpgrade upgradelevel_2;
}
