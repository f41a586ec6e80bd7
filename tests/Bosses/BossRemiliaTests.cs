/*
 * Drives a Remilia boss fight frame by frame and checks its phases, its spell cut-in, its death
 * and how it ends after the player dies. Each test first calls Scene, which builds the systems,
 * the player, the boss body and every object the boss script reads, and stores them in the shared
 * fields. BossRig.Activate then starts the boss components, and FrameLoop.RunSeconds advances the
 * clock before each check. Health thresholds are reached with BossRig.HitDownTo and deaths with
 * BossRig.Kill.
 */
using UnityEngine;
using Xunit;

public class BossRemiliaTests : GameTest
{
    /// <summary>
    /// xUnit makes a new instance for every test, so these fields, filled by Scene, never carry
    /// over from one test to another.
    /// </summary>
    UI_SpellEffect cutIn;
    PlayerSystem player;
    Unit boss;
    BossRemilia remilia;
    BossRemiliaDeath death;

    void Scene()
    {
        Rigs.Systems();
        BossRig.Audio();
        cutIn = BossRig.SpellEffect();
        player = Rigs.Player(new Vector3(0f, 0f, 8f));
        BossRig.Sturdy(player.thisUnit);
        boss = BossRig.Body("Remilia", Vector3.zero, 1000f);
        remilia = boss.gameObject.AddComponent<BossRemilia>();
        remilia.target = player.thisUnit;
        remilia.RemiReturnPoint = BossRig.Child(null, "ReturnPoint", new Vector3(0f, 0f, -3f));
        remilia.lineRendererL = BossRig.Child<LineRenderer>(boss.transform, "AimL");
        remilia.lineRendererR = BossRig.Child<LineRenderer>(boss.transform, "AimR");
        remilia.trail = BossRig.Child<Xft.XWeaponTrail>(boss.transform, "Trail");
        remilia.slashL = BossRig.Child<Xft.XffectComponent>(boss.transform, "SlashL");
        remilia.slashR = BossRig.Child<Xft.XffectComponent>(boss.transform, "SlashR");
        remilia.nncEffects = BossRig.Child<ParticleSystem>(boss.transform, "NoNightCity");
        // The cache hands out its children by object name and switches them off when it collects
        // them, so these two children are the effects the boss can request from it.
        remilia.EffectPool = new GameObject("XffectCache").AddComponent<Xft.XffectCache>();
        BossRig.Child<Xft.XffectComponent>(remilia.EffectPool.transform, "RemiliaGungnirGather");
        BossRig.Child<Xft.XffectComponent>(remilia.EffectPool.transform, "RemiliaBloodSuck");
        // No Night City's bomb circles are particle effects.
        BossRig.EffectProto(EffectType.BossRemiliaNncExpCircleL).AddComponent<ParticleSystem>();
        BossRig.EffectProto(EffectType.BossRemiliaNncExpCircleR).AddComponent<ParticleSystem>();
        death = boss.gameObject.AddComponent<BossRemiliaDeath>();
        boss.GetComponent<UnitDeath>().destroyTime = 6f;
    }

    [Fact]
    public void ReturnsAndShootsThenNoNightCityBelowThreeQuartersThenDies()
    {
        Scene();
        BossRig.Activate(boss, remilia, death);

        // Phase one: Return (vanish, land on the return point at 2 s), then the first fans.
        FrameLoop.RunSeconds(4f);
        Assert.Equal(remilia.RemiReturnPoint.position, boss.transform.position);
        Assert.True(BossRig.LiveBullets(BulletType.BulletBossRemiliaBasicSlow) > 0);
        Assert.True(BossRig.LiveBullets(BulletType.BulletBossRemiliaBasicFast) > 0);

        // At 74% the shot ends, NEWRETURN moves on, and phase two opens with No Night City.
        BossRig.HitDownTo(player.thisUnit, boss, 0.74f);
        FrameLoop.RunSeconds(5f);
        // The cut-in shows the spell's name, so checking its text proves that No Night City was
        // cast.
        Assert.Equal("红符「红色不夜城」", cutIn.spellText.text);
        Assert.True(remilia.nncEffects.isPlaying);

        // Killed: the boss script stops, BossRemiliaDeath explodes and removes the body after 2 s.
        BossRig.Kill(player.thisUnit, boss);
        FrameLoop.Step();
        Assert.False(remilia.enabled);
        Assert.False(remilia.nncEffects.isPlaying);
        Assert.True(BossRig.InState(boss, "Spell_Loop"));
        FrameLoop.RunSeconds(2f);
        Assert.True(boss == null);
        Assert.Contains(Object.FindObjectsOfType<Effect>(), e => e.effectType == EffectType.BossRemiliaDeathExp);
    }

    [Fact]
    public void WhenThePlayerDiesTheBossEndsWithEndReturnBesideTheBody()
    {
        Scene();
        BossRig.Activate(boss, remilia, death);
        FrameLoop.RunSeconds(4f);

        // The killer comes first here: the boss kills the player, the reverse of the other Kill
        // calls.
        BossRig.Kill(boss, player.thisUnit);
        // The shot finishes (3 s), then ENDRETURN lands 1.5 in front of the body and the boss idles.
        FrameLoop.RunSeconds(5f);
        Vector3 body = player.transform.position;
        // With the player's body left at (0, 0, 8) and the return point's height at 0, the
        // expected landing spot is (0, 0, 9.5).
        Assert.Equal(new Vector3(body.x, remilia.RemiReturnPoint.position.y, body.z + 1.5f), boss.transform.position);
        Assert.False(remilia.enabled);
    }
}
