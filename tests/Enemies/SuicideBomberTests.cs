/*
 * Builds a suicide-bomber creep and a blast bullet prototype, then steps frames to check its run,
 * fuse and explosion. Each test calls AIRig.Systems and then Blast before placing units, so the
 * pooled blast prefab exists and is set up before anything fires it. Bomber sets the skill and
 * death fields in AIRig.Creep's setup callback, before the creep activates. One test lets the
 * bomber reach the player; the other kills it while its fuse is lit.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// A3: the suicide bomber (Suicide tree, SuicideBomb skill) runs at its target, lights its fuse
/// (SuicideBombReady speeds it up), and blows up beside the target; one killed while lit still
/// bursts through BomberDeath.
/// </summary>
public class SuicideBomberTests : GameTest
{
    static AIAgent Bomber(Vector3 position)
    {
        return AIRig.Creep(position, AiType.Suicide, go =>
        {
            go.GetComponent<AIAgent>().minimalChaseRange = 0.5f;
            SuicideBomb bomb = go.AddComponent<SuicideBomb>();
            bomb.skillTriggerRange = 6f;
            bomb.suicideChannelTime = 0.5f;
            bomb.speedUpPercentage = 2f;
            // The 4 s fuse is longer than either test waits on it, so the explosion depends on the
            // 1-unit trigger range or on BomberDeath.
            bomb.explodeDelay = 4f;
            bomb.explodeTriggerRange = 1f;
            bomb.litAudioSource = AIRig.Sound();
            BomberDeath death = go.AddComponent<BomberDeath>();
            death.explodeDelay = 0.5f;
            // Starts off; the second test checks that the lethal hit has turned it on.
            death.enabled = false;
            UnitDeath body = go.AddComponent<UnitDeath>();
            body.ragdollColliderList = new List<Collider> { AIRig.Part<SphereCollider>(go) };
        });
    }

    // The blast the bomber's prefab names: it bursts where it is made, hurting enemies within 4.
    static void Blast()
    {
        Bullet blast = BulletSystem.instance.bulletSystemList[(int)BulletType.BulletGuilityBagExp].objectProto.GetComponent<Bullet>();
        blast.explosiveType = Bullet.BulletExplosiveType.Timed;
        // A lifetime of 0 makes the timed blast burst on the frame after it spawns.
        blast.lifeTime = 0f;
        blast.damageRadius = 4f;
        blast.damageValue = 50f;
    }

    [Fact]
    public void BomberRunsAtItsTargetAndBlowsUpBesideIt()
    {
        AIRig.Systems();
        Blast();
        PlayerSystem player = Rigs.Player(new Vector3(10f, 0f, 0f));
        AIAgent bomber = Bomber(Vector3.zero);
        float speed = bomber.thisNavMeshAgent.speed;
        float health = AIRig.Health(player.thisUnit);

        // Within 6 it stops and lights the fuse, then runs at twice the speed.
        for (int frame = 0; frame < 60 * 3 && !bomber.HasStatus(UnitStatusAttrib.Suicide); frame++)
            FrameLoop.Step();
        Assert.True(bomber.HasStatus(UnitStatusAttrib.Suicide));
        // A speedUpPercentage of 2 doubles the speed read before lighting: for example, 3.5
        // becomes 7.
        Assert.Equal(2f * speed, bomber.thisNavMeshAgent.speed);

        for (int frame = 0; frame < 60 * 3 && bomber.thisUnit.isAlive; frame++)
            FrameLoop.Step();
        Assert.False(bomber.thisUnit.isAlive, "the bomber died in its own blast");
        Assert.True(UtilityFunctions.Dist2D(bomber.transform.position, player.transform.position) < 2.5f);
        // These two frames let the spawned blast burst and deal its 50 to the player within radius
        // 4.
        FrameLoop.Run(2);
        Assert.Equal(health - 50f, AIRig.Health(player.thisUnit));
    }

    [Fact]
    public void BomberKilledWhileLitStillBlowsUpThroughBomberDeath()
    {
        AIRig.Systems();
        Blast();
        // At distance 5 the player is already inside the 6 trigger range, so the 0.5 s channel
        // finishes within the 0.7 s run.
        PlayerSystem player = Rigs.Player(new Vector3(5f, 0f, 0f));
        AIAgent bomber = Bomber(Vector3.zero);
        FrameLoop.RunSeconds(0.7f);
        Assert.True(bomber.HasStatus(UnitStatusAttrib.Suicide));
        // Health is read after lighting, so only the burst's damage is compared.
        float health = AIRig.Health(player.thisUnit);

        DamageSystem.UnitDamageTarget(player.thisUnit, bomber.thisUnit, DamageType.Direct, 1000f, 0f, bomber.transform.position);
        Assert.True(bomber.GetComponent<BomberDeath>().enabled);
        // At 0.3 s, which is before BomberDeath's 0.5 s delay, there is no damage yet; by 0.7 s
        // the burst has landed.
        FrameLoop.RunSeconds(0.3f);
        Assert.Equal(health, AIRig.Health(player.thisUnit));
        FrameLoop.RunSeconds(0.4f);

        Assert.Equal(health - 50f, AIRig.Health(player.thisUnit));
        Assert.False(bomber.GetComponent<BomberDeath>().enabled, "it bursts once");
    }
}
