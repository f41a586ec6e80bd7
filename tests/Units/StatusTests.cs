using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StatusTests : GameTest
{
    /// <summary>U2: each status, added to a creep as bullets and skills add it, shows its effect
    /// at once and undoes it when its time is up.</summary>
    [Theory]
    [InlineData("Stun")]
    [InlineData("Freeze")]
    [InlineData("Slow")]
    [InlineData("Crazy")]
    [InlineData("Knockback")]
    [InlineData("Poison")]
    [InlineData("PulledIn")]
    public void EachStatusAppliesAndWearsOff(string kind)
    {
        AIAgent agent = Creep();
        Unit unit = agent.thisUnit;
        float speed = agent.thisNavMeshAgent.speed;
        UnitStatus status;
        UnitStatusAttrib attrib;
        Func<bool> on, off = () => true;
        switch (kind)
        {
            case "Stun":
                status = new StunStatus(unit, 0.5f);
                attrib = UnitStatusAttrib.Stun;
                on = () => Shown(EffectType.Stunned, unit.attachPoints.overhead);
                off = () => !Shown(EffectType.Stunned, unit.attachPoints.overhead);
                break;
            case "Freeze":
                status = new FreezeStatus(unit, 0.5f, null);
                attrib = UnitStatusAttrib.Immobile;
                on = () => agent.thisAnimator.speed == 0f && Shown(EffectType.Freezed, unit.attachPoints.chest);
                off = () => agent.thisAnimator.speed == 1f && !Shown(EffectType.Freezed, unit.attachPoints.chest);
                break;
            case "Slow":
                status = new SlowStatus(unit, 0.5f, 0.5f, Color.cyan, null);
                attrib = UnitStatusAttrib.Slow;
                on = () => agent.thisNavMeshAgent.speed == speed * 0.5f;
                off = () => agent.thisNavMeshAgent.speed == speed;
                break;
            case "Crazy":
                status = new CrazyStatus(unit, 0.5f, null);
                attrib = UnitStatusAttrib.Crazy;
                on = () => Shown(EffectType.Crazy, unit.attachPoints.overhead);
                off = () => !Shown(EffectType.Crazy, unit.attachPoints.overhead);
                break;
            case "Knockback":
                status = new KnockbackStatus(unit, 5f, 0f, Vector3.back, 0.5f);
                attrib = UnitStatusAttrib.Mobile;
                on = () => !agent.thisNavMeshAgent.enabled && unit.transform.position.z < 4.9f;
                off = () => agent.thisNavMeshAgent.enabled;
                break;
            case "Poison":
                status = new PoisonStatus(unit, 0.5f, null, 10f, Color.green);
                attrib = UnitStatusAttrib.Poison;
                on = () => unit.GetDp() < unit.maxDp;
                break;
            default:
                status = new PulledIn(unit, 0.5f, Vector3.zero, 2f, false, null);
                attrib = UnitStatusAttrib.Push;
                on = () => unit.transform.position.z < 4.9f;
                break;
        }

        unit.AddStatus(status);
        FrameLoop.Run(5);
        Assert.True(unit.IsUnderEffectOf(attrib));
        Assert.True(on());

        FrameLoop.RunSeconds(1f);
        Assert.False(unit.IsUnderEffectOf(attrib));
        Assert.Empty(unit.StatusManager.allStatuses);
        Assert.True(off());
    }

    /// <summary>A frozen creep with a target neither walks nor runs its task until the freeze ends.</summary>
    [Fact]
    public void FrozenCreepWithATargetStaysWhereItIs()
    {
        AIRig.Systems();
        Rigs.Player(new Vector3(8f, 0f, 0f));
        AIAgent agent = AIRig.Creep(Vector3.zero, setup: go => AIRig.Melee(go));
        FrameLoop.Step();
        agent.IssueCommand(AiCommand.AttackMove, new Vector3(0f, 0f, 30f));
        agent.thisUnit.AddStatus(new FreezeStatus(agent.thisUnit, 0.8f, null));

        FrameLoop.Step();
        Vector3 frozenAt = agent.transform.position;
        FrameLoop.RunSeconds(0.7f);
        Assert.Equal(frozenAt, agent.transform.position);
        FrameLoop.RunSeconds(1f);
        Assert.True(Vector3.Distance(frozenAt, agent.transform.position) > 1f);
    }

    /// <summary>The same status again restarts its time instead of adding a second one.</summary>
    [Fact]
    public void SecondApplicationRefreshesInsteadOfStacking()
    {
        Unit unit = Creep().thisUnit;
        unit.AddStatus(new StunStatus(unit, 1f));
        FrameLoop.RunSeconds(0.6f);
        unit.AddStatus(new StunStatus(unit, 1f));

        Assert.Single(unit.StatusManager.allStatuses);
        Assert.Equal(1f, unit.StatusManager.allStatuses.First.Value.GetTimeLeft(), 3);
        FrameLoop.RunSeconds(0.7f);
        Assert.True(unit.IsUnderEffectOf(UnitStatusAttrib.Stun));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Effect>(), e => e.effectType == EffectType.Stunned);
        FrameLoop.RunSeconds(0.4f);
        Assert.False(unit.IsUnderEffectOf(UnitStatusAttrib.Stun));
    }

    /// <summary>A shorter repeat of a running freeze, slow, poison or crazy leaves the longer time running.</summary>
    [Theory]
    [InlineData("Freeze")]
    [InlineData("Crazy")]
    [InlineData("Slow")]
    [InlineData("Poison")]
    public void ShorterRepeatKeepsTheLongerTime(string kind)
    {
        Unit unit = Creep().thisUnit;
        Func<float, UnitStatus> make = d => kind == "Freeze" ? new FreezeStatus(unit, d, null)
            : kind == "Slow" ? new SlowStatus(unit, d, 0.5f, Color.cyan, null)
            : kind == "Crazy" ? new CrazyStatus(unit, d, null)
            : new PoisonStatus(unit, d, null, 10f, Color.green);
        unit.AddStatus(make(2f));
        FrameLoop.RunSeconds(0.5f);
        unit.AddStatus(make(0.5f));
        FrameLoop.RunSeconds(1f);
        Assert.Single(unit.StatusManager.allStatuses);
    }

    /// <summary>A flat knockback that refreshes an upward one still lets the unit back onto the
    /// ground when it ends.</summary>
    [Fact]
    public void FlatKnockbackOverAnUpwardOneEndsOnTheGround()
    {
        AIRig.Ground();
        Unit unit = Creep().thisUnit;
        unit.AddStatus(new KnockbackStatus(unit, 2f, 5f, Vector3.back, 0.5f));
        FrameLoop.RunSeconds(0.2f);
        unit.AddStatus(new KnockbackStatus(unit, 2f, 0f, Vector3.back, 0.5f));
        FrameLoop.RunSeconds(1f);
        Assert.Empty(unit.StatusManager.allStatuses);
        Assert.Equal(0f, unit.transform.position.y, 3);
    }

    /// <summary>While the units are paused their statuses hold still (no time, no poison) and no
    /// new one is taken; on unpause they run out, each in its turn.</summary>
    [Fact]
    public void PauseStopsStatusesTicking()
    {
        Unit unit = Creep().thisUnit;
        unit.AddStatus(new StunStatus(unit, 0.5f));
        unit.AddStatus(new PoisonStatus(unit, 0.5f, null, 10f, Color.green));
        FrameLoop.Step();
        float dp = unit.GetDp();

        UnitManger.instance.PauseAllUnit(true);
        unit.AddStatus(new SlowStatus(unit, 0.5f, 0.5f, Color.cyan, null));
        FrameLoop.RunSeconds(1f);
        Assert.True(unit.IsUnderEffectOf(UnitStatusAttrib.Stun));
        Assert.False(unit.IsUnderEffectOf(UnitStatusAttrib.Slow));
        Assert.Equal(dp, unit.GetDp());

        UnitManger.instance.PauseAllUnit(false);
        for (int i = 0; i < 60 && unit.IsUnderEffectOf(UnitStatusAttrib.Stun); i++) FrameLoop.Step();
        // The poison behind the stun, as long as it, ends in the same frame.
        Assert.Empty(unit.StatusManager.allStatuses);
        Assert.True(unit.GetDp() < dp);
    }

    static AIAgent Creep()
    {
        Rigs.Systems();
        AIAgent agent = Rigs.Enemy(new Vector3(0f, 0f, 5f));
        FrameLoop.Step();
        return agent;
    }

    // An effect of that type is showing, following the given attach point.
    static bool Shown(EffectType type, Transform target)
    {
        return UnityEngine.Object.FindObjectsOfType<Effect>().Any(e => e.effectType == type && e.attachToTarget == target);
    }
}
