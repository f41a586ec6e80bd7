/*
 * Channelled fan-shot skill that needs a live target within attackPossibleRange while no other
 * skill channels. SkillEnter plays the attack animation, stops the agent, and shows the sword and
 * its trails. ChannelUpdate turns toward the target, waits attackPrecastTime, then fires round
 * volleys spaced by intervalTime. The channel ends when attackTimer reaches totalAttackTime, and
 * either exit hides the sword and resets roundCounter.
 */
using UnityEngine;

public class MultishotGoddess : ChannelSkill 
{
    AIAgent agent;
	
	[Header("===攻击相关参数设置===")]
	public BulletType bulletType;
	public EffectType gatherEffect;
	public EffectType fireEffect;

	[Header("===攻击范围判断圈设置===")]
	public float attackPossibleRange = 8.0f;

	[Header("===攻击前后摇时间设置===")]
	public float attackPrecastTime = 0.5f;
	public float attackBackswingTime = 0.5f;
	public float totalAttackTime
	{
		// Example: precast 0.5, round 3, interval 0.4 and backswing 0.5 give 0.5 + 2×0.4 + 0.5 =
		// 1.8 s; only the gaps between volleys are counted, because the first volley fires as soon
		// as precast ends.
		get { return attackPrecastTime + (round - 1) * intervalTime + attackBackswingTime; }
	}
	
	[Header("===声音设置===")]
	
	public AudioSource shootSound;

    public int round;
	/// <summary>
	/// Counts the volleys fired in the current channel; SkillEnter does not clear it, so the resets
	/// in both exit handlers are what let the next cast fire again.
	/// </summary>
	private int roundCounter;
    public float intervalTime;
    private float intervalTimer;

    [Header("===要显示的剑===")]
    public GameObject sward;
    public Xft.XffectComponent swardXft;
    public Xft.XWeaponTrail swardTrail;

    private float attackTimer;

    public int bulletNumber = 3;
    public float startAngle = -15;
    public float angle = 15;

    [Header("===伤害属性===")]
    public float damageValue = 10;
    public DamageType damageType = DamageType.Ranged;
    public float damageForce = 300;
	
	public override void AdditionalInit()
	{
		base.AdditionalInit();

        agent = GetComponent<AIAgent>();

        roundCounter = 0;
        intervalTimer = 0;

        attackTimer = 0;
	}
	
	public override bool SkillCondition()
	{
		if (
			base.SkillCondition()
			&& agent.targetUnit != null
			&& agent.targetUnit.isAlive
			&& !agent.skillSet.IsAnySkillChanneling()
			&& agent.GetRealDistToTarget() <= attackPossibleRange
		)
		{
			return true;
		}
		return false;
	}
	
	public override void SkillEnter()
	{
		base.SkillEnter();
		
		attackTimer = 0;
        intervalTimer = 0;

		agent.AnimCrossFade(AiAnimState.Attack1, agent.crossFadeTime, 0f);
		agent.StopAgent();
		
		GameObject gatherEff = EffectSystem.CreateEffect(gatherEffect, owner.attachPoints.shootPoint.position, transform.rotation);
        Effect effect = gatherEff.GetComponent<Effect>();
		effect.attachToTarget = owner.attachPoints.shootPoint;

        sward.SetActive(true);
        swardXft.Active();
        swardTrail.Activate();
	}
	
	public override bool ChannelEndCondition()
	{
		if (attackTimer >= totalAttackTime)
		{
			return true;
		}
		return false;
	}
	
	public override void ChannelExitByCondition()
	{
        roundCounter = 0;
        sward.SetActive(false);
        swardXft.StopSmoothly(0.1f);
        swardTrail.StopSmoothly(0.1f);
	}
	
	public override void ChannelExitByInterruption()
	{
        roundCounter = 0;
        sward.SetActive(false);
        swardXft.StopSmoothly(0.1f);
        swardTrail.StopSmoothly(0.1f);
	}
	
	public override void ChannelUpdate()
	{
		attackTimer += Time.deltaTime;
		
		if (agent.targetUnit)
		{
			agent.RotateToTarget(agent.targetUnit.transform.position, 1f);
		}	

        if (attackTimer >= attackPrecastTime && roundCounter < round)
        {
            // SkillEnter zeroes intervalTimer, so the first volley fires on the first frame past
            // precast; after that, the timer counts down only on frames that do not fire.
            if (intervalTimer <= 0)
            {
                intervalTimer = intervalTime;
                ShootBullet();
                roundCounter++;
            }
            else 
            {
                intervalTimer -= Time.deltaTime;
            }
        }
	}

    public void ShootBullet()
    {
    	for (int i = 0; i < bulletNumber; i++)
    	{
			// Bullet i is turned startAngle + angle×i degrees from the owner's facing; the
			// defaults 3, -15 and 15 give -15, 0 and 15 degrees.
			Quaternion rot = owner.transform.rotation * Quaternion.Euler (Vector3.up * (startAngle + angle * i));
			
			EffectSystem.CreateEffect(fireEffect, owner.attachPoints.shootPoint.position, rot);
			
			// The last argument is false while the owner has a Crazy status.
			Bullet bullet = BulletSystem.CreateBullet(owner, bulletType, owner.attachPoints.shootPoint.position, rot, !owner.StatusManager.HasStatus(UnitStatusAttrib.Crazy));
			bullet.SetBulletDamage(damageValue, damageType, damageForce);
		}
		
		if (shootSound)
		{
			AudioManager.instance.AudioPlay(owner.attachPoints.chest.gameObject, shootSound);
		}
    }
}
