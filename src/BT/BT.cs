/*
 * Builds and runs behavior trees that drive an AIAgent, where each node's Update returns a
 * TaskStatus. The composites Selector and Sequence tick their children in list order, and
 * Decorator subclasses wrap one child to reshape its status or gate it on time, distance,
 * animation or target. Leaf tasks and Condition subclasses call straight into the agent for
 * movement, animation, skills and commands. Prebuilt trees such as AttackMove, Patrol and Stay are
 * put together in constructors, mostly as skill channelling and skill use first, then chasing or
 * wandering, then moving or idling. Selectors record the child that last ran in lastTask and raise
 * a clean flag on the agent's currentTask when that child changes, so a later CleanUp can walk the
 * previously active branch and reset it.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections.Generic;

namespace BT
{
    /// <summary>
    /// Basic node
    /// </summary>
    public class Task
    {
        /// <summary>
        /// Every leaf call goes through this unit. Decorator constructors leave it null, so
        /// decorators that query the agent assign it themselves.
        /// </summary>
        public AIAgent agent;          // unit to control
        /// <summary>
        /// Composites tick children in index order, so for a Selector a lower index means higher
        /// priority.
        /// </summary>
        public List<Task> children;    // child nodes
        /// <summary>
        /// Index into children of the child evaluated most recently; Clean follows it down the
        /// tree. It stays 0 until a composite updates it, so cleaning a node that never ran resets
        /// its first child.
        /// </summary>
        public int lastTask;           // last interrupted/updated node index
        /// <summary>
        /// Set by SetCleanFlag. CleanUp acts only while it is true and clears it afterwards; on a
        /// node with no children the flag stays set.
        /// </summary>
        private bool bHasInterrupted;  // flag for clean uo

        /// <summary>
        /// Run by the base Reset. It holds one callback at a time.
        /// </summary>
        private System.Action OnReset;

        #region Constructors

        /// <summary>
        /// Leaves agent null; Decorator relies on this constructor.
        /// </summary>
        public Task()
        {
            children = new List<Task>();
            lastTask = 0;
            this.bHasInterrupted = false;
        }

        public Task(AIAgent agent)
        {
            children = new List<Task>();
            this.agent = agent;
            lastTask = 0;
            this.bHasInterrupted = false;
        }
        #endregion

        public void AddSubTask(Task task)
        {
            children.Add(task);
        }

        /// <summary>
        /// Resets the previously active branch only if a Selector flagged this node since the last
        /// cleanup, then lowers the flag.
        /// </summary>
        public void CleanUp()
        {
            if(children.Count > 0 && bHasInterrupted)
            {
                Clean();
                bHasInterrupted = false;
            }
        }

        /// <summary>
        /// Same as CleanUp but ignores the flag, so the last active branch is always reset when
        /// there are children.
        /// </summary>
        public void ForcedCleanUp()
        {
            if (children.Count > 0)
            {
                Clean();
                bHasInterrupted = false;
            }
        }

        /// <summary>
        /// Cleaning up everything
        /// </summary>
        public void Clean()
        {
            // The child at lastTask is cleaned before it is reset, so resets run bottom-up along
            // the chain of lastTask indices. This node's own Reset is not called, and siblings off
            // that path are untouched.
            if (children.Count > 0)
            {
                children[lastTask].Clean();
                children[lastTask].Reset();
            }
        }

        public void SetCleanFlag()
        {
            bHasInterrupted = true;
        }
        /// <summary>
        /// Override when adding new node function or member variable
        /// </summary>
        public virtual void Reset()
        {
            // The base reset only runs the registered callback and does not reach the children.
            // Nodes with per-run state (timers, chosen directions, run-once flags) override it,
            // and Wander forwards it to its children explicitly.
            if (OnReset != null)
                OnReset();
        }

        /// <summary>
        /// Main update flow
        /// </summary>
        /// <returns>TaskStatus enum state</returns>
        public virtual TaskStatus Update()
        {
            // A bare Task is a leaf that does nothing and always succeeds.
            return TaskStatus.Success;
        }

        public void AddResetFunction(System.Action resetAction)
        {
            // Assignment replaces any earlier callback instead of chaining it.
            OnReset = resetAction;
        }
    }

    /// <summary>
    /// Order 일치할때까지 자식 순회(만약 있으면 interrupt 예외처리)
    /// </summary>
    public class Selector: Task
    {
        public Selector(AIAgent agent) : base(agent) { }

        public override TaskStatus Update()
        {
            // Returns the status of the first child that does not fail. Example: children A, B, C
            // with lastTask 0; A fails and B returns Running, so the clean flag is raised,
            // lastTask becomes 1 and Running is returned. With no children, or when every child
            // fails, the result is Failure and lastTask is unchanged.
            TaskStatus nodeResult = TaskStatus.Failure;

            for (int i = 0; i < children.Count; i++)
            {
                nodeResult = children[i].Update();

                if(nodeResult != TaskStatus.Failure)
                {
                    if(lastTask != i)
                    {
                        // The flag goes to agent.currentTask rather than to this node, so the
                        // clean flag is raised on whichever tree the agent holds there when this
                        // selector switches branch.
                        agent.currentTask.SetCleanFlag();
                    }

                    lastTask = i;

                    // Complete breaks out of the loop and is returned unchanged, so it passes up
                    // through nested selectors. Every other non-Failure status is returned at
                    // once.
                    if (nodeResult == TaskStatus.Complete)
                        break;
                    return nodeResult;
                }
            }

            return nodeResult;
        }
    }

    /// <summary>
    /// every child has to succeed for this to success
    /// </summary>
    public class Sequence : Task
    {
        public Sequence(AIAgent agent) : base(agent) { }

        public override TaskStatus Update()
        {
            // Children must succeed in order. Example: A Success, then B Running gives Running
            // with lastTask 1; on the next tick A is evaluated again before B. An empty list gives
            // Success.
            TaskStatus nodeResult = TaskStatus.Success;

            // Go through all task and update if one fails return failure
            for (int i = 0; i < children.Count; i++)
            {
                nodeResult = children[i].Update();
                // Ends as the index of the last child evaluated this tick, whatever its status.
                lastTask = i;

                // Complete break
                if (nodeResult == TaskStatus.Complete)
                {
                    // Complete skips the remaining children, but the sequence then reports Success
                    // rather than Complete.
                    break;
                }
                // Failure return
                else if (nodeResult == TaskStatus.Failure)
                {
                    return TaskStatus.Failure;
                }
                    // Running return here so reevaluation not needed.
                else if (nodeResult != TaskStatus.Success)
                {
                    // Running, or any status other than the three handled above, is returned at
                    // once, so later children wait for the next tick.
                    return nodeResult;
                }
            }

            return TaskStatus.Success;
        }
    }

    /// <summary>
    /// adds some functionalities to child nodes(ACTION ONLY)
    /// </summary>
    public abstract class Decorator: Task
    {
        /// <summary>
        /// The wrapped child. Update and Reset forward to it, and because children stays empty,
        /// CleanUp and Clean do nothing on a decorator.
        /// </summary>
        Task task;

        /// <summary>
        /// Chains to the parameterless Task constructor, so agent is null unless the subclass sets
        /// it.
        /// </summary>
        public Decorator(Task task) { this.task = task; }

        public override TaskStatus Update()
        {
            return task.Update();
        }

        public override void Reset()
        {
            task.Reset();
        }
    }

    /// <summary>
    /// Update Node until specified time
    /// </summary>
    public class UntilTime : Decorator
    {
        /// <summary>
        /// Seconds of accumulated delta time before the child is ticked.
        /// </summary>
        float time;
        /// <summary>
        /// Grows by Time.deltaTime each tick. It is set to -1 after the child fires and goes back
        /// to 0 on Reset.
        /// </summary>
        float timer;

        public UntilTime(Task task, float time) : base(task)
        {
            this.time = time;
            timer = 0f;
        }

        public override TaskStatus Update()
        {
            // Example with time 2: Running for about 2 s, then the child ticks once and Success is
            // returned. Success then continues until the timer climbs past -0.1, which takes about
            // 0.9 s. After that it runs for about 2.1 more seconds before the child fires again.
            timer += Time.deltaTime;
            if (timer < -0.1f)
                return TaskStatus.Success;

            if (timer >= time)
            {
                base.Update();
                timer = -1f;
                return TaskStatus.Success;
            }
            else
                return TaskStatus.Running; // Do not Success, just Running
        }

        public override void Reset()
        {
            // The wrapped child is reset first, then the timer restarts from 0.
            base.Reset();
            timer = 0f;
        }
    }

    /// <summary>
    /// Success flow depending on child's status
    /// </summary>
    public class UntilSuccess : Decorator
    {
        public UntilSuccess(Task task) : base(task) { }

        public override TaskStatus Update()
        {
            // Failure and Complete both become Running, so an enclosing Sequence waits here until
            // the child succeeds.
            TaskStatus childStatus = base.Update();

            if (childStatus == TaskStatus.Success)
                return childStatus;
            else
                return TaskStatus.Running;
        }
    }

    public class Inverter : Decorator
    {
        public Inverter(Task task) : base(task) { }

        public override TaskStatus Update()
        {
            // Swaps Success and Failure. Running and Complete pass through unchanged.
            TaskStatus childStatus = base.Update();

            if (childStatus == TaskStatus.Failure)
                return TaskStatus.Success;
            else if (childStatus == TaskStatus.Success)
                return TaskStatus.Failure;
            else
                return childStatus;
        }

    }

    public class Completer : Decorator
    {
        public Completer(Task task) : base(task) { }

        public override TaskStatus Update()
        {
            // Turning Success into Complete makes an enclosing Sequence stop early and report
            // Success, and makes a Selector pass Complete upward.
            TaskStatus childStatus = base.Update();

            if (childStatus == TaskStatus.Success)
                return TaskStatus.Complete;
            else
                return childStatus;
        }
    }

    public class Successor : Decorator
    {
        public Successor(Task task) : base(task) { }

        public override TaskStatus Update()
        {
            // The child's status is discarded, so this node never fails or runs.
            base.Update();
            return TaskStatus.Success;
        }
    }

    public class RunOnceOnly : Decorator
    {
        /// <summary>
        /// True once the child has been ticked; only Reset clears it.
        /// </summary>
        bool hasRun;
        public RunOnceOnly(Task task) : base(task)
        {
            hasRun = false;
        }

        public override TaskStatus Update()
        {
            // The first call returns the child's own status. Later calls report Success without
            // ticking the child, until Reset.
            if (!hasRun)
            {
                hasRun = true;
                return base.Update();
            }

            else
                return TaskStatus.Success;

        }

        public override void Reset()
        {
            // The flag is cleared before the child is reset, so the next Update ticks the child
            // again.
            hasRun = false;
            base.Reset();
        }
    }

    public class AfterAnimTime : Decorator
    {
        float time;

        public AfterAnimTime(Task task, AIAgent agent, float time) : base(task)
        {
            this.agent = agent;
            this.time = time;
        }

        public override TaskStatus Update()
        {
            // Compares the agent's normalized animation time with the threshold. Example with time
            // 0.5: Running while the value is below 0.5, then the child is ticked each call and
            // Success is returned regardless of its result.
            if (agent.GetNormalizedTime() >= time)
            {
                base.Update();
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }
    }

    public class WaitAnimTransition : Task
    {
        AiAnimState target;
        public WaitAnimTransition(AIAgent agent, AiAnimState targetState) : base(agent)
        {
            target = targetState;
        }

        public override TaskStatus Update()
        {
            TaskStatus result = TaskStatus.Running;
            // Success needs the target state to be playing with normalized time at most 1.1. In
            // every other case the result is Running, and this node never fails.
            if(agent.bIsAnimStatePlaying(target))
            {
                if(agent.GetNormalizedTime() <= 1.1f)
                    result = TaskStatus.Success;
            }
                

            return result;
        }


    }

    public class UntilInRange : Decorator
    {
        float range;

        public UntilInRange(Task task, AIAgent agent, float range) : base(task)
        {
            this.agent = agent;
            this.range = range;
        }

        public override TaskStatus Update()
        {
            // The child is ticked only while the target is farther than range. Example with range
            // 3: a distance of 5 ticks the child and returns Running, and a distance of 2.5
            // returns Success without ticking it.
            float distance = agent.GetRealDistToTarget();
            if (distance > range)
            {
                base.Update();
                return TaskStatus.Running;
            }
            else
                return TaskStatus.Success;
        }
    }

    public class UntilOutRange : Decorator
    {
        float range;

        public UntilOutRange(Task task, AIAgent agent, float range) : base(task)
        {
            this.agent = agent;
            this.range = range;
        }

        public override TaskStatus Update()
        {
            // The mirror of UntilInRange: the child is ticked while the target is within range,
            // and Success is returned once the distance exceeds it.
            if (agent.GetRealDistToTarget() <= range)
            {
                base.Update();
                return TaskStatus.Running;
            }
            else
                return TaskStatus.Success;
        }
    }


    public class IfEnemy: Decorator
    {
        public IfEnemy(Task task, AIAgent agent) : base(task)
        {
            this.agent = agent;
        }

        public override TaskStatus Update()
        {
            // Checks only that a target reference exists, so a dead target still lets the child
            // run.
            if(agent.targetUnit != null)
                return base.Update();
            else
                return TaskStatus.Failure;
        }
    }

    public class IfNoEnemy : Decorator
    {
        public IfNoEnemy(Task task, AIAgent agent) : base(task)
        {
            this.agent = agent;
        }

        public override TaskStatus Update()
        {
            // The child runs when there is no target or the target is dead. A live target gives
            // Failure.
            if (agent.targetUnit == null)
                return base.Update();
            else if (agent.targetUnit.isAlive)
                return TaskStatus.Failure;
            else
                return base.Update();
        }
    }


    /// <summary>
    /// Specific Tree Structure
    /// each skill -> chase -> move
    /// </summary>
    public class AttackMove : Selector
    {
        public AttackMove(AIAgent agent) : base(agent)
        {
            // Each channelling check sits before its skill use, so a skill that is still
            // channelling makes the selector return Success and hold there instead of moving on.
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));

            AddSubTask(new IsSkillChanneling(agent, 1));
            AddSubTask(new UseConditionedSkill(agent, 1));

            AddSubTask(new IsSkillChanneling(agent, 2));
            AddSubTask(new UseConditionedSkill(agent, 2));
            // Catches channelling on any skill index, including ones past 2, so movement below
            // never interrupts a cast.
            AddSubTask(new AnySkillChanneling(agent));
            // forceChase false keeps the IsInRange check on chaseRange, so only nearby enemies are
            // chased.
            AddSubTask(new Chase(agent, false));

            // MoveToPoint reports Running while walking. Its Success on arrival is inverted to
            // Failure, which falls through to issuing the Stay command.
            AddSubTask(new Inverter(new MoveToPoint(agent)));
            AddSubTask(new ChangeCommand(agent, AiCommand.Stay));
        }

    }

    public class WanderAttackMove : Selector
    {
        public WanderAttackMove(AIAgent agent) : base(agent)
        {
            // Same priorities as AttackMove, except that WanderSelector (flee, wander, chase)
            // replaces the plain Chase.
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));

            AddSubTask(new IsSkillChanneling(agent, 1));
            AddSubTask(new UseConditionedSkill(agent, 1));

            AddSubTask(new IsSkillChanneling(agent, 2));
            AddSubTask(new UseConditionedSkill(agent, 2));
            AddSubTask(new AnySkillChanneling(agent));

            AddSubTask(new WanderSelector(agent, false));

            AddSubTask(new Inverter(new MoveToPoint(agent)));
            AddSubTask(new ChangeCommand(agent, AiCommand.Stay));
        }

    }

    public class AttackTarget : Selector
    {
        public AttackTarget(AIAgent agent) : base(agent)
        {
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));

            AddSubTask(new IsSkillChanneling(agent, 1));
            AddSubTask(new UseConditionedSkill(agent, 1));

            AddSubTask(new IsSkillChanneling(agent, 2));
            AddSubTask(new UseConditionedSkill(agent, 2));
            AddSubTask(new AnySkillChanneling(agent));
            // forceChase true chases without a range check. There is no move-to-point step, so
            // losing a live target falls straight to Stay.
            AddSubTask(new Chase(agent, true));

            AddSubTask(new ChangeCommand(agent, AiCommand.Stay));
        }

    }

    public class WanderAttackTarget: Selector
    {
        public WanderAttackTarget(AIAgent agent) : base(agent)
        {
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));

            AddSubTask(new IsSkillChanneling(agent, 1));
            AddSubTask(new UseConditionedSkill(agent, 1));

            AddSubTask(new IsSkillChanneling(agent, 2));
            AddSubTask(new UseConditionedSkill(agent, 2));
            AddSubTask(new AnySkillChanneling(agent));

            // WanderSelector with forceChase true chases at any distance when the target is
            // outside the flee and wander ranges.
            AddSubTask(new WanderSelector(agent, true));
            AddSubTask(new ChangeCommand(agent, AiCommand.Stay));
        }
    }

    public class Chase : Sequence
    {
        public Chase(AIAgent agent, bool forceChase) : base(agent)
        {
            // Fails at once without a live target. The range values are floats read here at
            // construction, so later changes to the agent's fields do not reach this tree.
            AddSubTask(new HasEnemy(agent));
            if(!forceChase)
                AddSubTask(new IsInRange(agent, agent.chaseRange));
            // Running until within minimalChaseRange. Idle then stops the agent, and the sequence
            // succeeds.
            AddSubTask(new MoveToUnit(agent, agent.minimalChaseRange));
            AddSubTask(new Idle(agent));
        }
    }

    public class Wander : Sequence
    {
        public Wander(AIAgent agent) : base(agent)
        {
            AddSubTask(new HasEnemy(agent));
            // Needs a live enemy within wanderRange. MoveAroundUnit always returns Running, so the
            // sequence stays Running while both checks pass.
            AddSubTask(new IsInRange(agent, agent.wanderRange));
            AddSubTask(new MoveAroundUnit(agent));
        }

        public override void Reset()
        {
            // Stops the agent and resets every child, not only lastTask, so MoveAroundUnit picks a
            // new side next time. OnReset is not invoked here.
            agent.StopAgent();
            for (int i = 0; i < children.Count; i++)
                children[i].Reset();
        }
    }

    public class Flee : Sequence
    {
        public Flee(AIAgent agent) : base(agent)
        {
            AddSubTask(new HasEnemy(agent));
            // Applies only while the enemy is within fleeRange; FleeFromUnit then keeps returning
            // Running.
            AddSubTask(new IsInRange(agent, agent.fleeRange));
            AddSubTask(new FleeFromUnit(agent));
        }
    }

    public class Hold : Selector
    {
        public Hold(AIAgent agent) : base(agent)
        {
            // TurnOnKinematic always succeeds, so the inverter always fails. Each tick therefore
            // makes the rigidbody kinematic and carries on to the skill checks.
            AddSubTask(new Inverter(new TurnOnKinematic(agent)));
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));

            AddSubTask(new IsSkillChanneling(agent, 1));
            AddSubTask(new UseConditionedSkill(agent, 1));

            AddSubTask(new IsSkillChanneling(agent, 2));
            AddSubTask(new UseConditionedSkill(agent, 2));
            AddSubTask(new AnySkillChanneling(agent));
            // Fails without a target, which leaves Idle as the fallback.
            AddSubTask(new RotateToTarget(agent));
            AddSubTask(new Idle(agent));
        }

        public override void Reset()
        {
            // Puts the rigidbody back to non-kinematic. Base Reset is not called, so OnReset does
            // not run.
            agent.thisUnit.thisRigidbody.isKinematic = false;
        }
    }

    public class TurnOnKinematic : Task
    {
        public TurnOnKinematic(AIAgent agent) : base(agent)
        {
        }

        public override TaskStatus Update()
        {
            // Writes isKinematic only when it is not already set.
            if(!agent.thisUnit.thisRigidbody.isKinematic)
                agent.thisUnit.thisRigidbody.isKinematic = true;

            return TaskStatus.Success;
        }
    }

    public class Patrol : Selector
    {
        public Patrol(AIAgent agent) : base(agent)
        {
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));

            AddSubTask(new IsSkillChanneling(agent, 1));
            AddSubTask(new UseConditionedSkill(agent, 1));

            AddSubTask(new IsSkillChanneling(agent, 2));
            AddSubTask(new UseConditionedSkill(agent, 2));
            AddSubTask(new AnySkillChanneling(agent));

            // Chasing within chaseRange takes priority over following the patrol path.
            AddSubTask(new Chase(agent, false));

            AddSubTask(new PatrolAlongPath(agent));
        }
    }

    public class WanderPatrol : Selector
    {
        public WanderPatrol(AIAgent agent) : base(agent)
        {
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));

            AddSubTask(new IsSkillChanneling(agent, 1));
            AddSubTask(new UseConditionedSkill(agent, 1));

            AddSubTask(new IsSkillChanneling(agent, 2));
            AddSubTask(new UseConditionedSkill(agent, 2));
            AddSubTask(new AnySkillChanneling(agent));

            // Flee, wander and chase all come before patrolling.
            AddSubTask(new WanderSelector(agent, false));
            AddSubTask(new PatrolAlongPath(agent));
        }
    }

    public class ForceMoveAlongPath: Selector
    {
        public ForceMoveAlongPath(AIAgent agent) : base(agent)
        {
            // MoveAlongPath fails once no next move point is available, which then switches the
            // command to Stay.
            AddSubTask(new MoveAlongPath(agent));
            AddSubTask(new ChangeCommand(agent, AiCommand.Stay));
        }
    }

    public class ForcedMoveToPoint : Selector
    {
        public ForcedMoveToPoint(AIAgent agent) : base(agent)
        {
            // Walks to the target point and issues Stay on arrival, with no skill or chase checks.
            AddSubTask(new Inverter(new MoveToPoint(agent)));
            AddSubTask(new ChangeCommand(agent, AiCommand.Stay));
        }
    }

    public class Stay : Selector
    {
        public Stay(AIAgent agent) : base(agent)
        {
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));

            AddSubTask(new IsSkillChanneling(agent, 1));
            AddSubTask(new UseConditionedSkill(agent, 1));

            AddSubTask(new IsSkillChanneling(agent, 2));
            AddSubTask(new UseConditionedSkill(agent, 2));
            AddSubTask(new AnySkillChanneling(agent));

            // Idle always succeeds, so the selector never reports Failure once it gets here.
            AddSubTask(new Chase(agent, false));
            AddSubTask(new Idle(agent));
        }
    }

    public class WanderStay : Selector
    {
        public WanderStay(AIAgent agent) : base(agent)
        {
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));

            AddSubTask(new IsSkillChanneling(agent, 1));
            AddSubTask(new UseConditionedSkill(agent, 1));

            AddSubTask(new IsSkillChanneling(agent, 2));
            AddSubTask(new UseConditionedSkill(agent, 2));
            AddSubTask(new AnySkillChanneling(agent));

            // Same as Stay, but WanderSelector replaces Chase.
            AddSubTask(new WanderSelector(agent, false));
            AddSubTask(new Idle(agent));

        }
    }

    public class Follow : Selector
    {
        public Follow(AIAgent agent) : base(agent)
        {
            // Walks toward the target unit until within reachThreshold. The inverted Success on
            // arrival falls through to Idle.
            AddSubTask(new Inverter(new MoveToUnit(agent, agent.reachThreshold)));
            AddSubTask(new Idle(agent));
        }
    }

    public class ChangeCommand : Task
    {
        AiCommand cmd;
        object[] args;
        public ChangeCommand(AIAgent agent, AiCommand cmd, params object[] args) : base(agent)
        {
            this.cmd = cmd;
            // Captured once and passed on unchanged each time the node runs.
            this.args = args;
        }

        public override TaskStatus Update()
        {
            // Issues the command on every tick that reaches this node.
            agent.IssueCommand(cmd, args);
            return TaskStatus.Success;
        }
    }

    public class Idle : Task
    {
        public Idle(AIAgent agent) : base(agent)
        {
        }

        public override TaskStatus Update()
        {
            // Stops the agent every tick before looking at the animation.
            agent.StopAgent();

            // Crossfades only if Idle is neither next nor playing, so repeated ticks do not
            // restart the fade.
            if(!agent.bIsNextAnimState(AiAnimState.Idle) && !agent.bIsAnimStatePlaying(AiAnimState.Idle))
                agent.AnimCrossFade(AiAnimState.Idle, agent.crossFadeTime, 0);

            return TaskStatus.Success;
        }
    }

    public class StopNavMeshAgent : Task
    {
        public StopNavMeshAgent(AIAgent agent) : base(agent)
        {
        }

        public override TaskStatus Update()
        {
            agent.StopAgent();

            return TaskStatus.Success;
        }
    }

    public class ResumeNavMeshAgent : Task
    {
        public ResumeNavMeshAgent(AIAgent agent) : base(agent)
        {
        }
        public override TaskStatus Update()
        {
            // Logs on every tick that reaches this node.
            Debug.Log("Agent Resumed");
            agent.ResumeAgent();
            return TaskStatus.Success;
        }
    }

    public class WanderSelector : Selector
    {
        public WanderSelector(AIAgent agent, bool forceChase) : base(agent)
        {
            // Priority by distance. Example with fleeRange 2, wanderRange 5 and forceChase false:
            // at distance 1.5 the agent flees, at 4 it wanders, and at 8 it chases only if 8 is
            // within chaseRange.
            AddSubTask(new Flee(agent));
            AddSubTask(new Wander(agent));
            AddSubTask(new Chase(agent, forceChase));
        }

        public override TaskStatus Update()
        {
            // Adds nothing to the Selector's own Update.
            return base.Update();
        }

        public override void Reset()
        {
            // Runs any OnReset callback, then stops the agent.
            base.Reset();
            agent.StopAgent();
        }
    }

    public class MoveToPoint : Task
    {
        public MoveToPoint(AIAgent agent) : base(agent)
        {
        }

        public override TaskStatus Update()
        {
            // Success within reachThreshold. Otherwise the destination is recomputed on every tick
            // and the node reports Running.
            if(agent.GetRealDistToPoint() <= agent.reachThreshold)
            {
                return TaskStatus.Success;
            }

            else
            {
                agent.ResumeAgent();
                agent.PlayAnimationFaded(AiAnimState.Walk);
                float SqrDistanceFromTarget = UtilityFunctions.SqrDist2D(agent.transform.position, agent.targetPoint);
                Vector3 result = agent.MagicUnitAvoidance(agent.targetPoint, 0, SqrDistanceFromTarget, 0);
                agent.SetDestination(result);
                return TaskStatus.Running;
            }
        }
    }

    public class MoveToUnit :Task
    {
        private float stopDistance;
        public MoveToUnit(AIAgent agent, float stopDistance) : base(agent)
        {
            this.stopDistance = stopDistance;
        }

        public override TaskStatus Update()
        {
            // Success within stopDistance. Otherwise it steers toward the target unit and reports
            // Running.
            if(agent.GetRealDistToTarget() <= stopDistance)
            {
                return TaskStatus.Success;
            }

            else
            {
                agent.ResumeAgent();
                agent.PlayAnimationFaded(AiAnimState.Walk);
                // agent.targetUnit is read directly here, so a target must be set whenever this
                // branch is reached.
                float SqrDistanceFromTarget = UtilityFunctions.SqrDist2D(agent.transform.position, agent.targetUnit.transform.position);
                Vector3 result = agent.MagicUnitAvoidance(agent.targetUnit.transform.position, agent.targetUnit.GetBound(), SqrDistanceFromTarget, agent.minimalChaseRange);
                agent.SetDestination(result);
                return TaskStatus.Running;
            }
        }
    }

    public class MoveAroundUnit : Task
    {
        bool bHasDecided;
        float direction;

        public MoveAroundUnit(AIAgent agent) : base(agent)
        {
            bHasDecided = false;
            direction = 1f;
        }

        public override TaskStatus Update()
        {
            if(!bHasDecided)
            {
                // Random.Range with int arguments excludes the maximum, so it yields 0 or 1, which
                // map to -1 or +1. The side is kept until Reset.
                direction = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
                bHasDecided = true;
            }

            agent.ResumeAgent();
            agent.PlayAnimationFaded(AiAnimState.Walk);
            Vector3 directionFromTarget = (agent.transform.position - agent.targetUnit.transform.position).normalized;
            // The cross product with up gives a horizontal perpendicular. Example: facing away
            // along (1,0,0), the result is (0,0,1), so the agent sidesteps around the target.
            Vector3 orthoDirection = Vector3.Cross(directionFromTarget, Vector3.up);
            // wanderSpeedModifier sets how far ahead the sidestep destination is placed.
            Vector3 unitVectorDest = agent.transform.position + orthoDirection * direction * agent.wanderSpeedModifier;
            float SqrDistanceFromTarget = UtilityFunctions.SqrDist2D(agent.transform.position, agent.targetPoint);
            Vector3 result = agent.MagicUnitAvoidance(unitVectorDest, 0, SqrDistanceFromTarget, 0);
            agent.SetDestination(result);

            return TaskStatus.Running;
        }

        public override void Reset()
        {
            // Clearing the flag makes the next Update pick a side again.
            bHasDecided = false;
        }
    }

    public class PatrolAlongPath: Sequence
    {
        public PatrolAlongPath(AIAgent agent) : base(agent)
        {
            // Because Sequence restarts at child 0, the last waypoint is re-targeted every tick.
            // UntilSuccess holds at Running until it is reached, and the next tick then targets
            // the advanced point.
            AddSubTask(new SetLastWayPointAsTarget(agent));
            AddSubTask(new UntilSuccess(new MoveToPoint(agent)));
            AddSubTask(new NextPatrolPoint(agent));
        }
    }

    public class MoveAlongPath : Sequence
    {
        public MoveAlongPath(AIAgent agent) : base(agent)
        {
            AddSubTask(new SetLastWayPointAsTarget(agent));
            AddSubTask(new UntilSuccess(new MoveToPoint(agent)));
            // Unlike the patrol version, this step can fail when no next point is set, which ends
            // the move.
            AddSubTask(new NextMovePoint(agent));
        }
    }

    public class SetLastWayPointAsTarget : Task
    {
        public SetLastWayPointAsTarget(AIAgent agent) : base(agent)
        {
        }

        public override TaskStatus Update()
        {
            agent.SetLastWayPointAsTarget();
            return TaskStatus.Success;
        }
    }

    public class NextPatrolPoint : Task
    {
        public NextPatrolPoint(AIAgent agent) : base(agent)
        {
        }

        public override TaskStatus Update()
        {
            agent.SetNextPatrolPointAsTarget();
            return TaskStatus.Success;
        }
    }

    public class NextMovePoint : Task
    {
        public NextMovePoint(AIAgent agent) : base(agent)
        {
        }

        public override TaskStatus Update()
        {
            // A false result from the agent maps to Failure.
            if(agent.SetNextMovePointAsTarget())
                return TaskStatus.Success;
            else
                return TaskStatus.Failure;
        }
    }

    public class FleeFromUnit :Task
    {
        public FleeFromUnit(AIAgent agent) : base(agent)
        {
        }

        public override TaskStatus Update()
        {
            agent.ResumeAgent();
            agent.PlayAnimationFaded(AiAnimState.Walk);
            // Example: agent at (0,0,0) and target at (3,0,0) give direction (-1,0,0), so the
            // destination is (-1.5,0,0) before avoidance.
            Vector3 directionToMove = (agent.transform.position - agent.targetUnit.transform.position);
            directionToMove.Normalize();
            float distanceToMove = 1.5f;
            Vector3 unitVectorDest = agent.transform.position + directionToMove * distanceToMove;
            float SqrDistanceFromTarget = UtilityFunctions.SqrDist2D(agent.transform.position, agent.targetPoint);
            Vector3 result = agent.MagicUnitAvoidance(unitVectorDest, 0, SqrDistanceFromTarget, 0);
            agent.SetDestination(result);

            return TaskStatus.Running;
        }

        public override void Reset()
        {
            // Runs only the base reset, so any OnReset callback fires.
            base.Reset();
        }
    }

    public class RotateToTarget : Task
    {
        public RotateToTarget(AIAgent agent) : base(agent)
        {
        }

        public override TaskStatus Update()
        {
            // With no target this fails, so the Hold tree falls through to Idle.
            if (agent.targetUnit == null)
                return TaskStatus.Failure;
            agent.RotateToDirection((agent.targetUnit.transform.position - agent.transform.position).normalized, 1);

            // Same guard as Idle, so the crossfade is not restarted every tick.
            if (!agent.bIsNextAnimState(AiAnimState.Idle) && !agent.bIsAnimStatePlaying(AiAnimState.Idle))
                agent.AnimCrossFade(AiAnimState.Idle, agent.crossFadeTime, 0);

            return TaskStatus.Success;
        }
    }

    public abstract class Condition: Task
    {
        public abstract bool IsCondition();

        public Condition(AIAgent agent) : base(agent)
        {
        }

        public override TaskStatus Update()
        {
            // Maps the check directly to Success or Failure. Conditions never return Running.
            if (IsCondition())
                return TaskStatus.Success;
            return TaskStatus.Failure;
        }
    }

    public class IsSkillCooldown : Condition
    {
        int index;
        public IsSkillCooldown(AIAgent agent, int index) : base(agent)
        {
            this.index = index;
        }

        public override bool IsCondition()
        {
            // True while the skill at this index is on cooldown, as reported by the skill set.
            return agent.skillSet.IsSkillInCD(index);
        }
    }

    public class IsInRange : Condition
    {
        private float range;

        public IsInRange(AIAgent agent, float range) : base(agent)
        {
            this.range = range;
        }

        public override bool IsCondition()
        {
            float dist = agent.GetRealDistToTarget();
            // A negative distance counts as out of range, as does anything beyond range.
            if (dist <= range && dist >= 0)
                return true;
            return false;
        }
    }

    public class HasEnemy: Condition
    {
        public HasEnemy(AIAgent agent) : base(agent)
        {
        }

        public override bool IsCondition()
        {
            // Requires a target that is both present and alive.
            if (agent.targetUnit != null && agent.targetUnit.isAlive)
                return true;
            return false;
        }
    }

    public class HasNoEnemy : Condition
    {
        public HasNoEnemy(AIAgent agent) : base(agent)
        {
        }

        public override bool IsCondition()
        {
            // Checks only for null, so a dead target still counts as an enemy here, unlike
            // HasEnemy.
            return agent.targetUnit == null;
        }
    }







    public class ImaizumiAttackMove : Selector
    {
        public ImaizumiAttackMove(AIAgent agent) : base(agent)
        {
            // Mirrors WanderAttackMove, with ImaizumiWanderSelector in place of WanderSelector.
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));

            AddSubTask(new IsSkillChanneling(agent, 1));
            AddSubTask(new UseConditionedSkill(agent, 1));

            AddSubTask(new IsSkillChanneling(agent, 2));
            AddSubTask(new UseConditionedSkill(agent, 2));
            AddSubTask(new AnySkillChanneling(agent));

            AddSubTask(new ImaizumiWanderSelector(agent, false));

            AddSubTask(new Inverter(new MoveToPoint(agent)));
            AddSubTask(new ChangeCommand(agent, AiCommand.Stay));
        }

    }

    public class ImaizumiAttackTarget : Selector
    {
        public ImaizumiAttackTarget(AIAgent agent) : base(agent)
        {
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));

            AddSubTask(new IsSkillChanneling(agent, 1));
            AddSubTask(new UseConditionedSkill(agent, 1));

            AddSubTask(new IsSkillChanneling(agent, 2));
            AddSubTask(new UseConditionedSkill(agent, 2));
            AddSubTask(new AnySkillChanneling(agent));

            // forceChase true, so the final Chase branch ignores chaseRange.
            AddSubTask(new ImaizumiWanderSelector(agent, true));
            AddSubTask(new ChangeCommand(agent, AiCommand.Stay));
        }

    }

    public class ImaizumiStay : Selector
    {
        public ImaizumiStay(AIAgent agent) : base(agent)
        {
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));

            AddSubTask(new IsSkillChanneling(agent, 1));
            AddSubTask(new UseConditionedSkill(agent, 1));

            AddSubTask(new IsSkillChanneling(agent, 2));
            AddSubTask(new UseConditionedSkill(agent, 2));
            AddSubTask(new AnySkillChanneling(agent));

            // Mirrors WanderStay; Idle is the fallback.
            AddSubTask(new ImaizumiWanderSelector(agent, false));
            AddSubTask(new Idle(agent));

        }
    }


    public class ImaizumiPatrol : Selector
    {
        public ImaizumiPatrol(AIAgent agent) : base(agent)
        {
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));

            AddSubTask(new IsSkillChanneling(agent, 1));
            AddSubTask(new UseConditionedSkill(agent, 1));

            AddSubTask(new IsSkillChanneling(agent, 2));
            AddSubTask(new UseConditionedSkill(agent, 2));
            AddSubTask(new AnySkillChanneling(agent));

            // Mirrors WanderPatrol.
            AddSubTask(new ImaizumiWanderSelector(agent, false));
            AddSubTask(new PatrolAlongPath(agent));
        }
    }



    public class ImaizumiWanderSelector : Selector
    {
        public ImaizumiWanderSelector(AIAgent agent, bool forceChase) : base(agent)
        {
            // Same flee, wander and chase order as WanderSelector, but wandering uses
            // ImaizumiWander.
            AddSubTask(new Flee(agent));
            AddSubTask(new ImaizumiWander(agent));
            AddSubTask(new Chase(agent, forceChase));
        }

        public override TaskStatus Update()
        {
            return base.Update();
        }

        public override void Reset()
        {
            base.Reset();
            agent.StopAgent();
        }
    }


    public class ImaizumiWander : Sequence
    {
        public ImaizumiWander(AIAgent agent) : base(agent)
        {
            AddSubTask(new HasEnemy(agent));
            // Same gating as Wander; ImaizumiWalkAround always returns Running.
            AddSubTask(new IsInRange(agent, agent.wanderRange));
            AddSubTask(new ImaizumiWalkAround(agent));
        }

        public override void Reset()
        {
            // Stops the agent and resets every child, so the walk direction and angle are picked
            // again.
            agent.StopAgent();
            for (int i = 0; i < children.Count; i++)
                children[i].Reset();
        }
    }

    public class ImaizumiWalkAround : Task
    {
        bool bHasDecided;
        float direction;
        /// <summary>
        /// Yaw offset applied to the sidestep direction, drawn from -30 to 30 degrees.
        /// </summary>
        Quaternion randomRotation;

        public ImaizumiWalkAround(AIAgent agent) : base(agent)
        {
            bHasDecided = false;
            direction = 1f;
            // This initial draw is replaced on the first Update, because bHasDecided starts false.
            randomRotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(-30.0f, 30.0f), 0));
        }

        public override TaskStatus Update()
        {
            if (!bHasDecided)
            {
                direction = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
                // Side and angle are drawn together and then held until Reset.
                randomRotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(-30.0f, 30.0f), 0));
                bHasDecided = true;
            }


            agent.ResumeAgent();
            agent.PlayAnimationFaded(AiAnimState.Walk);
            Vector3 directionFromTarget = (agent.transform.position - agent.targetUnit.transform.position).normalized;
            // Example: perpendicular (0,0,1) with a 30 degree yaw becomes about (0.5,0,0.87), so
            // the sidestep veers off the pure circle.
            Vector3 orthoDirection = randomRotation * Vector3.Cross(directionFromTarget, Vector3.up);
            Vector3 unitVectorDest = agent.transform.position + orthoDirection * direction * agent.wanderSpeedModifier;
            float SqrDistanceFromTarget = UtilityFunctions.SqrDist2D(agent.transform.position, agent.targetPoint);
            Vector3 result = agent.MagicUnitAvoidance(unitVectorDest, 0, SqrDistanceFromTarget, 0);
            agent.SetDestination(result);
            

            return TaskStatus.Running;
        }


        public override void Reset()
        {
            // Clearing the flag makes the next Update draw a new side and angle.
            bHasDecided = false;
        }
    }


    /// <summary>
    /// use skill index
    /// </summary>
    public class UseSkill : Task
    {
        int index;
        public UseSkill(AIAgent agent, int index) : base(agent)
        {
            this.index = index;
        }

        public override TaskStatus Update()
        {
            // The skill set's handling of the call is not checked, and this node always reports
            // Success.
            agent.skillSet.UseSkill(index);
            return TaskStatus.Success;
        }
    }

    /// <summary>
    /// check condition of skill
    /// </summary>
    public class UseConditionedSkill : Sequence
    {
        public UseConditionedSkill(AIAgent agent, int skillIndex = 0) : base(agent)
        {
            // The skill is used only when its condition is met. Otherwise the sequence fails and
            // the parent selector moves on.
            AddSubTask(new SkillCondition(agent, skillIndex));
            AddSubTask(new UseSkill(agent, skillIndex));
        }
    }

    /// <summary>
    /// check if index skill is channeling
    /// </summary>
    public class IsSkillChanneling : Condition
    {
        private int skillIndex;

        public IsSkillChanneling(AIAgent agent, int skillIndex = 0) : base(agent)
        {
            this.skillIndex = skillIndex;
        }

        public override bool IsCondition()
        {
            // True while the skill at this index is channelling.
            return agent.skillSet.IsSkillChanneling(skillIndex);
        }
    }

    public class AnySkillChanneling : Condition
    {
        public AnySkillChanneling(AIAgent agent) : base(agent)
        {
        }

        public override bool IsCondition()
        {
            bool retVal = false;

            // Scans every skill slot and stops at the first one that is channelling. An empty
            // skill list gives false.
            for(int i = 0; i < agent.skillSet.skillSet.Count; i++)
            {
                if(agent.skillSet.IsSkillChanneling(i))
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }
    }

    public class AnySkillReady : Condition
    {
        public AnySkillReady(AIAgent agent) : base(agent)
        {
        }

        public override bool IsCondition()
        {
            int result = agent.skillSet.AnySkillReady();
            // The skill set returns an index. Zero or more counts as ready, and a negative value
            // means none.
            if (result >= 0)
                return true;
            else
                return false;
        }
    }

    public class SkillCondition : Condition
    {
        private int skillIndex;

        public SkillCondition(AIAgent agent, int skillIndex) : base(agent)
        {
            this.skillIndex = skillIndex;
        }

        public override bool IsCondition()
        {
            // Whatever readiness rule the skill set applies for this index decides whether
            // UseConditionedSkill proceeds.
            return agent.skillSet.DoesConditionMeet(skillIndex);
        }
    }



    public class SuicideAttackMove : Selector
    {
        public SuicideAttackMove(AIAgent agent) : base(agent)
        {
            // Checks only skill 0 individually. AnySkillChanneling still guards every other index
            // before chasing or moving.
            AddSubTask(new IsSkillChanneling(agent, 0));
            AddSubTask(new UseConditionedSkill(agent, 0));
            AddSubTask(new AnySkillChanneling(agent));
            AddSubTask(new Chase(agent, false));
            AddSubTask(new Inverter(new MoveToPoint(agent)));
            AddSubTask(new ChangeCommand(agent, AiCommand.Stay));
        }

    }


}
