/*
 * These tests check firing: the constructor builds the scene, each fact sets a bullet prototype
 * and places enemies, Player creates the character and aims, and HoldFire holds the left mouse
 * button and then waits. The results are read from the damage each enemy took and from the bullet
 * pool. The prototype is set before Player is called, so the character is created after its bullet
 * is configured.
 */
using UnityEngine;
using Xunit;

/// <summary>P2: firing through CharacterSystem, the weapons, BulletSystem/ObjectPool, Bullet and DamageSystem.</summary>
public class FireTests : GameTest
{
    /// <summary>
    /// xUnit makes a new instance for each fact, so every test gets its own scene.
    /// </summary>
    public FireTests() { PlayerRig.Scene(); }

    /// <summary>Player with main character ch at the origin; the mouse aims at the ground point aim.</summary>
    static PlayerSystem Player(CharacterType ch, Vector3 aim)
    {
        // The second character only has to differ from the main one: Byakuren when Cirno leads,
        // otherwise Cirno.
        PlayerSystem player = PlayerRig.Player(ch, ch == CharacterType.CIRNO ? CharacterType.BYAKUREN : CharacterType.CIRNO);
        // The mouse is placed over the point one unit above aim, and one frame runs before the
        // test presses anything.
        Input.mousePosition = PlayerRig.MouseAt(aim + Vector3.up);
        FrameLoop.Step();
        return player;
    }

    static void HoldFire(float seconds)
    {
        Input.SetMouseButton(0, true);
        FrameLoop.RunSeconds(seconds);
        Input.SetMouseButton(0, false);
        // The extra half second after release lets bullets still in flight hit or expire before
        // the assertions run.
        FrameLoop.RunSeconds(0.5f);
    }

    /// <summary>
    /// Any amount lost above zero counts as hurt, so these checks do not depend on the exact
    /// damage.
    /// </summary>
    static bool Hurt(Unit u) { return PlayerRig.Lost(u) > 0f; }

    [Fact]
    public void CirnoShotFromThePoolDamagesTheEnemyItReachesAndGoesBack()
    {
        PlayerRig.BulletProto(BulletType.BulletCirnoIce, Bullet.BulletExplosiveType.Explosive);
        // Off to the side: the player turns to the point the mouse aims at.
        Unit enemy = PlayerRig.Enemy(new Vector3(4f, 0f, 4f));
        PlayerSystem player = Player(CharacterType.CIRNO, enemy.transform.position);
        CirnoWeapon weapon = player.GetCurrCharacter().GetComponent<CirnoWeapon>();
        weapon.fireOffset = 0f;

        HoldFire(1f);

        // The ammo started above what remains, so at least one shot was taken out of it.
        Assert.True(weapon.currentAmmo < 100f, "each shot costs ammo");
        Assert.True(Hurt(enemy), "the ice bullet damages the enemy it reaches");
        ObjectPool pool = PlayerRig.PoolOf(BulletType.BulletCirnoIce);
        // At least one pooled bullet must exist; otherwise the loop below would pass without
        // checking anything.
        Assert.NotEqual(0, pool.transform.childCount);
        foreach (Transform b in pool.transform)
        {
            // Every bullet that was fired must be both inactive and back in poolList, which means
            // it was returned to the pool and not destroyed.
            Assert.False(b.gameObject.activeSelf);
            Assert.Contains(b.gameObject, pool.poolList);
        }
    }

    [Fact]
    public void WithoutAmmoNoShotLeaves()
    {
        PlayerRig.BulletProto(BulletType.BulletCirnoIce, Bullet.BulletExplosiveType.Explosive);
        Unit enemy = PlayerRig.Enemy(new Vector3(0f, 0f, 6f));
        PlayerSystem player = Player(CharacterType.CIRNO, enemy.transform.position);
        // Half a unit of ammo is too little for a shot, and the exact equality below shows that
        // nothing was spent.
        player.GetCurrCharacter().GetComponent<CirnoWeapon>().currentAmmo = 0.5f;

        HoldFire(1f);

        // No child under the pool means no bullet object was ever made.
        Assert.Equal(0, PlayerRig.PoolOf(BulletType.BulletCirnoIce).transform.childCount);
        Assert.False(Hurt(enemy));
        Assert.Equal(0.5f, player.GetCurrCharacter().GetComponent<CirnoWeapon>().currentAmmo);
    }

    [Fact]
    public void PenetrateBulletHitsTwoEnemiesInARow()
    {
        // A trigger collider lets the penetrating bullet pass through bodies, and the 0.6 s
        // lifeTime limits how far it travels.
        PlayerRig.BulletProto(BulletType.BulletByakurenBasic, Bullet.BulletExplosiveType.Penetrate, trigger: true).lifeTime = 0.6f;
        Unit near = PlayerRig.Enemy(new Vector3(0f, 0f, 4f));
        Unit far = PlayerRig.Enemy(new Vector3(0f, 0f, 7f));
        // Aiming at the far enemy puts the near one directly on the bullet's path.
        PlayerSystem player = Player(CharacterType.BYAKUREN, far.transform.position);

        HoldFire(0.5f);

        Assert.True(Hurt(near) && Hurt(far), "the bullet goes through the first enemy into the second");
        // Equal losses show that the bullet deals full damage to each enemy it passes through.
        Assert.Equal(PlayerRig.Lost(near), PlayerRig.Lost(far));
    }

    [Fact]
    public void ExplosiveBulletDamagesEverythingInItsRadius()
    {
        PlayerRig.BulletProto(BulletType.BulletCirnoIce, Bullet.BulletExplosiveType.Explosive);
        Unit hit = PlayerRig.Enemy(new Vector3(0f, 0f, 6f));
        // Beside is about 0.98 from the struck enemy (√(0.9² + 0.4²)), and outside is 2.5 away.
        // The test expects the blast radius to fall between these two distances.
        Unit beside = PlayerRig.Enemy(new Vector3(0.9f, 0f, 5.6f));
        Unit outside = PlayerRig.Enemy(new Vector3(2.5f, 0f, 6f));
        PlayerSystem player = Player(CharacterType.CIRNO, hit.transform.position);
        player.GetCurrCharacter().GetComponent<CirnoWeapon>().fireOffset = 0f;

        HoldFire(0.6f);

        Assert.True(Hurt(hit), "the enemy the bullet strikes");
        Assert.True(Hurt(beside), "an enemy off the bullet's path but inside its blast radius");
        Assert.False(Hurt(outside), "an enemy outside the radius");
    }

    [Fact]
    public void MarisaLaserDamagesTheFirstEnemyOnItsRay()
    {
        // Both enemies lie on the line from the origin to the aim, so the first one stands in
        // front of the second.
        Unit first = PlayerRig.Enemy(new Vector3(0f, 0f, 4f));
        Unit behind = PlayerRig.Enemy(new Vector3(0f, 0f, 7f));
        PlayerSystem player = Player(CharacterType.MARISA, behind.transform.position);
        MarisaWeapon laser = player.GetCurrCharacter().GetComponent<MarisaWeapon>();

        HoldFire(0.6f);

        Assert.True(Hurt(first), "the beam ends on the first enemy and burns it");
        Assert.False(Hurt(behind), "the enemy behind it is shielded");
        // Using ≤ allows for any further cost while the button is held.
        Assert.True(laser.currentAmmo <= 60f, "a beam costs ammoPerShoot0 (40) up front");
    }
}
