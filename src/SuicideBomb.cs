/*
 * One-use suicide charge. Once a live target is within skillTriggerRange and no skill channels,
 * the unit stops and plays Spell1 for suicideChannelTime seconds. When that finishes, it adds a
 * SuicideBombReady status carrying the speed-up, delay, trigger range and fuse sound.
 */
using UnityEngine;

public class SuicideBomb : ChannelSkill
{
    private AIAgent agent;

    public float skillTriggerRange;
    public float suicideChannelTime;

    public float speedUpPercentage;
    public float explodeDelay;
    public float explodeTriggerRange;

    private float suicideTimer;

    private bool hasUsed;
	
    public AudioSource litAudioSource;

    public override bool SkillCondition()
    {
        // A unit that already has a Suicide-attributed status never starts this skill.
        if (hasUsed || agent.HasStatus(UnitStatusAttrib.Suicide))
        {
            return false;
        }

        bool boolCondition = false;
        if (agent.targetUnit != null
            && agent.targetUnit.isAlive
            && !agent.skillSet.IsAnySkillChanneling()
            && agent.GetRealDistToTarget() <= skillTriggerRange)
        {
            boolCondition = true;
            // Because the flag is set inside the condition, the skill counts as used the moment
            // the condition passes. Only ChannelExitByInterruption clears the flag, so an
            // interrupted charge can be tried again but a finished one cannot.
            hasUsed = true;
        }

        return boolCondition;
    }

    public override void SkillEnter()
    {
        base.SkillEnter();

        suicideTimer = suicideChannelTime;

        agent.AnimCrossFade(AiAnimState.Spell1, agent.crossFadeTime, 0f);
        agent.StopAgent();
    }

    public override void ChannelUpdate()
    {
        suicideTimer -= Time.deltaTime;
    }

    public override bool ChannelEndCondition()
    {
        if (suicideTimer <= 0)
            return true;

        return false;
    }

    public override void ChannelExitByCondition()
    {
        UnitStatus suicideBombReady = new SuicideBombReady(GetComponent<Unit>(), speedUpPercentage, explodeDelay, explodeTriggerRange, litAudioSource);
		agent.thisUnit.AddStatus(suicideBombReady);
    }

    public override void ChannelExitByInterruption()
    {
        hasUsed = false;
    }

    public override void AdditionalInit()
    {
        base.AdditionalInit();

        agent = owner.GetComponent<AIAgent>();
    }
}
