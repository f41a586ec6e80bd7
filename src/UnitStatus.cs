using UnityEngine;

/// <summary>
/// Base of every status effect held by a UnitStatusManager. The manager calls OnEnter when the
/// status is added, Update and TickTimer every frame, and OnExit once IsExpired; RemoveAll and
/// RemoveStatus call OnRemove instead.
/// </summary>
public abstract class UnitStatus
{
    public Unit unit;
    public Unit attacker;

    /// <summary>
    /// UnitStatusAttrib bits this status carries, read by UnitStatusManager.HasStatus.
    /// </summary>
    public uint AttribMask;

    private float duration;
    private float timeLeft;
    private bool forcedExit;

    public UnitStatus(Unit unit, float duration, Unit attacker)
    {
        this.unit = unit;
        this.attacker = attacker;
        Duration = duration;
    }

    /// <summary>
    /// Setting the duration restarts the countdown with the new length, so a Refresh that copies
    /// the incoming duration makes the status last that long again from now.
    /// </summary>
    public float Duration
    {
        get { return duration; }
        set
        {
            duration = value;
            timeLeft = value;
        }
    }

    public float GetTimeLeft()
    {
        return timeLeft;
    }

    public bool HasAttribute(UnitStatusAttrib attrib)
    {
        return (AttribMask & (uint)attrib) != 0;
    }

    public void ResetTimer()
    {
        timeLeft = duration;
    }

    /// <summary>
    /// Marks the status as expired; the manager runs OnExit and removes it in the same update.
    /// </summary>
    public void ForceExit()
    {
        forcedExit = true;
    }

    public void TickTimer()
    {
        timeLeft -= Time.deltaTime;
    }

    public bool IsExpired()
    {
        return forcedExit || timeLeft <= 0f;
    }

    public virtual UnitStatus Clone()
    {
        return MemberwiseClone() as UnitStatus;
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnExit()
    {
    }

    public virtual void Refresh(UnitStatus other)
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// A status taken away early (death, RemoveStatus) undoes its effect as on a normal exit.
    /// </summary>
    public virtual void OnRemove()
    {
        OnExit();
    }
}
