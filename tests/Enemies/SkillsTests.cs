/*
 * Tests enemy skills by building a creep at the origin that holds a single skill, placing the
 * player on +x, stepping the frame loop and then checking the player's health and the skill's
 * cooldown and channel state. The Casts table pairs each skill name with the player distance it is
 * cast at and a setup function that adds and configures that skill on the caster's prefab.
 * CastNames turns the table's keys into theory rows, so every entry runs through the same
 * cast-and-hit check. Caster, Lowest, Beam and Whirlwind are shared builders, and each test calls
 * AIRig.Systems before it places any unit. The separate facts cover the melee attack's range and
 * cooldown gating, SummonUnits' waves, and Whirlwind around commands and pauses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A2: the agent's tree casts skill 0 when SkillSet says its condition meets; SkillSet ticks the
/// skill's cooldown and channel; each channel skill does its damage through its own bullets, beams,
/// zones or body, or spawns its summons.
/// </summary>
public class SkillsTests : GameTest
{
    // Each skill as a caster's prefab holds it, with the distance of the player it is cast at.
    static readonly Dictionary<string, (float distance, Func<GameObject, Skill> add)> Casts = new Dictionary<string, (float, Func<GameObject, Skill>)>
    {
        // The melee NormalAttack is cast in AIAgentTests and in the cooldown test below.
        ["NormalAttack projectile"] = (5f, go =>
        {
            // The projectile attack starts from the melee rig and switches its type. Its possible
            // and stop ranges of 8 put the player at 5 in range from the first frame.
            NormalAttack a = AIRig.Melee(go);
            a.attackType = AttackType.Projectile;
            a.attackPossibleRange = a.attackStopRange = 8f;
            a.bulletForProjectile = BulletType.BulletSunFlowerFairy;
            // Supplies the Bullet for the same BulletType the attack fires. This one keeps its
            // default settings, unlike the explosive shards and rockets below.
            AIRig.Flying(BulletType.BulletSunFlowerFairy);
            return a;
        }),
        ["Charge"] = (2.5f, go =>
        {
            // The curve is flat, holding 8 at both of its keys 0 and 1. The player at 2.5 sits
            // close enough for the charge to reach it.
            Charge c = go.AddComponent<Charge>();
            c.curve = new AnimationCurve(new Keyframe(0f, 8f), new Keyframe(1f, 8f));
            c.chargeEff = EffectType.DashEffect;
            c.chargeStartSound = c.chargeDamageSound = AIRig.Sound();
            // Each of the four trail fields gets its own part, so no two fields share one trail
            // object.
            c.leftWeaponTrail1 = AIRig.Part<Xft.XWeaponTrail>(go);
            c.leftWeaponTrail2 = AIRig.Part<Xft.XWeaponTrail>(go);
            c.rightWeaponTrail1 = AIRig.Part<Xft.XWeaponTrail>(go);
            c.rightWeaponTrail2 = AIRig.Part<Xft.XWeaponTrail>(go);
            return c;
        }),
        ["Blizzard"] = (5f, go =>
        {
            Blizzard b = go.AddComponent<Blizzard>();
            b.bulletType = BulletType.BulletSunFlowerFairyYellowBlizzard;
            // The shard Bullet is made explosive, so Blizzard's damage comes through its blast.
            Bullet shard = AIRig.Flying(b.bulletType);
            shard.explosiveType = Bullet.BulletExplosiveType.Explosive;
            b.gatherEffect = EffectType.SunFlowerFairyBlackGather;
            b.targetProto = Rigs.Prefab("BlizzardMarker");
            // One extra cast, one wave and one shard per wave keep the channel short. The theory
            // expects it to be over within its 5 second window.
            b.traceTarget = true;
            b.extraCastNumber = 1;
            b.wave = 1;
            b.shardsPerWave = 1;
            return b;
        }),
        ["LaserAttack"] = (5f, go =>
        {
            LaserAttack l = go.AddComponent<LaserAttack>();
            // The beam prefab carries an Animator in addition to the UVAnimLineRenderer that Beam
            // always adds.
            l.laserBeamProto = Beam(typeof(Animator));
            l.attackPossibleRange = 8f;
            // 30 total damage spread over a firing time of 1 second.
            l.totalDamage = 30f;
            l.firingTime = 1f;
            l.laserChargeAudio = AIRig.Sound();
            l.laserFireAudio = AIRig.Sound();
            l.laserHitAudio = AIRig.Sound();
            return l;
        }),
        ["Multilaser"] = (5f, go =>
        {
            Multilaser m = go.AddComponent<Multilaser>();
            m.gatherEffect = EffectType.SunFlowerFairyBlackGather;
            // A single laser group of 3 beams with startAngle -20 and angle 20. Its aim, start,
            // attack and end phases add up to 0.3 + 0.2 + 0.5 + 0.2 = 1.2 s, well inside the 5 s
            // window.
            m.multiLaserInfoList = new List<Multilaser.MultilaserInfo>
            {
                new Multilaser.MultilaserInfo { laserObject = Beam(), laserNumber = 3, startAngle = -20f, angle = 20f, aimTime = 0.3f, startTime = 0.2f, attackTime = 0.5f, endTime = 0.2f, length = 10f, damageValue = 15f },
            };
            return m;
        }),
        ["Multishot"] = (5f, go =>
        {
            Multishot m = go.AddComponent<Multishot>();
            m.gatherEffect = EffectType.SunFlowerFairyBlackGather;
            AIRig.Flying(BulletType.BulletSunFlowerFairy);
            // Two shot groups. The second sets only its bullet count and damage, so its angles and
            // interval keep their defaults.
            m.multiShotInfoList = new List<Multishot.MultishotInfo>
            {
                new Multishot.MultishotInfo { bulletType = BulletType.BulletSunFlowerFairy, bulletNumber = 3, startAngle = -20f, angle = 20f, intervalTime = 0.3f, damageValue = 8f },
                new Multishot.MultishotInfo { bulletType = BulletType.BulletSunFlowerFairy, bulletNumber = 1, damageValue = 8f },
            };
            return m;
        }),
        ["MultishotGoddess"] = (5f, go =>
        {
            MultishotGoddess m = go.AddComponent<MultishotGoddess>();
            m.bulletType = BulletType.BulletTenshiGoddess;
            AIRig.Flying(m.bulletType);
            m.gatherEffect = EffectType.SunFlowerFairyBlackGather;
            // Two rounds fired 0.3 s apart.
            m.round = 2;
            m.intervalTime = 0.3f;
            // The sward is its own inactive child part, so the skill is the one that has to switch
            // it on.
            m.sward = AIRig.Part<Transform>(go).gameObject;
            m.sward.SetActive(false);
            m.swardXft = AIRig.Part<Xft.XffectComponent>(go);
            m.swardTrail = AIRig.Part<Xft.XWeaponTrail>(go);
            return m;
        }),
        ["RocketAttack"] = (5f, go =>
        {
            RocketAttack r = go.AddComponent<RocketAttack>();
            r.bulletType = BulletType.BulletSunFlowerFairyBlackRocket;
            Bullet rocket = AIRig.Flying(r.bulletType);
            rocket.explosiveType = Bullet.BulletExplosiveType.Explosive;
            r.gatherEffect = EffectType.SunFlowerFairyBlackGather;
            r.attackPossibleRange = 8f;
            // The possible range of 8 is shorter than the stop range of 10, and the player at 5 is
            // inside both.
            r.attackStopRange = 10f;
            r.attackPrecastTime = 0.5f;
            r.attackBackswingTime = 0.5f;
            return r;
        }),
        ["Sunshine"] = (5f, go =>
        {
            Sunshine s = go.AddComponent<Sunshine>();
            s.gatherEffect = EffectType.SunFlowerFairyBlackGather;
            s.featherExpEffect = EffectType.SunFlowerFairyBlackExp;
            // The target marker is a separate prefab that the skill copies.
            s.targetProto = Rigs.Prefab("SunshineMarker");
            s.wings = AIRig.Part<SkinnedMeshRenderer>(go);
            s.traceTarget = true;
            // Zero extra casts, unlike Blizzard's one.
            s.extraCastNumber = 0;
            s.attackPrecastTime = 0.5f;
            return s;
        }),
        ["Whirlwind"] = (2.5f, go => Whirlwind(go)),
    };

    /// <summary>
    /// Each key becomes one single-argument row for MemberData.
    /// </summary>
    public static IEnumerable<object[]> CastNames => Casts.Keys.Select(k => new object[] { k });

    /// <summary>
    /// Builds a prefab named Beam that always has a UVAnimLineRenderer plus any extra component
    /// types. Its start and end nodes are two separate child transforms.
    /// </summary>
    static GameObject Beam(params Type[] more)
    {
        GameObject beam = Rigs.Prefab("Beam", new[] { typeof(UVAnimLineRenderer) }.Concat(more).ToArray());
        UVAnimLineRenderer line = beam.GetComponent<UVAnimLineRenderer>();
        line.startNode = AIRig.Part<Transform>(beam);
        line.endNode = AIRig.Part<Transform>(beam);
        return beam;
    }

    static Whirlwind Whirlwind(GameObject go)
    {
        Whirlwind w = go.AddComponent<Whirlwind>();
        // The 1.5 s spin duration is what the backswing test times its command against.
        w.duration = 1.5f;
        w.spinEff = EffectType.DashEffect;
        w.spinSoundEffProto = AIRig.Sound();
        w.damageSoundEff = AIRig.Sound();
        w.weaponTrail1 = AIRig.Part<Xft.XWeaponTrail>(go);
        w.weaponTrail2 = AIRig.Part<Xft.XWeaponTrail>(go);
        return w;
    }

    // A creep at the origin facing +x with one skill, and the player on +x; returns the skill.
    static Skill Caster(Func<GameObject, Skill> add, float cooldown, out AIAgent agent)
    {
        // The skill is stored by the setup callback. Caster returns whatever that callback put
        // there.
        Skill skill = null;
        agent = AIRig.Creep(Vector3.zero, setup: go =>
        {
            // The creep faces +x, so the player placed on +x is in front of it.
            go.transform.rotation = Quaternion.LookRotation(Vector3.right);
            skill = add(go);
            // The cooldown is set after the skill's own setup, so it overrides any value that
            // setup gave.
            skill.cooldown = cooldown;
        });
        return skill;
    }

    // Steps the frames and returns the lowest health the unit had (shields recharge later).
    static float Lowest(Unit unit, float seconds)
    {
        // Starting from the current health means a zero-second call returns that health unchanged.
        float lowest = AIRig.Health(unit);
        // Counts 60 steps per second, so a 5 s call runs 300 steps.
        for (int frame = 0; frame < seconds * 60f; frame++)
        {
            FrameLoop.Step();
            // The minimum keeps a dip even if health climbs back before the last frame.
            lowest = Mathf.Min(lowest, AIRig.Health(unit));
        }
        return lowest;
    }

    [Theory]
    [MemberData(nameof(CastNames))]
    public void ChannelSkillCastAtATargetInRangeHitsItAndGoesOnCooldown(string name)
    {
        // Ground is added so that skills which move or aim along the floor have something to stand
        // on.
        AIRig.Systems();
        AIRig.Ground();
        PlayerSystem player = Rigs.Player(new Vector3(Casts[name].distance, 0f, 0f));
        // A 20 s cooldown cannot run out within the 5 s window, so one cast must still show as
        // cooling down at the end.
        Skill skill = Caster(Casts[name].add, 20f, out AIAgent caster);
        float health = AIRig.Health(player.thisUnit);

        float lowest = Lowest(player.thisUnit, 5f);

        Assert.True(lowest < health, name + " hurt the player");
        Assert.True(skill.IsInCooldown());
        Assert.False(skill.IsSkillChanneling(), "the channel has ended");
    }

    [Fact]
    public void SkillIsCastOnlyWithItsTargetInRangeAndOffCooldown()
    {
        AIRig.Systems();
        PlayerSystem player = Rigs.Player(new Vector3(3f, 0f, 0f));
        // The melee attack deals 10 damage and has a 2 s cooldown. The cast is needed as
        // NormalAttack for its cooldown checks.
        NormalAttack attack = (NormalAttack)Caster(go => AIRig.Melee(go, damage: 10f), 2f, out AIAgent creep);
        // Hold stops the creep from walking up to the player, so range alone decides whether it
        // attacks.
        creep.IssueCommand(AiCommand.Hold);
        float health = AIRig.Health(player.thisUnit);

        // 3 apart, edges 2 apart: past the 1.5 the attack is possible at, and a held unit keeps its place.
        FrameLoop.RunSeconds(1f);
        Assert.Equal(health, AIRig.Health(player.thisUnit));
        // No cast happened, so no cooldown has started.
        Assert.False(attack.IsInCooldown());

        player.transform.position = new Vector3(2f, 0f, 0f);
        FrameLoop.RunSeconds(1.5f);
        // Exactly one hit lands within 1.5 s. The 2 s cooldown rules out a second one.
        Assert.Equal(health - 10f, AIRig.Health(player.thisUnit));
        Assert.True(attack.IsInCooldown(), "one hit, then 2 s of cooldown");
        FrameLoop.RunSeconds(1.1f);
        // 1.1 s more carries the time past the first hit's 2 s cooldown, so exactly one more hit
        // of 10 lands.
        Assert.Equal(health - 20f, AIRig.Health(player.thisUnit));
    }

    [Fact]
    public void SummonUnitsSummonsAtItsPointsAndWaitsUntilTheyAreDead()
    {
        AIRig.Systems();
        PlayerSystem player = Rigs.Player(new Vector3(4f, 0f, 0f));
        GameObject prefab = AIRig.CreepPrefab();
        SummonUnits summon = (SummonUnits)Caster(go =>
        {
            SummonUnits s = go.AddComponent<SummonUnits>();
            s.summonPrototype = prefab;
            // Two separate child transforms, placed 2 to each side of the caster on x.
            s.summonPoints = new[] { AIRig.Part<Transform>(go), AIRig.Part<Transform>(go) };
            s.summonPoints[0].localPosition = new Vector3(-2f, 0f, 0f);
            s.summonPoints[1].localPosition = new Vector3(2f, 0f, 0f);
            s.summonGatherEffect = EffectType.SpawnEffect;
            // A 0.5 s precast means the summons exist by the 0.6 s check.
            s.skillPrecastTime = 0.5f;
            s.skillBackswingTime = 0.5f;
            return s;
        }, 1f, out AIAgent caster);

        FrameLoop.RunSeconds(0.6f);
        Unit[] first = Summoned();
        Assert.Equal(2, first.Length);
        foreach (Unit u in first)
        {
            // Each summon is a creep already ordered to attack the player.
            Assert.Equal(UnitForce.CREEP, u.unitForce);
            Assert.Equal(AiCommand.AttackTarget, u.GetComponent<AIAgent>().currentCommand);
            Assert.Same(player.thisUnit, u.GetComponent<AIAgent>().targetUnit);
        }

        // Off cooldown, but its summons live: no second wave.
        FrameLoop.RunSeconds(3f);
        // The 1 s cooldown has long passed, yet the live first wave blocks a second one.
        Assert.Equal(first, Summoned());
        // 1000 direct damage kills each summon outright.
        Assert.False(summon.IsInCooldown());

        foreach (Unit u in first) DamageSystem.UnitDamageTarget(player.thisUnit, u, DamageType.Direct, 1000f, 0f, u.transform.position);
        FrameLoop.RunSeconds(1f);
        // One second later a fresh pair has replaced the dead one.
        Unit[] second = Summoned();
        Assert.Equal(2, second.Length);
        Assert.Empty(second.Intersect(first));
    }

    static Unit[] Summoned()
    {
        // Counts only live units that carry a SummonedUnitsDeathTracker, so the killed first wave
        // drops out.
        return UnityEngine.Object.FindObjectsOfType<SummonedUnitsDeathTracker>().Select(t => t.GetComponent<Unit>()).Where(u => u.isAlive).ToArray();
    }

    [Fact]
    public void WhirlwindStoppedByACommandInItsBackswingStopsItsSpinEffectAndSpinsAgainNextCast()
    {
        AIRig.Systems();
        PlayerSystem player = Rigs.Player(new Vector3(2.5f, 0f, 0f));
        // A 3 s cooldown lets a second cast fall inside the later 2 s window, which ends about 4.2
        // s after the creep appeared.
        Caster(go => Whirlwind(go), 3f, out AIAgent creep);
        FrameLoop.RunSeconds(1.7f);

        // 1.5 s of spin, then the backswing: a new command stops the channel.
        creep.IssueCommand(AiCommand.Hold);
        FrameLoop.RunSeconds(0.5f);
        // DashEffect is the whirlwind's spin effect, so none may outlive the stopped channel.
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Effect>(), e => e.effectType == EffectType.DashEffect);

        float health = AIRig.Health(player.thisUnit);
        Assert.True(Lowest(player.thisUnit, 2f) < health, "the next cast spins and hits");
    }

    [Fact]
    public void WhirlwindUnitThatHasNotSpunKeepsItsTypeThroughAPause()
    {
        AIRig.Systems();
        // The player at 12 is out of reach, so the creep is still moving and has not spun when the
        // pause comes.
        PlayerSystem player = Rigs.Player(new Vector3(12f, 0f, 0f));
        Caster(go => Whirlwind(go), 5f, out AIAgent creep);
        FrameLoop.RunSeconds(0.5f);

        UnitManger.instance.PauseAllUnit(true);
        FrameLoop.RunSeconds(0.5f);
        UnitManger.instance.PauseAllUnit(false);

        // After the pause ends the creep is still an AI unit and moves again.
        Assert.Equal(UnitType.AI, creep.thisUnit.unitType);
        Vector3 before = creep.transform.position;
        FrameLoop.RunSeconds(1f);
        Assert.NotEqual(before, creep.transform.position);
    }
}
