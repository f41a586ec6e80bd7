using UnityEngine;

/// <summary>
/// Reimu's weapon (BasicWeapon, shooting BulletReimuCard): CharacterSystem and the HUD need an
/// IWeaponBase on her too once a REIMU_YUKKURI pick-up brings her into the team.
/// </summary>
public class ReimuWeapon : BasicWeapon
{
    protected override BulletType bulletType { get { return BulletType.BulletReimuCard; } }
}
