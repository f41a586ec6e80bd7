using UnityEngine;
using Xunit;

public class BossCirnoTests : GameTest
{
    [Fact]
    public void RunsPhaseOneThenPhaseTwoBelowSeventyPercentThenDies()
    {
        Rigs.Systems();
        UI_SpellEffect cutIn = BossRig.SpellEffect();
        PlayerSystem player = Rigs.Player(new Vector3(0f, 0f, 10f));
        BossRig.Sturdy(player.thisUnit);
        Unit boss = BossRig.Body("Cirno", Vector3.zero, 1000f);
        BossCirno cirno = boss.gameObject.AddComponent<BossCirno>();
        cirno.gotoPoint = BossRig.Child(null, "Centre", new Vector3(5f, 0f, 0f));
        cirno.ifExitTime = 2f;
        BulletStraightPerfectFreeze freeze = BossRig.BulletProto(BulletType.BulletBossCirnoPerfectFreeze).AddComponent<BulletStraightPerfectFreeze>();
        freeze.particle = freeze.gameObject.AddComponent<ParticleSystem>();
        freeze.colorList = new[] { Color.white };
        BossRig.Activate(boss, cirno);

        // Phase one: Walk toward the player, then Icicle Fall's two fans.
        FrameLoop.RunSeconds(2.5f);
        Assert.True(boss.transform.position.z > 1f);
        Assert.True(BossRig.LiveBullets(BulletType.BulletBossCirnoIcicleFallSlow) > 0);
        Assert.True(BossRig.LiveBullets(BulletType.BulletBossCirnoIcicleFallFast) > 0);
        Assert.Equal(0, BossRig.LiveBullets(BulletType.BulletBossCirnoPerfectFreeze));

        // At 69% the running spell ends, then phase two: GotoPoint to the centre and Perfect Freeze
        // with its cut-in.
        BossRig.HitDownTo(player.thisUnit, boss, 0.69f);
        FrameLoop.RunSeconds(4f);
        Assert.True(Vector3.Distance(boss.transform.position, cirno.gotoPoint.position) <= 0.1f);
        Assert.Equal("冻符「Perfect Freeze」", cutIn.spellText.text);
        Assert.True(BossRig.LiveBullets(BulletType.BulletBossCirnoPerfectFreeze) > 0);

        // Killed: UnitDeath stops the boss script and removes the body.
        BossRig.Kill(player.thisUnit, boss);
        FrameLoop.Step();
        Assert.False(cirno.enabled);
        FrameLoop.RunSeconds(1.5f);
        Assert.True(boss == null);
    }
}
