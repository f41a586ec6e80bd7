/*
 * Each test builds a fresh scene with AIRig.Systems, places a player through Rigs.Player and a
 * creep through AIRig.Creep, then advances time with FrameLoop and checks the outcome. Most creeps
 * get a melee attack from AIRig.Melee in the setup callback, while the wander test picks an AiType
 * instead. Outcomes are read from targetUnit, currentCommand and currentTask, from the player's
 * health through AIRig.Health, and from UtilityFunctions.Dist2D distances.
 */
using System.Collections.Generic;
using BT;
using UnityEngine;
using Xunit;

/// <summary>
/// A1: AIAgent runs the tree AIFactory built for its command each frame: it senses enemies within
/// seekRange, chases and attacks them with its skills, walks patrols and orders, and stands still
/// while paused.
/// </summary>
public class AIAgentTests : GameTest
{
    static float Dist(Component a, Component b)
    {
        return UtilityFunctions.Dist2D(a.transform.position, b.transform.position);
    }

    [Fact]
    public void AttackMoveUnitChasesAnEnemyInsideSeekRangeAndAttacksIt()
    {
        AIRig.Systems();
        // The player starts 12 from the creep, inside seekRange as this test needs; the march
        // toward z 30 only takes the creep farther from it, so the creep must turn aside to chase.
        PlayerSystem player = Rigs.Player(new Vector3(12f, 0f, 0f));
        AIAgent creep = AIRig.Creep(Vector3.zero, setup: go => AIRig.Melee(go));
        FrameLoop.Step();
        float health = AIRig.Health(player.thisUnit);

        creep.IssueCommand(AiCommand.AttackMove, new Vector3(0f, 0f, 30f));
        FrameLoop.RunSeconds(5f);

        Assert.Same(player.thisUnit, creep.targetUnit);
        Assert.True(Dist(creep, player) < 2.5f, "the creep closed in on the player");
        Assert.True(AIRig.Health(player.thisUnit) <= health - 20f, "and hit it with its attack");
    }

    [Fact]
    public void AttackMoveUnitPassesAnEnemyOutsideSeekRangeBy()
    {
        AIRig.Systems();
        PlayerSystem player = Rigs.Player(new Vector3(17f, 0f, 0f));
        AIAgent creep = AIRig.Creep(Vector3.zero, setup: go => AIRig.Melee(go));
        FrameLoop.Step();
        float health = AIRig.Health(player.thisUnit);

        // The player starts 17 away, outside seekRange, and the point at z -6 lies away from it,
        // so the creep is never nearer than 17: sqrt(17² + z²) ≥ 17.
        creep.IssueCommand(AiCommand.AttackMove, new Vector3(0f, 0f, -6f));
        FrameLoop.RunSeconds(4f);

        Assert.Null(creep.targetUnit);
        Assert.Equal(health, AIRig.Health(player.thisUnit));
        // It walked to its point, and on arrival the order became Stay.
        Assert.True(UtilityFunctions.Dist2D(creep.transform.position, new Vector3(0f, 0f, -6f)) < 1.5f);
        Assert.Equal(AiCommand.Stay, creep.currentCommand);
    }

    [Fact]
    public void PatrolWalksItsWaypointsInTurnAndStartsOver()
    {
        AIRig.Systems();
        AIAgent creep = AIRig.Creep(Vector3.zero, setup: go => AIRig.Melee(go));
        FrameLoop.Step();
        var waypoints = new List<Vector3> { new Vector3(0f, 0f, 5f), new Vector3(5f, 0f, 5f) };

        creep.IssueCommand(AiCommand.Patrol, waypoints);
        var reached = new List<int>();
        // Over 540 steps, a waypoint index is recorded when the creep is within 1.2 of it and it
        // differs from the last index recorded. Lingering at a point therefore records it once,
        // and the list shows the order of visits.
        for (int frame = 0; frame < 60 * 9; frame++)
        {
            FrameLoop.Step();
            for (int i = 0; i < waypoints.Count; i++)
                if (UtilityFunctions.Dist2D(creep.transform.position, waypoints[i]) < 1.2f && (reached.Count == 0 || reached[reached.Count - 1] != i))
                    reached.Add(i);
        }

        // The sequence 0, 1, 0, 1 shows the creep goes back to the first waypoint after the last
        // instead of stopping.
        Assert.Equal(new[] { 0, 1, 0, 1 }, reached.GetRange(0, 4));
        Assert.Equal(AiCommand.Patrol, creep.currentCommand);
    }

    [Fact]
    public void IssueCommandSwitchesTheTreeAndStopsTheSkillThatWasChanneling()
    {
        AIRig.Systems();
        PlayerSystem player = Rigs.Player(new Vector3(1.5f, 0f, 0f));
        NormalAttack attack = null;
        AIAgent creep = AIRig.Creep(Vector3.zero, setup: go => attack = AIRig.Melee(go));
        // The two are 1.5 apart, so three steps are enough for the attack to be channeling before
        // the command changes.
        FrameLoop.Run(3);
        Assert.True(attack.IsSkillChanneling(), "the creep swings at the player next to it");
        Assert.IsType<Stay>(creep.currentTask);

        creep.IssueCommand(AiCommand.ForcedMove, new Vector3(-8f, 0f, 0f));

        // No frame runs between IssueCommand and these checks, so the call itself must replace the
        // task and end the channel.
        Assert.IsType<ForcedMoveToPoint>(creep.currentTask);
        Assert.False(attack.IsSkillChanneling());
        float health = AIRig.Health(player.thisUnit);
        // Bounded at 240 steps, and it ends as soon as the order is no longer ForcedMove.
        for (int frame = 0; frame < 60 * 4 && creep.currentCommand == AiCommand.ForcedMove; frame++)
            FrameLoop.Step();
        // A forced move ignores the enemy beside it; on arrival the order falls back to Stay.
        Assert.Equal(health, AIRig.Health(player.thisUnit));
        Assert.True(UtilityFunctions.Dist2D(creep.transform.position, new Vector3(-8f, 0f, 0f)) < 1.5f);
        Assert.Equal(AiCommand.Stay, creep.currentCommand);
        Assert.IsType<Stay>(creep.currentTask);
    }

    [Fact]
    public void PausedUnitStandsStillAndGoesOnWhenUnpaused()
    {
        AIRig.Systems();
        PlayerSystem player = Rigs.Player(new Vector3(10f, 0f, 0f));
        AIAgent creep = AIRig.Creep(Vector3.zero, setup: go => AIRig.Melee(go));
        FrameLoop.RunSeconds(1f);
        Assert.Same(player.thisUnit, creep.targetUnit);

        UnitManger.instance.PauseAllUnit(true);
        // One step runs after pausing before the position is recorded; any movement over the next
        // 3 s then fails the exact comparison.
        FrameLoop.Step();
        Vector3 held = creep.transform.position;
        FrameLoop.RunSeconds(3f);
        Assert.Equal(held, creep.transform.position);
        // Either state passes because the animator may still be crossing into Idle.
        Assert.True(creep.bIsAnimStatePlaying(AiAnimState.Idle) || creep.bIsNextAnimState(AiAnimState.Idle));

        UnitManger.instance.PauseAllUnit(false);
        float health = AIRig.Health(player.thisUnit);
        FrameLoop.RunSeconds(3f);
        Assert.True(Dist(creep, player) < 2.5f);
        Assert.True(AIRig.Health(player.thisUnit) < health);
    }

    [Theory]
    [InlineData(AiType.Wander)]
    [InlineData(AiType.ImaizumiKagerou)]
    public void WanderUnitBacksOffFromAnEnemyTooCloseThenWalksAboutItAtWanderRange(AiType type)
    {
        AIRig.Systems();
        PlayerSystem player = Rigs.Player(new Vector3(2f, 0f, 0f));
        AIAgent creep = AIRig.Creep(Vector3.zero, type);

        // 1 apart at the edges: it backs straight off until past fleeRange.
        FrameLoop.RunSeconds(0.3f);
        Assert.True(creep.GetRealDistToTarget() > 1.5f, "it backed off");
        // Up to 120 more steps for the creep to get beyond fleeRange; the assert after the loop
        // fails if it never does.
        for (int frame = 0; frame < 60 * 2 && creep.GetRealDistToTarget() <= creep.fleeRange; frame++)
            FrameLoop.Step();
        Assert.True(creep.GetRealDistToTarget() > creep.fleeRange);

        float nearest = float.MaxValue, farthest = 0f, walked = 0f;
        for (int frame = 0; frame < 60 * 4; frame++)
        {
            Vector3 before = creep.transform.position;
            FrameLoop.Step();
            walked += Vector3.Distance(before, creep.transform.position);
            nearest = Mathf.Min(nearest, creep.GetRealDistToTarget());
            farthest = Mathf.Max(farthest, creep.GetRealDistToTarget());
        }
        // It keeps walking about the player between fleeRange and wanderRange, never closing in.
        Assert.True(nearest > creep.fleeRange - 0.5f && farthest < creep.wanderRange + 1f, nearest + " to " + farthest);
        // More than 5 units walked in 240 steps rules out a creep that just stands at a fitting
        // distance; the line above allows 0.5 of slack below fleeRange and 1 above wanderRange.
        Assert.True(walked > 5f);
    }
}
