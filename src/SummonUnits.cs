/*
 * Channelled summon skill plus a death tracker. When a live target is within summonRange, no skill
 * channels and every earlier summon has died, the caster stops, plays the summon animation and
 * shows a gather effect at each point. After skillPrecastTime it spawns one unit per point and
 * sends it at the target. Each spawn carries a SummonedUnitsDeathTracker that decrements
 * summonedUnitCounter on death, which reopens the skill.
 */
using UnityEngine;

public class SummonUnits : ChannelSkill
{
    private AIAgent agent;
	
	[Header("===召唤范围判断圈设置===")]
	public float summonRange = 6.0f;

	[Header("===召唤相关参数设置===")]
	public GameObject summonPrototype;
	public Transform[] summonPoints;
	public EffectType summonGatherEffect;
	public EffectType summonEffect;
    public EffectType roarEffect;
	
	/// <summary>
	/// One summon per entry of summonPoints, so an empty array casts the skill without spawning
	/// anything.
	/// </summary>
	private int summonNumber
	{
		get { return summonPoints.Length; }
	}
	
	[Header("===前后摇时间设置===")]
	public float skillPrecastTime;
	public float skillBackswingTime;
	public float totalSkillTime
	{
		get { return skillPrecastTime + skillBackswingTime; }
	}
	
	private float skillTimer;
	
	private bool hasUsed;
	
	[Header("===声音设置===")]
	
	public AudioSource summonSound;

    /// <summary>
    /// Live summons from this caster; with three points it rises to 3, and the condition stays
    /// false until all three trackers have reported a death.
    /// </summary>
    private int summonedUnitCounter = 0;

    private int summonAnimHash;
	
	public override void AdditionalInit()
    {
        base.AdditionalInit();

        agent = owner.GetComponent<AIAgent>();
        hasUsed = false;
        skillTimer = 0;

        summonedUnitCounter = 0;
        summonAnimHash = Animator.StringToHash("Base.Summon");
    }
	
	
	public override bool SkillCondition()
    {
        if (base.SkillCondition() 
            && agent.targetUnit != null
            && agent.targetUnit.isAlive
            && summonedUnitCounter <= 0
            && !agent.skillSet.IsAnySkillChanneling()
            && agent.GetRealDistToTarget() < summonRange)
        {
            return true;
        }

        return false;
    }
	
	public override bool ChannelEndCondition()
	{
		if (skillTimer >= totalSkillTime)
		{
			return true;
		}
		
		return false;
	}
	
	public override void ChannelExitByCondition()
	{
		
	}
	
	public override void ChannelExitByInterruption()
	{
		
	}
	
	public override void SkillEnter()
    {
        base.SkillEnter();

        // hasUsed guards the single spawn per cast in ChannelUpdate; clearing it here rearms that
        // spawn for this channel.
        hasUsed = false;
        skillTimer = 0;

        agent.StopAgent();
        agent.PlayAnimationFaded(summonAnimHash);

        

        for (int i = 0; i < summonNumber; i++)
		{
			GameObject go = EffectSystem.CreateEffect(summonGatherEffect, summonPoints[i].position, transform.rotation);
			Effect effect = go.GetComponent<Effect>();
			effect.attachToTarget = summonPoints[i];
			effect.localPositionOffset = new Vector3(0, 0.5f, 0);
		}
		
		if (summonSound)
		{
			AudioManager.instance.AudioPlay(owner.attachPoints.chest.gameObject, summonSound);
		}
    }
	
	public override void ChannelUpdate()
    {
        skillTimer += Time.deltaTime;

        if (agent.targetUnit)
        {
            agent.RotateToTarget(agent.targetUnit.transform.position, 1f);
        }

        if (skillTimer >= skillPrecastTime && !hasUsed)
        {
            SummonUnit();
            hasUsed = true;
        }
    }

    private void SummonUnit()
    {
        EffectSystem.CreateEffect(roarEffect, transform.position, Quaternion.LookRotation(transform.up));


        for (int i = 0; i < summonNumber; i++)
        {
            EffectSystem.CreateEffect(summonEffect, summonPoints[i].position, Quaternion.LookRotation(transform.up));

            var go = Instantiate(summonPrototype, summonPoints[i].position, transform.rotation);

            go.GetComponent<Unit>().unitForce = owner.unitForce;
            go.layer = owner.gameObject.layer;

            if (agent.targetUnit)
            {
                go.GetComponent<AIAgent>().IssueCommand(AiCommand.AttackTarget, agent.targetUnit);
            }

            SummonedUnitsDeathTracker tracker = go.AddComponent<SummonedUnitsDeathTracker>();
            // Register runs in the same frame as AddComponent, before the tracker's Start and
            // first Update, so owner is set before Update reads it.
            tracker.Register(this);
            ++summonedUnitCounter;
        }
    }

    public void Notify()
    {
        --summonedUnitCounter;
    }
}

public class SummonedUnitsDeathTracker : MonoBehaviour
{
    private Unit unit;
    private SummonUnits owner;
    /// <summary>
    /// Keeps Notify to one call per summon, since Update keeps seeing the unit as dead on every
    /// later frame.
    /// </summary>
    private bool notified;

    private void Start()
    {
        unit = GetComponent<Unit>();
    }

    private void Update()
    {
        if (!unit.isAlive && !notified)
        {
            notified = true;
            owner.Notify();
        }
    }

    public void Register(SummonUnits owner)
    {
        this.owner = owner;
    }
}
