/*
 * Spawns a prepared group of AI units once a qualifying collider enters a separate trigger object.
 * Start hooks that object's enter event, hides it and the target markers, snapshots the marker
 * positions and deactivates the creeps. The first qualifying entry starts a coroutine. The
 * coroutine waits, shows a spawn effect at each creep, waits again, then activates the creeps,
 * gives each the configured command and destroys this GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 控制单位组的触发器
/// </summary>
public class CreepGroupTrigger : MonoBehaviour
{
    [Header("======触发物体======")]
    /// <summary> 
    /// 触发物体就是被该物体碰到后，本脚本上的物体就会产生产生单位组的命令
    /// </summary>
    public GameObject triggerObject;

    /// <summary>
    /// Spawn出单位组之前有个特效表现，这个控制表现至Spawn单位的延时
    /// </summary>
    public float effectDelayTime = 1.5f;
    [Header("======Spawn延迟======")]
    /// <summary>
    /// 触发物体碰撞单位进行Spawn动作的延时，也可以不延时直接Spawn
    /// </summary>
    public float waitDelayTime;

    [Header("======受控制单位组======")]
    public List<AIAgent> creepList;

    [Header("======AttackTarget命令目标单位, 如果为空则是触发单位======")]
    public Unit targetUnit;

    [Header("======目标位置======")]
    public List<Transform> targetTransformList;
    private List<Vector3> targetPositionList;

    [Header("======中立单位也会触发======")]
    public bool supportNeutral;

    [Header("======单位命令======")]
    public AiCommand command = AiCommand.Stay;

    /// <summary>
    /// Latches the first trigger so the coroutine starts only once.
    /// </summary>
    private bool hasTriggered;

    private void Start()
    {

        // The trigger object's Renderer is hidden right after, so that object must have one.
        ColliderListener.Get(triggerObject).onTriggerEnter = OnTriggerObjectTriggerEnter;
        triggerObject.GetComponent<Renderer>().enabled = false;
        var length = targetTransformList.Count;
        targetPositionList = new List<Vector3>(length);
        for (int i = 0; i < length; i++)
        {
            // Each marker is hidden and its position is copied, so later movement of a marker does
            // not change the patrol or path points.
            targetTransformList[i].GetComponent<Renderer>().enabled = false;
            targetPositionList.Add(targetTransformList[i].position);
        }
        for (int j = 0; j < creepList.Count; j++)
        {
            creepList[j].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 碰撞检测函数，相当于触发吊桥
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerObjectTriggerEnter(Collider other)
    {
        // Layer 8 always triggers. Layer 10 also triggers, but only when supportNeutral is set.
        // Only the first qualifying entry fires; later entries during the delays are ignored.
        if (!hasTriggered && (other.gameObject.layer == 8 ||
            (supportNeutral && other.gameObject.layer == 10)))
        {
            hasTriggered = true;
            // An unset target falls back to the entering unit, which may be null if that collider
            // has no Unit.
            if (!targetUnit)
            {
                targetUnit = other.GetComponent<Unit>();
            }
            StartCoroutine(SpawnUnits(waitDelayTime, effectDelayTime));
        }
    }

    IEnumerator SpawnUnits(float waitDelay, float effectDelay)
    {
        // Time from trigger to activation is waitDelay plus effectDelay; with the defaults, 0 plus
        // 1.5 gives 1.5 s.
        yield return new WaitForSeconds(waitDelay);
        //显示特效
        for (int i = 0; i < creepList.Count; i++)
        {
            if (creepList[i] != null)
            {
                EffectSystem.CreateEffect(EffectType.SpawnEffect, creepList[i].thisUnit.attachPoints.chest.position,
                    creepList[i].transform.rotation);
            }
        }

        yield return new WaitForSeconds(effectDelay);
        //Spawn单位并发起命令
        for (int i = 0; i < creepList.Count; i++)
        {
            if (creepList[i] != null)
            {
                creepList[i].gameObject.SetActive(true);
                switch (command)
                {
                    case AiCommand.AttackMove:
                        creepList[i].IssueCommand(AiCommand.AttackMove, targetTransformList[0].position);
                        break;
                    case AiCommand.AttackTarget:
                        creepList[i].IssueCommand(AiCommand.AttackTarget, targetUnit);
                        break;
                    case AiCommand.Follow:
                        creepList[i].IssueCommand(AiCommand.Follow, targetUnit);
                        break;
                    case AiCommand.ForcedMove:
                        creepList[i].IssueCommand(AiCommand.ForcedMove, targetTransformList[0].position);
                        break;
                    case AiCommand.Hold:
                        creepList[i].IssueCommand(AiCommand.Hold);
                        break;
                    case AiCommand.Patrol:
                        creepList[i].IssueCommand(AiCommand.Patrol, targetPositionList);
                        break;
                    case AiCommand.Stay:
                        creepList[i].IssueCommand(AiCommand.Stay);
                        break;
                    case AiCommand.ForceMoveAlongPath:
                        creepList[i].IssueCommand(AiCommand.ForceMoveAlongPath, targetPositionList);
                        break;
                }
            }
        }

        // Removes this controller once every creep has its command.
        Destroy(gameObject);
    }
}
