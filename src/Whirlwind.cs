/*
 * Channelled spinning attack. SkillEnter starts the spin sound, effect and weapon trails, lets the
 * agent move again, and saves unitType before switching it to STATIC. After attackPrecastTime,
 * ChannelUpdate repeatedly damages enemies around the spine and steers toward the target.
 * ChannelEndCondition, not ChannelUpdate, advances the duration and backswing timers. Both exits
 * stop the visuals and restore the saved unitType.
 */
using UnityEngine;
using System.Collections.Generic;

public class Whirlwind : ChannelSkill
{
    [Header("===参数设置===")]
    public float skillTriggerRange = 5f;

    public float duration = 5f;
    public float damagePerInstance = 10f;
    public float damageTickInterval = 0.2f;
    public float damageRadius = 3f;
    public float damageForce;

    [Header("===音效===")]
    public AudioSource spinSoundEffProto;
    private AudioSource spinSoundEff;

    public AudioSource damageSoundEff;

    private int animId1;
    [Header("===动画名===")]
    public string animStateName1 = "Base.Spell2";

    private int animId2;
    /// <summary>
    /// Hashed into animId2, which SkillEnter plays for the precast.
    /// </summary>
    public string animStateName2 = "Base.Attack2";

    [Header("===视觉效果===")]
    public EffectType spinEff;
    private Effect spinEffObj;

    public EffectType[] damageEff;

    public Xft.XWeaponTrail weaponTrail1;
    public Xft.XWeaponTrail weaponTrail2;
    public float weaponTrailSmoothStopTime = 0.3f;

    [Header("===攻击前后摇时间设置===")]
    public float attackPrecastTime = 0.5f;
    public float attackBackswingTime = 0.5f;

    private float precastTimer;
    private float backswingTimer;
    /// <summary>
    /// True from the moment durationTimer passes duration until the backswing completes; while it
    /// is set, ChannelUpdate neither damages nor moves.
    /// </summary>
    private bool bHasEnded;

    private float durationTimer;
    private float damageTickTimer;

    private Unit thisUnit;
    private AIAgent thisAgent;

    private UnitType unitTypeSaved;

    public override void AdditionalInit()
    {
        base.AdditionalInit();

        thisUnit = GetComponent<Unit>();
        thisAgent = GetComponent<AIAgent>();
        // Exits run on every pause, order or stun, spun or not; they restore this type.
        unitTypeSaved = thisUnit.unitType;

        animId1 = Animator.StringToHash(animStateName1);
        animId2 = Animator.StringToHash(animStateName2);
    }

    public override void SkillEnter()
    {
        base.SkillEnter();

        spinSoundEff = AudioManager.instance.AudioPlay(thisUnit.attachPoints.overhead.gameObject, spinSoundEffProto);
        spinEffObj = EffectSystem.CreateEffect(spinEff, thisUnit.attachPoints.overhead.position, thisUnit.attachPoints.chest.rotation).GetComponent<Effect>();
        spinEffObj.attachToTarget = thisUnit.attachPoints.chest;
        // Resuming the agent, rather than stopping it, lets it chase the target during the spin
        // through SetDestination in ChannelUpdate.
        thisAgent.ResumeAgent();

        weaponTrail1.Activate();
        weaponTrail2.Activate();

        unitTypeSaved = thisUnit.unitType;
        thisUnit.unitType = UnitType.STATIC;

        thisAgent.PlayAnimationFaded(animId2);
    }

    public override bool SkillCondition()
    {
        if (thisAgent.targetUnit != null
            && thisAgent.targetUnit.isAlive
            && !thisAgent.skillSet.IsAnySkillChanneling()
            && thisAgent.GetRealDistToTarget() < skillTriggerRange)
        {
            return true;
        }

        return false;
    }

    public override bool ChannelEndCondition()
    {
        // Assuming one call per frame, durationTimer runs from the start of the channel, precast
        // included. Duration 5 and precast 0.5 leave about 4.5 s of damage ticks, then
        // attackBackswingTime 0.5 of stunned pose, so the channel lasts about 5.5 s.
        durationTimer += Time.deltaTime;
        if (durationTimer > duration && !bHasEnded)
        {
            bHasEnded = true;
        }

        if (bHasEnded)
        {
            // StopAgent and the Stunned animation are reissued on every call during the backswing,
            // holding the unit still after the chase.
            backswingTimer += Time.deltaTime;

            thisAgent.PlayAnimationFaded(AiAnimState.Stunned);
            thisAgent.StopAgent();

            if (backswingTimer > attackBackswingTime)
            {
                // Clearing these timers before returning true leaves only precastTimer for
                // ChannelExitByCondition to reset.
                bHasEnded = false;
                backswingTimer = 0;
                durationTimer = 0;

                return true;
            }
        }

        return false;
    }

    public override void ChannelExitByCondition()
    {
        if (spinSoundEff != null)
        {
            spinSoundEff.Stop();
        }

        if (spinEffObj != null)
        {
            spinEffObj.StopSmoothly(0.3f);
        }

        weaponTrail1.StopSmoothly(weaponTrailSmoothStopTime);
        weaponTrail2.StopSmoothly(weaponTrailSmoothStopTime);

        // damageTickTimer is never reset on exit.
        precastTimer = 0;
        thisUnit.unitType = unitTypeSaved;
    }

    public override void ChannelExitByInterruption()
    {
        if (spinSoundEff != null)
        {
            spinSoundEff.Stop();
        }

        if (spinEffObj != null)
        {
            spinEffObj.StopSmoothly(0.3f);
            // Interruptions also come outside the channel, when the pooled effect may be reused.
            spinEffObj = null;
        }

        bHasEnded = false;
        precastTimer = backswingTimer = durationTimer = 0;
        weaponTrail1.StopSmoothly(weaponTrailSmoothStopTime);
        weaponTrail2.StopSmoothly(weaponTrailSmoothStopTime);
        thisUnit.unitType = unitTypeSaved;
    }

    public override void ChannelUpdate()
    {
        if (!bHasEnded)
        {
            precastTimer += Time.deltaTime;

            if (precastTimer >= attackPrecastTime)
            {
                // animId1 is requested again on every frame after precast.
                thisAgent.PlayAnimationFaded(animId1);

                damageTickTimer += Time.deltaTime;
                // The tick timer is zeroed rather than reduced, so ticks are at least
                // damageTickInterval apart; at 60 fps with 0.2, a tick fires every 13 frames,
                // about 0.217 s.
                if (damageTickTimer > damageTickInterval)
                {
                    damageTickTimer = 0;
                    List<Unit> unitList = DamageSystem.GetEnemyUnitsInSphere(thisUnit, thisUnit.attachPoints.spine.position, damageRadius);
                    for (int i = 0; i < unitList.Count; ++i)
                    {
                        // Knockback points outward from the spinner's position to each victim,
                        // normalised to unit length.
                        Vector3 knockDirection = unitList[i].transform.position - thisUnit.transform.position;
                        knockDirection.Normalize();

                        DamageSystem.UnitDamageTarget(thisUnit, unitList[i], DamageType.Melee,
                            damagePerInstance, damageForce, thisUnit.transform.position, knockDirection, 0f, true, true);

                        Vector3 targetPos = unitList[i].attachPoints.chest.position;
                        Quaternion rot = Quaternion.LookRotation(thisUnit.attachPoints.chest.position - targetPos);

                        for (int j = 0; j < damageEff.Length; ++j)
                        {
                            EffectSystem.CreateEffect(damageEff[j], targetPos, rot);
                        }
                    }

                    // The hit sound plays on every tick, even when no enemy was in range.
                    AudioManager.instance.AudioPlay(thisUnit.attachPoints.shootPoint.gameObject, damageSoundEff);
                }

                if (thisAgent.targetUnit != null)
                {
                    float sqrDist = UtilityFunctions.SqrDist2D(thisAgent.transform.position, thisAgent.targetUnit.transform.position);
                    // The destination comes from MagicUnitAvoidance, given the target's bound and
                    // the squared flat distance, instead of being the target's own position.
                    Vector3 pos = thisAgent.MagicUnitAvoidance(thisAgent.targetUnit.transform.position, thisAgent.targetUnit.GetBound(), sqrDist, thisAgent.minimalChaseRange);
                    thisAgent.SetDestination(pos);
                }
            }
        }
    }
}
