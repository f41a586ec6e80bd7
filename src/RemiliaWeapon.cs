using UnityEngine;

/// <summary>
/// Remilia's weapon (BasicWeapon, shooting BulletRemliaBasic); its Kogasa upgrade levels are set by
/// PlayerData.LoadKogasaSystem.
/// </summary>
public class RemiliaWeapon : BasicWeapon
{
    public enum RemiliaUpgrade
    {
        UpgradeOne,
        UpgradeTwo,
        UpgradeThree
    }

    protected override BulletType bulletType { get { return BulletType.BulletRemliaBasic; } }

    [Header("===小伞的升级===")]
    public RemiliaUpgrade upgradelevel_1;
    public RemiliaUpgrade upgradelevel_2;
}
