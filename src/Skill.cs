using UnityEngine;

// All skills should be attached to an unit to be used. 
[RequireComponent(typeof(SkillSet))]
[RequireComponent(typeof(Unit))]
public abstract class Skill : MonoBehaviour 
{
	protected Unit owner;

	public float cooldown;
	private float cdTimer;

	/// <summary>
	/// Runs from Initialize, which SkillSet calls in its Start, not in Unity's Awake.
	/// </summary>
	public abstract void AdditionalInit(); //Extra initialize - equivalent to Awake()
	public abstract void SkillEnter();   //What skill actually do
	public abstract bool SkillCondition();  //Condition to use skill
	public abstract void HandleEvent(UnitEventType type, params object[] args);

	public void Initialize()
	{
		// -1 marks ready; Tick stops counting once the timer drops below zero.
		cdTimer = -1;
		owner = gameObject.GetComponent<Unit>();
		AdditionalInit();
	}

	public virtual void Tick()
	{
		if(cdTimer >= 0)
		{
			cdTimer -= Time.deltaTime;
		}
	}

	public void UseSkill() // Called by SkillSet.cs when appropriate. Set cd and call SkillEnter()
	{
		// cdTimer is checked but SkillCondition is not; callers should test CanSkillBeUsed first.
		if(cdTimer <= 0) 
		{
			cdTimer = cooldown;
			SkillEnter();
		}
	}

	public bool IsInCooldown()
	{
		return cdTimer > 0;
	}

	public bool CanSkillBeUsed()
	{
		return !IsInCooldown() && SkillCondition();
	}

	public float GetCooldownTimer()
	{
		float retTimer = cdTimer;
		// The timer may overshoot below zero by one frame, so negatives read as zero.
		if(cdTimer < 0) retTimer = 0;
		return retTimer;
	}

    public virtual bool IsSkillChanneling()
    {
        return false;
    }
}

public abstract class ChannelSkill : Skill
{
	private bool isChanneling;

	public abstract void ChannelUpdate();//Method to be called every frame during channeling
	public abstract bool ChannelEndCondition();//Condition to end the channeling
	public abstract void ChannelExitByCondition();//Cleanup call when condition met
	public abstract void ChannelExitByInterruption();//Cleanup call when interruption received

	public override void AdditionalInit()
	{
		isChanneling = false;
	}

	public override void SkillEnter()
	{
		isChanneling = true;
	}

	public override void Tick()
	{
		base.Tick();
		if(isChanneling)
		{
			// End condition is checked before the update, so no ChannelUpdate runs on the frame
			// the channel ends.
			if(!ChannelEndCondition()) ChannelUpdate();
			else {
				isChanneling = false;
				ChannelExitByCondition();
			}
		}
	}

	/// <summary>
	/// A channelling skill cannot be started again until it exits.
	/// </summary>
	public override bool SkillCondition()
    {
		if(isChanneling) return false;
        return true;
    }

	public override bool IsSkillChanneling()
	{
		return isChanneling;
	}

	public virtual void ChannelExitByCommand()
	{
		ChannelExitByInterruption();
	}

	public void Interrupt()
	{
		// The flag is cleared before the cleanup call so the cleanup sees the skill as no longer
		// channelling.
		isChanneling = false;
		ChannelExitByInterruption();
	}

	private void StopChanneling()
	{
		isChanneling = false;
		ChannelExitByCommand();
	}

	public override void HandleEvent(UnitEventType type, params object[] args)
	{
		switch(type)
		{
			case UnitEventType.Interruption:
				Interrupt();
				break;
			case UnitEventType.ForceStop:
				StopChanneling();
				break;
			default:
				break;

		}
	}
}
