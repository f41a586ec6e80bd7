/*
 * Builds, for one agent, a table from each AiCommand to its own behaviour-tree Task, which AIAgent
 * fills in Awake and then reads when it switches commands. The agent's aiType picks a concrete
 * factory. The abstract base gives a default task for each command through virtual create methods,
 * and each subclass overrides only the commands it changes. CreateTable and CreateList call those
 * virtual methods, so they pick up the overrides without further code. Every create call builds a
 * new task around the agent passed in, so no two agents share a task instance.
 */
using System.Collections.Generic;
using UnityEngine;
using BT;

public static class AIFactory
{
    public static Dictionary<AiCommand, Task> CreateTableByType(AIAgent agent)
    {
        // An unknown aiType is only logged; factory stays null and CreateTable throws.
        CommandFactory factory = null;
        // aiType is read only when this runs, and AIAgent calls it from Awake, so a table that is
        // already built keeps its tasks if aiType changes afterwards.
        switch (agent.aiType)
        {
            case AiType.Normal:
                factory = new NormalThinkFactory();
                break;
            case AiType.Wander:
                factory = new WanderThinkFactory();
                break;
            case AiType.Suicide:
                factory = new SuicideThinkFactory();
                break;
            case AiType.ImaizumiKagerou:
                factory = new ImaizumiThinkFactory();
                break;
            default:
                Debug.Log("aiType Error");
                break;
        }
        // CreateTable is not virtual, so a subclass can change the table only through the create
        // methods it overrides.
        return factory.CreateTable(agent);
    }
}

namespace BT
{
    /// <summary>
    /// AI Tasks工厂
    /// </summary>
    public abstract class CommandFactory
    {
        /// <summary>
        /// Being protected, this constructor lets only subclasses be created, each choosing its own
        /// set of overrides.
        /// </summary>
        protected CommandFactory()
        {

        }

        /// <summary>
        /// Default tasks for each command; subclasses override the ones their AI type changes.
        /// </summary>
        public virtual Task CreateAttackMove(AIAgent agent)
        {
            return new AttackMove(agent);
        }

        public virtual Task CreateHold(AIAgent agent)
        {
            return new Hold(agent);
        }

        public virtual Task CreateStay(AIAgent agent)
        {
            return new Stay(agent);
        }

        public virtual Task CreatePatrol(AIAgent agent)
        {
            return new Patrol(agent);
        }

        public virtual Task CreateFollow(AIAgent agent)
        {
            return new Follow(agent);
        }

        public virtual Task CreateForcedMove(AIAgent agent)
        {
            return new ForcedMoveToPoint(agent);
        }

        public virtual Task CreateAttackTarget(AIAgent agent)
        {
            return new AttackTarget(agent);
        }

        public virtual Task CreateForceMoveAlongPath(AIAgent agent)
        {
            return new ForceMoveAlongPath(agent);
        }

        /// <summary>
        /// Holds no ForceMoveAlongPath task, unlike CreateTable.
        /// </summary>
        public List<Task> CreateList(AIAgent agent)
        {
            var ret = new List<Task>();
            ret.Add(CreateAttackMove(agent));
            ret.Add(CreateHold(agent));
            ret.Add(CreateStay(agent));
            ret.Add(CreatePatrol(agent));
            ret.Add(CreateFollow(agent));
            ret.Add(CreateForcedMove(agent));
            ret.Add(CreateAttackTarget(agent));
            return ret;
        }

        /// <summary>
        /// One fresh task per command for this agent; every AiCommand used by IssueCommand must be
        /// a key or the lookup throws.
        /// </summary>
        public Dictionary<AiCommand, Task> CreateTable(AIAgent agent)
        {
            // Dictionary.Add throws on a repeated key, so each command must be added exactly once.
            // For example, with a WanderThinkFactory the Patrol key holds a WanderPatrol, and the
            // Hold key holds the default Hold.
            var ret = new Dictionary<AiCommand, Task>();
            ret.Add(AiCommand.AttackMove, CreateAttackMove(agent));
            ret.Add(AiCommand.Hold, CreateHold(agent));
            ret.Add(AiCommand.Stay, CreateStay(agent));
            ret.Add(AiCommand.Patrol, CreatePatrol(agent));
            ret.Add(AiCommand.Follow, CreateFollow(agent));
            ret.Add(AiCommand.ForcedMove, CreateForcedMove(agent));
            ret.Add(AiCommand.AttackTarget, CreateAttackTarget(agent));
            ret.Add(AiCommand.ForceMoveAlongPath, CreateForceMoveAlongPath(agent));

            return ret;
        }
    }

    /// <summary>
    /// Uses every default task.
    /// </summary>
    public class NormalThinkFactory : CommandFactory
    {
        public NormalThinkFactory()
        {

        }
    }

    /// <summary>
    /// Replaces attack-move, attack-target, stay and patrol; hold, follow and forced moves stay
    /// default.
    /// </summary>
    public class WanderThinkFactory : CommandFactory
    {
        public WanderThinkFactory() : base()
        {

        }

        public override Task CreateAttackMove(AIAgent agent)
        {
            return new WanderAttackMove(agent);
        }

        public override Task CreateAttackTarget(AIAgent agent)
        {
            return new WanderAttackTarget(agent);
        }

        public override Task CreateStay(AIAgent agent)
        {
            return new WanderStay(agent);
        }

        public override Task CreatePatrol(AIAgent agent)
        {
            return new WanderPatrol(agent);
        }
    }
    /// <summary>
    /// Overrides the same four commands as the wander factory, namely attack-move, attack-target,
    /// stay and patrol, with suicide variants. Hold, follow and both forced moves keep the default
    /// tasks.
    /// </summary>
    public class SuicideThinkFactory : CommandFactory
    {
        public SuicideThinkFactory() : base()
        {

        }
        public override Task CreateAttackMove(AIAgent agent)
        {
            return new SuicideAttackMove(agent);
        }

        public override Task CreateAttackTarget(AIAgent agent)
        {
            return new SuicideAttackTarget(agent);
        }

        public override Task CreateStay(AIAgent agent)
        {
            return new SuicideStay(agent);
        }

        public override Task CreatePatrol(AIAgent agent)
        {
            return new SuicidePatrol(agent);
        }
    }
    /// <summary>
    /// Overrides the same four commands (attack-move, attack-target, stay and patrol) with its own
    /// variants. Hold, follow, forced move and path move come from the base defaults.
    /// </summary>
    public class ImaizumiThinkFactory : CommandFactory
    {
        public ImaizumiThinkFactory() : base() { }
        public override Task CreateAttackMove(AIAgent agent)
        {
            return new ImaizumiAttackMove(agent);
        }

        public override Task CreateAttackTarget(AIAgent agent)
        {
            return new ImaizumiAttackTarget(agent);
        }

        public override Task CreateStay(AIAgent agent)
        {
            return new ImaizumiStay(agent);
        }

        public override Task CreatePatrol(AIAgent agent)
        {
            return new ImaizumiPatrol(agent);
        }
    }
}
