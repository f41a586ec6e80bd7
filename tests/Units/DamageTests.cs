using UnityEngine;
using Xunit;

public class DamageTests : GameTest
{
    /// <summary>U1 from a hit: the player's bullet flies into a creep; the shield takes it first,
    /// then what the shield cannot hold reaches hp.</summary>
    [Fact]
    public void BulletHitTakesShieldBeforeHp()
    {
        Rigs.Systems();
        PlayerSystem player = Rigs.Player();
        Unit enemy = Rigs.Enemy(new Vector3(0f, 0f, 4f)).thisUnit;
        FrameLoop.Step();

        Shoot(player.thisUnit, enemy, 50f);
        Assert.Equal(20f, enemy.GetDp(), 3);
        Assert.Equal(45f, enemy.GetHp(), 3);

        Shoot(player.thisUnit, enemy, 50f);
        Assert.Equal(0f, enemy.GetDp(), 3);
        Assert.Equal(15f, enemy.GetHp(), 3);
        Assert.Same(player.thisUnit, enemy.lastAttacker);
    }

    static void Shoot(Unit owner, Unit target, float damage)
    {
        Vector3 from = owner.attachPoints.shootPoint.position;
        Vector3 dir = target.attachPoints.chest.position - from;
        Bullet bullet = BulletSystem.CreateBullet(owner, BulletType.BulletCirnoIce, from, Quaternion.LookRotation(dir));
        bullet.damageType = DamageType.Ranged;
        bullet.damageValue = damage;
        bullet.GetComponent<Rigidbody>().velocity = dir.normalized * 30f;
        for (int i = 0; i < 60 && bullet.gameObject.activeSelf; i++) FrameLoop.Step();
        Assert.False(bullet.gameObject.activeSelf);
    }
}
