/*
 * Keeps a unit's statuses in a linked list, with at most one per exact runtime type. AddStatus
 * either appends a new type and calls OnEnter, or passes a duplicate to the existing instance's
 * Refresh. Update runs each status's Update and TickTimer in list order, and calls OnExit on
 * expiry before unlinking it. RemoveStatus and RemoveAll call OnRemove instead of OnExit. Pause
 * and Unpause events toggle enabled; while disabled, adding, single removal and ticking all stop.
 * Immunity is a stored bitmask with query methods; AddStatus does not consult it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitStatusManager : MonoBehaviour
{
    /* 对哪些异常状态免疫 */
    private uint immunity;

    public LinkedList<UnitStatus> allStatuses;

    void Awake()
    {
        allStatuses = new LinkedList<UnitStatus>();
    }

    /// <summary>
    /// status的二进制位中 有任何一个与immunity相交
    /// </summary>
    /// <param name="mask"></param>
    public void SetImmunity(uint mask)
    {
        immunity = mask;
    }

    /// <summary>
    /// This is true only when the status mask contains every immunity bit. Example: immunity
    /// Stun|Slow against a Stun-only status gives false.
    /// </summary>
    public bool IsImmuneAll(UnitStatus status)
    {
        return (status.AttribMask & immunity) == immunity;
    }

    public bool IsImmune(UnitStatusAttrib status)
    {
        // The overloads below return true when any bit is shared.
        return ((uint)status & immunity) != 0;
    }

    public bool IsImmune(uint statuses)
    {
        return ((statuses & immunity) != 0);
    }

    public void SetActive(bool val)
    {
        enabled = val;
    }

    /// <summary>
    /// 添加新的异常状态
    /// </summary>
    /// <param name="status"></param>
    public void AddStatus(UnitStatus status)
    {
        if (this.enabled)
        {
            // The match is on the exact runtime type, so a subclass counts as a different status.
            UnitStatus exist = HasSameStatus(status.GetType());

            if (exist == null)
            {       //没有重复状态 则添加
                allStatuses.AddLast(status);
                status.OnEnter();
            }
            else
            {   //重复了 更新状态
                // The incoming object only supplies values to Refresh; it is not stored and its
                // OnEnter never runs.
                exist.Refresh(status);
            }
        }
    }

    public void RemoveAll()
    {
        // RemoveAll ignores enabled. It re-reads First after each removal and calls OnRemove, not
        // OnExit, on every status.
        LinkedListNode<UnitStatus> node = allStatuses.First;

        while (node != null)
        {
            node.Value.OnRemove();
            allStatuses.Remove(node);

            node = allStatuses.First;
        }

        allStatuses.Clear();
    }

    public void RemoveStatus(System.Type type)
    {
        if (enabled)
        {
            LinkedListNode<UnitStatus> node = GetNodeOfStatus(type);

            if (node != null)
            {
                // Single removal also calls OnRemove rather than OnExit, and does nothing when no
                // status of that type is present.
                node.Value.OnRemove();
                allStatuses.Remove(node);
            }
        }
    }

    public void PrintStatus()
    {
        for (LinkedListNode<UnitStatus> node = allStatuses.First; node != null; node = node.Next)
        {
            Debug.Log(node.Value.GetType());
        }
    }

    /// <summary>
    /// 查询指定的状态 是否已经有了
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public UnitStatus HasSameStatus(System.Type type)
    {
        UnitStatus val = null;

        // This is a linear scan returning the first exact type match, or null.
        for (LinkedListNode<UnitStatus> node = allStatuses.First; node != null; node = node.Next)
        {
            if (node.Value.GetType() == type)
            {
                val = node.Value;
                break;
            }
        }

        return val;
    }

    public LinkedListNode<UnitStatus> GetNodeOfStatus(System.Type type)
    {
        LinkedListNode<UnitStatus> val = null;

        for (LinkedListNode<UnitStatus> node = allStatuses.First; node != null; node = node.Next)
        {
            if (node.Value.GetType() == type)
            {
                val = node;
                break;
            }
        }

        return val;
    }

    public bool HasStatus(UnitStatusAttrib status)
    {
        bool val = false;

        for (LinkedListNode<UnitStatus> node = allStatuses.First; node != null; node = node.Next)
        {
            // HasStatus is true if any status shares any bit with the argument.
            if ((node.Value.AttribMask & (uint)status) > 0)
            {
                val = true;
                break;
            }
        }

        return val;
    }

    public bool HasStatus(uint statuses)
    {
        bool val = false;

        for (LinkedListNode<UnitStatus> node = allStatuses.First; node != null; node = node.Next)
        {
            if ((node.Value.AttribMask & statuses) > 0)
            {
                val = true;
                break;
            }
        }
        return val;
    }

    void Update()
    {
        if (this.enabled)
        {
            LinkedListNode<UnitStatus> node = allStatuses.First;

            while (node != null)
            {
                // Update runs before TickTimer, so a status's Update still runs in the frame where
                // it expires.
                node.Value.Update();
                node.Value.TickTimer();

                if (node.Value.IsExpired())
                {
                    // OnExit may already have removed the status (for example through
                    // RemoveStatus), so membership is checked before unlinking.
                    node.Value.OnExit();

                    //在OnExit里有删除操作不?有的话不再删除
                    if (allStatuses.Contains(node.Value))
                    {
                        // Next is read before Remove, because a node detached from the list no
                        // longer reports its successor.
                        LinkedListNode<UnitStatus> next = node.Next;
                        allStatuses.Remove(node);
                        node = next;
                        continue;
                    }
                }

                node = node.Next;
            }
        }
    }

    public void HandleEvent(UnitEventType type, params object[] args)
    {
        switch (type)
        {
            // Pausing disables the manager, which freezes every status timer until Unpause.
            case UnitEventType.Pause:
                SetActive(false);
                break;
            case UnitEventType.Unpause:
                SetActive(true);
                break;
            default:
                break;
        }
    }

}
