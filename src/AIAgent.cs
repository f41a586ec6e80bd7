/*
 * Runs one unit's AI each frame. Awake caches components, records the NavMeshAgent's base speeds,
 * hashes one animator state name per AiAnimState value, and takes a command-to-task table from
 * AIFactory. While paused, Update only idles and stops the agent. Otherwise it refreshes the
 * closest candidate unit, senses targets under AttackMove, Hold, Patrol and Stay, and ticks the
 * current task unless a stun, interruptive push or freeze status holds the unit. IssueCommand
 * stores each command's arguments in targetPoint, targetUnit or waypoints for the tasks to read,
 * and swaps tasks only when the command changes. Speed modifiers rescale the agent and the
 * animator parameters together.
 */
using System.Collections.Generic;
using UnityEngine;
using BT;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Unit))]

public class AIAgent : MonoBehaviour
{
    #region class reference
    UnitStatusManager statusManager;
    UnitMaterialManager materialManager;
    #endregion
    #region class cache
    [HideInInspector]
    public Animator thisAnimator;
    [HideInInspector]
    public Unit thisUnit;
    [HideInInspector]
    public NavMeshAgent thisNavMeshAgent;
    [HideInInspector]
    public SkillSet skillSet;
    #endregion
    [Header("===单位AI相关配置===")]
    public AiType aiType;
    /// <summary>
    /// Command in force before the latest IssueCommand; IssueLastCommand switches back to it.
    /// </summary>
    AiCommand lastCommand;
    /// <summary>
    /// Awake looks this value up in taskTable to pick the first task, so it must have an entry
    /// there or the Dictionary indexer throws KeyNotFoundException.
    /// </summary>
    public AiCommand currentCommand = AiCommand.Stay;
    public Unit targetUnit;
    public Vector3 targetPoint;
    public List<Vector3> waypoints;
    public Task currentTask;
    /// <summary>
    /// Built once by AIFactory in InitBehaviorTrees; every task switch indexes it by command.
    /// </summary>
    Dictionary<AiCommand, Task> taskTable;
    /// <summary>
    /// Refreshed at the start of each unpaused Update, before SenseEnemy reads it; SenseEnemy
    /// treats null as nothing found.
    /// </summary>
    Unit closestUnit;
    /// <summary>
    /// Index into waypoints; the Patrol and ForceMoveAlongPath commands reset it to 0.
    /// </summary>
    int lastWayPointIndex;
    [Header("===动画相关配置===")]
    public float crossFadeTime = 0.25f;
    List<int> animNameHashList;
    /// <summary>
    /// Parameter names are hashed once here so that the SetFloat calls avoid hashing strings.
    /// </summary>
    int attackSpeedAnimatorParamterID;
    int moveSpeedAnimatorParamterID;

    [Header("===基本距离参数设置===")]
    public float chaseRange = 20f;
    public float seekRange = 15f;
    /// <summary>
    /// Inside this edge-to-edge distance SenseEnemy keeps retargeting to the closest unit. Beyond
    /// chaseRange, with no closest unit, it drops the target.
    /// </summary>
    public float minimalChaseRange = 9f;
    public float reachThreshold = 0.5f;
    [Header("===额外距离参数设置===")]
    public float wanderRange = 8f;
    public float fleeRange = 3f;
    public float alertRange = 6f;
    [Header("=== 速度参数设置 ===")]
    public float attackSpeedModifier = 1f;//攻击速度倍率
    public float moveSpeedModifier = 1f;//移动速度倍率
    [Header("=== 其他参数设置 ===")]
    public float wanderSpeedModifier = 3f;//色狼狂化移速倍率，理论上要和color里的speed要相乘

    /// <summary>
    /// Captured once in Awake. AddSpeedModifier always multiplies these base values, never the
    /// agent's current values, so the result equals the base times the product of all active rates.
    /// </summary>
    float baseMoveSpeed;//初始化NavMeshAgent时刻获得各种数据
    float baseAngularSpeed;
    float baseAcceleration;

    /// <summary>
    /// Set and cleared only by HandleEvent, through the Pause and Unpause events.
    /// </summary>
    bool isPaused;


    void Awake()
    {
        thisUnit = gameObject.GetComponent<Unit>();
        thisNavMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        skillSet = gameObject.GetComponent<SkillSet>();
        statusManager = GetComponent<UnitStatusManager>();

        // Base speeds must be read before any speed modifier runs, because AddSpeedModifier and
        // RemoveSpeedModifier recompute the agent's speed from them.
        InitializeNavMeshAgentParameters();
        InitAnimator();
        InitBehaviorTrees();
        currentTask = taskTable[currentCommand];

    }
    // Update is called once per frame
    void Update()
    {
        // While paused, sensing and the task are skipped entirely, so the task stays in whatever
        // state it was in until unpause.
        if (isPaused)
        {
            PlayAnimationFaded(AiAnimState.Idle);
            StopAgent();
            return;
        }

        // The closest unit is refreshed first so that SenseEnemy sees this frame's value.
        UpdateClosestUnit();
        // Under Follow, ForcedMove, AttackTarget and ForceMoveAlongPath, Update does not sense, so
        // the targetUnit set by the command is not replaced here.
        if (currentCommand == AiCommand.AttackMove || currentCommand == AiCommand.Hold || currentCommand == AiCommand.Patrol || currentCommand == AiCommand.Stay)
        {
            SenseEnemy();
        }
        bool isImmobilized = statusManager.HasStatus(UnitStatusAttrib.Stun) || statusManager.HasStatus(UnitStatusAttrib.InterruptivePush) || statusManager.HasStatus(UnitStatusAttrib.Freeze);
        // An immobilized unit has its agent stopped, and its task is not ticked at all this frame.
        if (isImmobilized)
            StopAgent();
        else
        {
            currentTask.Update();
            // CleanUp runs right after Update on every ticked frame.
            currentTask.CleanUp();
        }
    }

    void InitBehaviorTrees()
    {
        taskTable = AIFactory.CreateTableByType(this);
        currentTask = taskTable[currentCommand];
    }

    public void ForceCleanUpBehaviorTrees()
    {
        currentTask.ForcedCleanUp();
    }

    /// <summary>
    /// The count member ends the loop, so every enum value before it gets exactly one list slot.
    /// </summary>
    void InitAnimator()
    {
        animNameHashList = new List<int>();
        // Caches hashes for every AiAnimState value before count as "Base.<name>"; index equals
        // the enum value.
        for (int i = 0; i < (int)AiAnimState.count; i++)
        {
            animNameHashList.Add(Animator.StringToHash("Base." + ((AiAnimState)i).ToString()));
        }
        thisAnimator = GetComponent<Animator>();
        attackSpeedAnimatorParamterID = Animator.StringToHash("AttackSpeed");
        moveSpeedAnimatorParamterID = Animator.StringToHash("MoveSpeed");
    }
    public void SetAnimatorMoveSpeed()
    {
        thisAnimator.SetFloat(moveSpeedAnimatorParamterID, moveSpeedModifier);
    }
    public void SetAnimatorAttackSpeed()
    {
        thisAnimator.SetFloat(attackSpeedAnimatorParamterID, attackSpeedModifier);
    }
    /// <summary>
    /// Animator.speed scales every layer and state, unlike the two per-parameter setters above.
    /// </summary>
    public void SetAnimatorOverallSpeed(float speed)
    {
        thisAnimator.speed = speed;
    }
    /// <summary>
    /// 获得单位对应状态动画哈希值
    /// </summary>
    public int GetAnimHash(AiAnimState state)
    {
        return animNameHashList[(int)state];
    }
    /// <summary>
    /// 将哈希值转换为动画状态
    /// </summary>
    public AiAnimState AnimHashToState(int hash)
    {
        // FindIndex returns -1 for an unknown hash, so an unknown hash is cast to (AiAnimState)-1.
        int index = animNameHashList.FindIndex(0, (int x) => { return hash == x; });
        return (AiAnimState)index;
    }
    /// <summary>
    /// 播放动画
    /// </summary>
    public void AnimCrossFade(AiAnimState state, float transitTime, float startTime = 0f)
    {
        AnimCrossFade(animNameHashList[(int)state], transitTime, startTime);
    }
    /// <summary>
    /// 立即播放动画
    /// </summary>
    /// <param name="selfEnter">是否强制播放动画（无视当前动画是否已在播放）</param>
    public void PlayAnimation(AiAnimState state, bool selfEnter = false)
    {
        // Without selfEnter, the cross-fade is skipped when the state is already current or is the
        // transition target, so calling this every frame does not restart the clip.
        if (!selfEnter)
        {
            if (!bIsNextAnimState(state) && !bIsAnimStatePlaying(state))
            {
                thisAnimator.CrossFade(animNameHashList[(int)state], crossFadeTime);
            }
        }
        else
        {
            thisAnimator.CrossFade(animNameHashList[(int)state], crossFadeTime);
        }
    }
    /// <summary>
    /// 渐变过渡为某个动画
    /// </summary>
    public void PlayAnimationFaded(AiAnimState state)
    {
        if (!bIsNextAnimState(state) && !bIsAnimStatePlaying(state))
        {
            // Unlike PlayAnimation, this passes layer 0 and normalized time 0, so the target state
            // starts from its beginning.
            thisAnimator.CrossFade(animNameHashList[(int)state], crossFadeTime, 0, 0);
        }
    }
    public void PlayAnimationFaded(int hash)
    {
        if (!bIsNextAnimState(hash) && !bIsAnimStatePlaying(hash))
        {
            thisAnimator.CrossFade(hash, crossFadeTime, 0, 0);
        }
    }
    /// <summary>
    /// 动画是否正在过渡中
    /// </summary>
    public bool IsAnimInTransition()
    {
        return thisAnimator.IsInTransition(0);
    }
    /// <summary>
    /// 播放动画
    /// </summary>
    public void AnimCrossFade(int hash, float transitTime, float startTime = 0f)
    {
        thisAnimator.CrossFade(hash, transitTime, 0, startTime);
    }
    /// <summary>
    /// 某个动画是否正在播放
    /// </summary>
    public bool bIsAnimStatePlaying(AiAnimState state)
    {
        // The comparison uses fullPathHash, which includes the layer name; that is why the cached
        // hashes were built with the "Base." prefix.
        return thisAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == animNameHashList[(int)state];
    }
    /// <summary>
    /// 某个动画是否正在播放
    /// </summary>
    public bool bIsAnimStatePlaying(int hash)
    {
        return thisAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == hash;
    }
    /// <summary>
    /// 是否将要播放某个动画
    /// </summary>
    public bool bIsNextAnimState(AiAnimState state)
    {
        // The next-state info describes a state only while layer 0 is transitioning, so outside a
        // transition this is not expected to match a cached state.
        return thisAnimator.GetNextAnimatorStateInfo(0).fullPathHash == animNameHashList[(int)state];
    }
    /// <summary>
    /// 是否将要播放某个动画
    /// </summary>
    public bool bIsNextAnimState(int hash)
    {
        return thisAnimator.GetNextAnimatorStateInfo(0).fullPathHash == hash;
    }
    /// <summary>
    /// 获得当前动画播放进度
    /// </summary>
    public float GetNormalizedTime()
    {
        // The integer part of normalizedTime counts completed loops; for example, 2.3 means the
        // third pass is 30% done.
        return thisAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
    }
    /// <summary>
    /// 立即播放动画
    /// </summary>
    public void PlayAnimator(int hash, float startTime)
    {
        thisAnimator.Play(hash, 0, startTime);
    }
    public AnimatorStateInfo GetCurrentState()
    {
        return thisAnimator.GetCurrentAnimatorStateInfo(0);
    }


    ///AI Functionality functions

    ///<summary>
    ///单位的感知功能。
    ///无目标且处于攻击移动或坚守或巡逻时，将进攻范围内最近的敌人作为目标(不进攻则不会获得仇恨)；
    ///有目标且目标的距离小于chaseRange即使离自己很远仍然攻击，如果该距离大于chaseRange则一定时间后丢失目标；
    ///</summary>
    public void SenseEnemy()
    {
        // With minimalChaseRange 9 and chaseRange 20: a target 12 away is kept when closestUnit is
        // null and dropped at 25. A target 12 away is replaced by closestUnit whenever one exists.
        // A target 5 away is always replaced by closestUnit, whatever it holds.
        if (targetUnit != null)
        {
            if (!targetUnit.isAlive)
            {
                // A dead target is cleared and the method returns; a new target can only be picked
                // on a later frame.
                targetUnit = null;
                return;
            }
            if (GetRealDistToTarget() > minimalChaseRange)
            {
                if (closestUnit == null)
                {
                    if (GetRealDistToTarget() > chaseRange) //如果距离目标太远，则丢失目标
                    {
                        targetUnit = null;
                    }
                }
                else
                {
                    SetClosestAsEnemy();
                }
            }
            else //离的很近了仍然攻击该单位
            {
                SetClosestAsEnemy();
            }
        }
        else
        {
            // Allies are alerted only when a target is first acquired from none, not on every
            // retarget.
            SetClosestAsEnemy();
            if (targetUnit != null)
            {
                Alert(targetUnit); //首次发现目标时提醒周边的友军
            }
        }
    }

    void UpdateClosestUnit()
    {
        // Under the Crazy status the search calls FindClosestUnitInRange instead of
        // FindClosestEnemyInRange, both with seekRange.
        if (thisUnit.StatusManager.HasStatus(UnitStatusAttrib.Crazy))
        {
            closestUnit = thisUnit.FindClosestUnitInRange(seekRange);
        }
        else
        {
            closestUnit = thisUnit.FindClosestEnemyInRange(seekRange);
        }
    }
    void SetClosestAsEnemy()
    {
        targetUnit = closestUnit;
    }
    public void Alert(Unit attacker)
    {
        // Each ally found within alertRange of the chest attach point that has an AIAgent and no
        // target takes the attacker as its target; allies that already have a target keep it.
        List<Unit> nearbyFriendlyUnits = DamageSystem.GetAllianceUnitsInSphere(thisUnit, thisUnit.attachPoints.chest.position, alertRange);
        for (int i = 0; i < nearbyFriendlyUnits.Count; i++)
        {
            var agent = nearbyFriendlyUnits[i].GetComponent<AIAgent>();
            if (agent && agent.targetUnit == null)
            {
                agent.targetUnit = attacker; //设置受击者为友军的目标
            }
        }
    }

    public float GetRealDistToPoint()
    {
        // Planar distance minus this unit's bound, floored at 0; for example, 5 with a bound of
        // 0.5 gives 4.5.
        float dist = UtilityFunctions.Dist2D(transform.position, targetPoint);
        dist -= thisUnit.GetBound();
        return Mathf.Clamp(dist, 0f, Mathf.Infinity);
    }

    public float GetRealDistToTarget()
    {
        // The Unity null check also catches a destroyed target. Infinity makes every range
        // comparison in SenseEnemy treat it as out of reach.
        if (!targetUnit)
            return Mathf.Infinity;
        float dist = UtilityFunctions.Dist2D(transform.position, targetUnit.transform.position);
        // Edge-to-edge distance: a centre distance of 10 with bounds 1 and 0.5 gives 8.5, and
        // overlapping units give 0.
        return Mathf.Clamp(dist - targetUnit.GetBound() - thisUnit.GetBound(), 0f, Mathf.Infinity);
    }

    /// <summary>
    /// 朝特定方向转向。注意，方向指的是vectorToTarget。
    /// </summary>
    public void RotateToDirection(Vector3 vectorToTarget, float angularSpeedModifier = 1f)
    {
        vectorToTarget.y = 0f;
        vectorToTarget.Normalize();
        Quaternion targetRotation = Quaternion.LookRotation(vectorToTarget);
        // Each call turns at most fixedDeltaTime × angularSpeed × modifier degrees; for example,
        // 0.02 × 120 × 1 turns 2.4°.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, Time.fixedDeltaTime * thisNavMeshAgent.angularSpeed * angularSpeedModifier);
    }

    public void RotateToTarget(Vector3 targetPos, float angularSpeedModifier = 1f)
    {
        // Both points are flattened to y 0, so the facing is planar even when the target is higher
        // or lower.
        targetPos.y = 0f;
        Vector3 targetFacingDirection = transform.position;
        targetFacingDirection.y = 0f;
        targetFacingDirection = targetPos - targetFacingDirection;
        Quaternion targetRotation = Quaternion.LookRotation(targetFacingDirection);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, Time.fixedDeltaTime * thisNavMeshAgent.angularSpeed * angularSpeedModifier);
    }



    ///Navmesh Agent functions

    void InitializeNavMeshAgentParameters()
    {
        thisNavMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        baseMoveSpeed = thisNavMeshAgent.speed;
        baseAngularSpeed = thisNavMeshAgent.angularSpeed;
        baseAcceleration = thisNavMeshAgent.acceleration;
    }


    public void SetDestination(Vector3 point)
    {
        // Every agent wrapper below checks enabled first, so calls made while the NavMeshAgent is
        // disabled do nothing.
        if (thisNavMeshAgent.enabled)
            thisNavMeshAgent.SetDestination(point);
    }
    public void ClearNavmeshAgentPath()
    {
        if (thisNavMeshAgent.enabled)
            thisNavMeshAgent.ResetPath();
    }

    public void MoveNavmeshAgent(Vector3 offset)
    {
        if (thisNavMeshAgent.enabled)
        {
            Vector3 tmpOffset = offset;
            // The vertical part of the offset is dropped, so Move shifts the agent only across the
            // plane.
            tmpOffset.y = 0;
            thisNavMeshAgent.Move(tmpOffset);
        }
    }

    public void StopAgent()
    {
        if (thisNavMeshAgent.enabled)
            thisNavMeshAgent.Stop();
    }

    public void ResumeAgent()
    {
        if (thisNavMeshAgent.enabled)
            thisNavMeshAgent.Resume();
    }



    /// AI Utility functions

    public Vector3 MagicUnitAvoidance(Vector3 targetPosition, float targetBound, float SqrDistanceToTarget, float keepRange)
    {
        // Returns a point past the target, seen from this unit, at distance 2×selfBound +
        // targetBound + keepRange. That offset is turned up to 90° to one side, and less as the
        // caller-supplied squared distance nears angleLerpRange squared. Lerp clamps t, so from
        // that range outward the angle is 0.
        var selfBound = thisUnit.GetBound();
        Vector3 vectorToTarget = targetPosition - transform.position;
        Vector3 keepRangeDirection = vectorToTarget.normalized * (selfBound * 2 + targetBound + keepRange);
        
        float angleLerpRange = seekRange + keepRange + targetBound + selfBound;//角度lerp范围

        // The side is chosen from the sign of the cross product's y; a zero velocity gives 0 and
        // takes this -90° branch.
        if (Vector3.Cross(thisNavMeshAgent.velocity, vectorToTarget).y >= 0)//根据单位到目标的移动方向，决定旋转角度
        {
            // Ratio 0 gives -90°, ratio 1 gives 0°; e.g. angleLerpRange 20, sqr dist 100 gives
            // t=0.25 and -67.5°.
            float lerpedAngle = Mathf.Lerp(-90f, 0f, SqrDistanceToTarget / (angleLerpRange * angleLerpRange));
            keepRangeDirection = Quaternion.AngleAxis(lerpedAngle, Vector3.up) * keepRangeDirection;
        }
        else
        {
            float lerpedAngle = Mathf.Lerp(90f, 0f, SqrDistanceToTarget / (angleLerpRange * angleLerpRange));
            keepRangeDirection = Quaternion.AngleAxis(lerpedAngle, Vector3.up) * keepRangeDirection;
        }

        Vector3 magicPosition = targetPosition + keepRangeDirection;
        //让出的位置不在navmesh中则回归靠近的位置
        NavMeshHit hit = new NavMeshHit();
        // The point must lie within 0.5 of the NavMesh in area mask 1; otherwise the target's own
        // position is returned.
        if (!NavMesh.SamplePosition(magicPosition, out hit, 0.5f, 1))
            magicPosition = targetPosition;
        return magicPosition;
    }


    /// <summary>
    /// Master function of the AI Agent.
    /// Assign AI command and change state respectively.
    /// </summary>
    public void IssueCommand(AiCommand cmd, params object[] args)
    {
        // A missing argument throws IndexOutOfRangeException and a wrong type throws
        // InvalidCastException. Hold and Stay take no arguments.
        switch (cmd)
        {
            case AiCommand.AttackMove:
                {
                    targetPoint = (Vector3)args[0];
                    break;
                }
            case AiCommand.Hold:
                {
                    break;
                }
            case AiCommand.Stay:
                {
                    break;
                }
            case AiCommand.Patrol:
                {
                    lastWayPointIndex = 0;
                    // The list must hold at least one point, or indexing element 0 throws.
                    waypoints = (List<Vector3>)args[0];
                    targetPoint = waypoints[lastWayPointIndex];
                    break;
                }
            case AiCommand.Follow:
                {
                    targetUnit = (Unit)args[0];
                    break;
                }
            case AiCommand.ForcedMove:
                {
                    targetPoint = (Vector3)args[0];
                    break;
                }
            case AiCommand.AttackTarget:
                {
                    targetUnit = (Unit)args[0];
                    break;
                }
            case AiCommand.ForceMoveAlongPath:
                {
                    lastWayPointIndex = 0;
                    waypoints = (List<Vector3>)args[0];
                    targetPoint = waypoints[lastWayPointIndex];
                    break;
                }
        }
        // lastCommand is overwritten even when cmd repeats. Re-issuing Patrol updates its
        // waypoints without a task switch, but it also sets lastCommand to Patrol, so
        // IssueLastCommand then does nothing.
        lastCommand = currentCommand;
        currentCommand = cmd;

        // On a change, the old task is force-cleaned and all skills are stopped before the new
        // task is taken from the table.
        if (currentCommand != lastCommand)
        {
            currentTask.ForcedCleanUp();
            skillSet.ForceStopAllSkills();
            currentTask = taskTable[currentCommand];
        }
    }
    public void IssueLastCommand()
    {
        // Unlike IssueCommand, this stops no skills and changes no targets. Afterwards
        // currentCommand equals lastCommand, so a second call does nothing.
        if (currentCommand != lastCommand)
        {
            currentTask.ForcedCleanUp();
            currentTask = taskTable[lastCommand];
            currentCommand = lastCommand;
        }
    }

    public void SetLastWayPointAsTarget()
    {
        targetPoint = waypoints[lastWayPointIndex];
    }

    public void SetNextPatrolPointAsTarget()
    {
        lastWayPointIndex++;
        // The index wraps; with 3 waypoints, successive calls give 1, 2, 0, 1.
        if (lastWayPointIndex == waypoints.Count)
        {
            lastWayPointIndex = 0;
        }
        targetPoint = waypoints[lastWayPointIndex];
    }

    /// <summary>
    /// Set the next index of the waypointsList as target point. 
    /// Return true if target is Changed.
    /// Return false if final waypoint has been reached.
    /// </summary>
    public bool SetNextMovePointAsTarget()
    {
        lastWayPointIndex++;
        // On reaching Count the method returns false without changing targetPoint, so the last
        // waypoint stays the target.
        if (lastWayPointIndex == waypoints.Count)
        {
            return false;
        }
        targetPoint = waypoints[lastWayPointIndex];
        return true;
    }

    public void AddSpeedModifier(SpeedMultiplier type, float rate)
    {
        switch (type)
        {
            case SpeedMultiplier.AttackSpeed:
                // Rates multiply, and RemoveSpeedModifier divides by the same rate: applying 1.5
                // then 0.5 gives 0.75, and removing 1.5 leaves 0.5.
                attackSpeedModifier *= rate;
                SetAnimatorAttackSpeed();
                break;
            case SpeedMultiplier.MoveSpeed:
                moveSpeedModifier *= rate;
                // Speed, acceleration and angular speed all scale by the same factor; for example,
                // a base of 3.5 at 0.75 gives 2.625.
                thisNavMeshAgent.speed = baseMoveSpeed * moveSpeedModifier;
                thisNavMeshAgent.acceleration = baseAcceleration * moveSpeedModifier;
                thisNavMeshAgent.angularSpeed = baseAngularSpeed * moveSpeedModifier;
                SetAnimatorMoveSpeed();
                break;
            default:
                Debug.Log("Speed Modifier Error");
                break;
        }
    }

    public void RemoveSpeedModifier(SpeedMultiplier type, float rate)
    {
        switch (type)
        {
            case SpeedMultiplier.AttackSpeed:
                attackSpeedModifier /= rate;
                SetAnimatorAttackSpeed();
                break;
            case SpeedMultiplier.MoveSpeed:
                moveSpeedModifier /= rate;
                thisNavMeshAgent.speed = baseMoveSpeed * moveSpeedModifier;
                thisNavMeshAgent.acceleration = baseAcceleration * moveSpeedModifier;
                thisNavMeshAgent.angularSpeed = baseAngularSpeed * moveSpeedModifier;
                SetAnimatorMoveSpeed();
                break;
            default:
                Debug.Log("Speed Modifier Error");
                break;
        }
    }


    public void HandleEvent(UnitEventType type, params object[] args)
    {
        switch (type)
        {
            case UnitEventType.Pause:
                {
                    isPaused = true;
                    break;
                }
            case UnitEventType.Unpause:
                {
                    isPaused = false;
                    break;
                }
            default:
                break;
        }
        // Every event, pause or not, is passed on to the skill set after the pause flag is
        // updated.
        skillSet.HandleEvent(type, args);
    }

    public bool HasStatus(UnitStatusAttrib status)
    {
        return statusManager.HasStatus(status);
    }
}
