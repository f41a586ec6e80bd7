/*
 * Collects every Skill component on its GameObject into a list at Start, initialises each once,
 * and ticks them all every frame so cooldowns and channels advance. Callers address skills by list
 * index to use them, query cooldown, channelling and readiness, or send stop and interrupt events;
 * Pause also disables the component, which halts the ticking until Unpause.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AIAgent))]
public class SkillSet : MonoBehaviour 
{
	public List<Skill> skillSet; //Multiple skills supported
	private bool bHasInitialized = false;

	private void Start()
	{
		Initialize();
	}

	private void Initialize()
	{
		if(!bHasInitialized)
		{
			// The list is rebuilt here, so skills passed to AddSkill before Start are replaced by
			// the component scan.
			skillSet = new List<Skill>();
			
			Skill[] mySkills = gameObject.GetComponents<Skill>();

			for(int i = 0; i < mySkills.Length; i++)
			{
				skillSet.Add(mySkills[i]);
				mySkills[i].Initialize();
			}

			bHasInitialized = true;
		}
	}

	private void Update()
	{
		for(int i = 0; i < skillSet.Count; i++)
		{
			skillSet[i].Tick();
		}
	}

	public void AddSkill(Skill skill)
	{
		// Skills added here are ticked but not given Initialize by this method.
		skillSet.Add(skill);
	}

	public void UseSkill(int index)
	{
		skillSet[index].UseSkill();
	}

	public bool IsSkillInCD(int index)
	{
		return skillSet[index].IsInCooldown();
	}

    public bool IsSkillChanneling(int index)
    {
        // Only this lookup and DoesConditionMeet guard against an index past the end; the others
        // index the list directly.
        if (index >= skillSet.Count) return false;
        return skillSet[index].IsSkillChanneling();
    }

	public bool IsAnySkillChanneling()
	{
		for(int i = 0; i < skillSet.Count; i ++)
		{
			if(skillSet[i].IsSkillChanneling())
			{
				return true;
			}
		}
		return false;
	}

	public float GetSkillCooldownLeft(int index)
	{
		return skillSet[index].GetCooldownTimer();
	}

	public void ForceStopSkill(int index)
	{
		skillSet[index].HandleEvent(UnitEventType.ForceStop);
	}

	public void ForceStopAllSkills()
	{
		for(int i = 0; i < skillSet.Count; i ++)
		{
			skillSet[i].HandleEvent(UnitEventType.ForceStop);
		}
	}

	public void InterruptionReceived()
	{
		for(int i = 0; i < skillSet.Count; i ++)
		{
			skillSet[i].HandleEvent(UnitEventType.Interruption);
		}
	}

	public bool DoesConditionMeet(int index)
	{
		if(index >= skillSet.Count) return false;
		return skillSet[index].CanSkillBeUsed();
	}

	public int AnySkillReady()
	{
		// Returns the lowest usable index, or -1 when no skill is off cooldown with its condition
		// met.
		int retIndex = -1;
		for(int i = 0; i < skillSet.Count; i ++)
		{
			if(skillSet[i].CanSkillBeUsed()) 
			{
				retIndex = i;
				break;
			}
		}

		return retIndex;
	}

	public void HandleEvent(UnitEventType type, params object[] args)
	{
		switch(type)
		{
			case UnitEventType.Interruption:
				InterruptionReceived();
				break;
			case UnitEventType.Pause:
				ForceStopAllSkills();
				this.enabled = false;
				break;
			case UnitEventType.Unpause:
				this.enabled = true;
				break;
			default:
				break;
		}
	}
}
