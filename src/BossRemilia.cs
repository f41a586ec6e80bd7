/*
 * Runs a scripted boss fight as a per-frame state machine. Update advances a shared stage clock,
 * takes the skill at the head of loopList and calls its method, which runs one frame of that
 * skill. Each skill method resets stageTimer and its own flags on the first frame of a run, while
 * isNewStage is true, and then steps through timed phases. At the end of the skill it calls
 * ExitSkill and sets isNewStage again. loopList is refilled from changeLoopList[loopPtr] whenever
 * it empties, so a phase list repeats until a health threshold or the target's death moves
 * loopPtr. Such moves wait for the running skill to end, through stopCurrentStage, and NEWRETURN
 * entries step loopPtr on to the next attack list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BossRemilia : MonoBehaviour
{
    public Xft.XffectCache EffectPool;
    /// <summary>
    /// Skill ids that Update dispatches on; count marks the number of real entries and has no case
    /// of its own, so it would fall to the default branch.
    /// </summary>
    public enum RemiSkill
    {
        REMI_SHOOT1,       
        REMI_SHOOT2,
        WALK,
        NNC,
        GUNGNIR1,
        GUNGNIR2,
        GUNGNIR3,
        JUMPHIT,
        JUMPHIT_BLOODSUCK,
        RETURN,
        ENDRETURN,
        NEWRETURN,
        count
    }
    [Header("===Basic===")]
    public Unit target;
    public int stage = 0;
    /// <summary>
    /// Seconds since the current skill run began; Update adds deltaTime every frame and each skill
    /// zeroes it in its first-frame branch, so all phase times below are measured from that reset.
    /// </summary>
    public float stageTimer;
    /// <summary>
    /// Read as a fraction by Update, which compares it with the 0.75 and 0.5 thresholds in
    /// changePoint.
    /// </summary>
    float bossHpPercent
    {
        get
        {
            return thisUnit.GetHpPercent();
        }
    }
    Unit thisUnit;
    Animator animator;
    public RemiSkill[] defaultLoopList;
    /// <summary>
    /// True when the next call into a skill method must start a fresh run; each skill clears it on
    /// entry and sets it again when its run ends.
    /// </summary>
    bool isNewStage=true;
    /// <summary>
    /// Queue of pending skills: Update runs the head, ExitSkill removes it, and an empty queue is
    /// rebuilt from changeLoopList[loopPtr].
    /// </summary>
    public  List<RemiSkill> loopList;
    /// <summary>
    /// Built in Start: attack lists at indexes 0, 2 and 4, single NEWRETURN transition entries at 1
    /// and 3, and ENDRETURN as the last entry.
    /// </summary>
    public List<RemiSkill[]> changeLoopList;
    /// <summary>
    /// Health fractions that trigger phase changes, consumed in order through changePtr.
    /// </summary>
    List<float> changePoint;
    /// <summary>
    /// Set when loopPtr is moved; the next ExitSkill then drops the whole remaining queue instead
    /// of one entry, so the new list loads once the running skill finishes.
    /// </summary>
    bool stopCurrentStage=false;
    /// <summary>
    /// Count of health thresholds crossed; JumpHit adds it to JumpNumberConstant, so with a
    /// constant of 3 the three phases jump 3, 4 and 5 times.
    /// </summary>
    public int stageCount = 0;



    /// <summary>
    /// Caches components, hides the aim lines, trail and slash effects, and builds the phase data.
    /// The two aim lines are turned to -rangeDeg and +rangeDeg so they outline the cone Gungnir
    /// uses to decide whether a throw locks on.
    /// </summary>
    void Start()
    {
        stageTimer = 0;
        thisUnit = GetComponent<Unit>();
        animator = GetComponent<Animator>();
        isNewStage = true;

        lineRendererL.enabled = false;
        lineRendererL.transform.localEulerAngles = new Vector3(0, -rangeDeg, 0);
        lineRendererR.enabled = false;
        lineRendererR.transform.localEulerAngles = new Vector3(0, rangeDeg, 0);
        trail.Deactivate();

        slashR.DeActive();
        slashL.DeActive();


        changePoint = new List<float>(new float[] { 0.75f, 0.5f });


        changeLoopList = new List<RemiSkill[]>();
        // First attack phase, used from the start until health falls to 0.75.
        changeLoopList.Add(new RemiSkill[] { RemiSkill.RETURN,
            RemiSkill.REMI_SHOOT1,
            RemiSkill.GUNGNIR1, RemiSkill.JUMPHIT,
            RemiSkill.REMI_SHOOT1, RemiSkill.WALK,
            RemiSkill.REMI_SHOOT1 });
        // Reached when health first falls to 0.75: NEWRETURN blinks the boss to RemiReturnPoint
        // and then advances loopPtr to index 2.
        changeLoopList.Add(new RemiSkill[] { RemiSkill.NEWRETURN });
        changeLoopList.Add(new RemiSkill[] { RemiSkill.NNC,
            RemiSkill.GUNGNIR2,
            RemiSkill.JUMPHIT, RemiSkill.REMI_SHOOT2,
            RemiSkill.WALK, RemiSkill.REMI_SHOOT2,
            RemiSkill.RETURN, RemiSkill.REMI_SHOOT2 });
        changeLoopList.Add(new RemiSkill[] { RemiSkill.NEWRETURN });
        // Final attack phase, entered through index 3 after health falls to 0.5; it opens with the
        // blood-suck jump.
        changeLoopList.Add(new RemiSkill[] { RemiSkill.JUMPHIT_BLOODSUCK,
            RemiSkill.REMI_SHOOT2,
            RemiSkill.WALK, RemiSkill.REMI_SHOOT2,
            RemiSkill.RETURN, RemiSkill.REMI_SHOOT2,
            RemiSkill.NNC, RemiSkill.GUNGNIR3});
        // Used only when the target dies; Update jumps straight to this index and disables the
        // boss once this return completes.
        changeLoopList.Add(new RemiSkill[] { RemiSkill.ENDRETURN });
    }

    /// <summary>
    /// Undoes any mid-skill state so none of it outlives the component: aim lines off, animator
    /// speed back to 1 after Gungnir's slowed gather, a caught unit released, and the gather
    /// effect, NNC particles and sound and the trail stopped.
    /// </summary>
    void OnDisable()
    {
        lineRendererL.enabled = false;
        lineRendererR.enabled = false;
        animator.speed = 1;
        // bloodSuckTarget is set only between a catch and its release in JumpHit; a dead unit gets
        // ground snapping back and its stun removed, but its collider and rigidbody are left as
        // they are.
        if (bloodSuckTarget)
        {
            if (bloodSuckTarget.isAlive)
            {
                bloodSuckTarget.thisCollider.enabled = true;
                bloodSuckTarget.thisRigidbody.velocity = Vector3.zero;
                bloodSuckTarget.thisRigidbody.isKinematic = false;
            }
            bloodSuckTarget.enableKeepOnGround = true;
            bloodSuckTarget.StatusManager.RemoveStatus(typeof(StunStatus));
        }
        if (RemiliaGatherEffect)
        {
            RemiliaGatherEffect.StopSmoothly(1f);
        }
        if (nncEffects)
        {
            nncEffects.Stop();
        }
        if (_nncSound)
        {
            _nncSound.Stop();
        }
        if (trail)
        {
            trail.StopSmoothly(0.5f);
        }
    }




    #region Parameter
    [Header("===Shoot===")]
    public int bulletNumber = 5;
    public float bulletInterval = 0.1f;
    /// <summary>
    /// Per-shot yaw: shot k leaves at startAngleOffset + angleInterval * k degrees from the boss's
    /// facing, so with 30 and -12 over 9 shots it sweeps 30, 18, 6 and on down to -66. RemiShoot
    /// negates both for the mirrored second sweep of a double shot and negates them back
    /// afterwards.
    /// </summary>
    public float startAngleOffset = 30;
    public float angleInterval = -12;
    public float shootPrepTime = 0.5f;

    public float basicBulletDamage = 20;
    public DamageType basicBulletDamageType = DamageType.Ranged;
    public float basicBulletDamageForce = 500;

    /// <summary>
    /// Set from the dShoot argument on each call; hasdoubleShoot records that the mirrored second
    /// sweep has begun.
    /// </summary>
    public bool doubleShoot;
    public bool hasdoubleShoot = false;
    public AudioSource shootSound;

    /// <summary>
    /// Countdown to the next shot. It starts at 0 and a shot fires only once it is below zero, so
    /// the first shot comes one frame after the prep time ends.
    /// </summary>
    float bulletTimer;
    int bulletCount;
    bool shootDone = false;

    [Header("===Walk===")]
    public float moveSpeed = 2;
    public float moveTime = 1;
    Vector3 walkDir;


    [Header("===JumpHit===")]
    public int JumpNumberConstant = 3;
    public float knockBackUpSpeed;
    public float maxJumpDistance = 5;
    public float damageRidus = 3;
    public float damage = 10;

    public float prepareTime = 0.2f;
    public float jumpTime = 0.1f;
    public float jumpHeight = 1f;
    public float stunTime = 0.3f;
    public float knockBackTime = 0.3f;
    public float knockBackSpeed = 8;
    public Image bsCutInObject;
    public AudioSource bsCutInAudio;
    public Xft.XWeaponTrail trail;
    /// <summary>
    /// Jumps completed in the current JumpHit skill. jumpCount % 3 picks the animation and slash
    /// side, jumpCount % 2 picks the sidestep direction, and the count returns to 0 when the skill
    /// ends.
    /// </summary>
    int jumpCount = 0;
    /// <summary>
    /// Number of jumps for the current JumpHit skill, recomputed at the start of every jump.
    /// </summary>
    int JumpNumber = 3;

    /// <summary>
    /// Landing point fixed at takeoff; together with startPos it defines the arc that each jump
    /// frame interpolates along.
    /// </summary>
    Vector3 newPos;
    Vector3 startPos;
    bool jumpTrigger = true;
    /// <summary>
    /// Makes the landing hit run only once per jump.
    /// </summary>
    bool jumpDamageFlag = false;

    public float bloodSuckDamage = 100;
    public float bloodRecovery = 100;
    /// <summary>
    /// Seconds a caught unit is held; the drain damage and the boss's healing are spread evenly
    /// over this time.
    /// </summary>
    public float caughtTime = 3;
    Unit bloodSuckTarget;
    /// <summary>
    /// Counts down the hold; while it is positive JumpHit pins and drains the caught unit instead
    /// of finishing the jump.
    /// </summary>
    float caughtTimer = 0;
    public float lastJumpRecoveryTime = 0.5f;
    public float throwTime = 1;
    public float throwSpeed = 12;
    public float throwUpSpeed = 5;
    /// <summary>
    /// Stage time after which the current jump ends: 0 for earlier jumps, so they end on the
    /// landing frame, or extended by recovery time, plus the hold time after a catch, on the last
    /// jump.
    /// </summary>
    float jumpTotalTime = 0;
    bool hasCutInBS = false;

    public Xft.XffectComponent slashR;
    public Xft.XffectComponent slashL;

    public AudioSource jumpSound;
    public AudioSource slashSound;
    public AudioSource hitSound;
    public AudioSource suckSound;
    public AudioSource suckEndSound;


    [Header("===Gungnir===")]
    public float turnSpeed = 50;
    /// <summary>
    /// Half-angle of the lock cone: a target within this many degrees of the boss's facing when
    /// aiming ends gets a spear that is told to follow it.
    /// </summary>
    public float rangeDeg = 15;
    public LineRenderer lineRendererL;
    public LineRenderer lineRendererR;
    public float gungnirPrepTime=0.5f;
    public float gungnirThrowTime=0.2f;
    public float gungnirThrowBackTime=0.2f;
    /// <summary>
    /// Overwritten by Gungnir on each call; gungnirAimTime[i] is the aim duration of throw i, so it
    /// needs at least GungnirNumber entries.
    /// </summary>
    public int GungnirNumber=1;
    float[] gungnirAimTime = {2};
    public AudioSource gungnirGather1;
    public AudioSource gungnirGather2;
    public AudioSource gungnirGather3;
    public AudioSource gungnirSound;
    public Image gungnirCutInObject;
    public AudioSource gungnirCutInAudio;
    /// <summary>
    /// Pooled gather effect of the current throw; GatherEffected marks that one is active, so it is
    /// fetched once per throw and stopped when the spear fires.
    /// </summary>
    Xft.XffectComponent RemiliaGatherEffect;
    bool GatherEffected = false;
    bool locked;
    bool hasAimed;
    bool hasFired;
    /// <summary>
    /// Throw index within the current Gungnir skill; it survives the per-throw isNewStage resets
    /// and returns to 0 when the skill exits.
    /// </summary>
    int gungnirCount;
    /// <summary>
    /// The cut-in flags are never cleared, so each spell title shows once per component instance.
    /// </summary>
    bool hasCutInGungnir = false;



    [Header("===NoNightCity===")]
    public float nncTime=2;
    public float nncPrepTime=0.8f;
    public float nncBackTime=1;
    public ParticleSystem nncEffects;
    public AudioSource nncSound;
    public Image nncCutInObject;
    public AudioSource nncCutInAudio;
    /// <summary>
    /// Playing instance returned by AudioManager, kept so it can be stopped when the loop ends or
    /// the component is disabled.
    /// </summary>
    AudioSource _nncSound;
    /// <summary>
    /// Counts down to the next explosion wave; it starts at 0, so the first wave fires on the first
    /// attack frame and later ones every nncExpTimeInterval seconds.
    /// </summary>
    float nncExpTimer;
    public float nncExpTimeInterval=0.5f;
    public float nncDamage=30;
    public float nncRadius=2;
    public float nncStunTime=0.3f;
    bool nncLoop;
    bool nncEnd;
    /// <summary>
    /// While the target stands within centerRadius of the boss it takes centerDamage per second
    /// inside an nncRadius sphere around itself; beyond that radius it gets a targeted blast each
    /// wave instead.
    /// </summary>
    public float centerDamage = 30;
    public float centerRadius = 5;
    bool hasCutInNNC = false;


    [Header("===Return===")]
    public Transform RemiReturnPoint;
    /// <summary>
    /// False while a return is in progress; the death handling in Update waits for it before
    /// disabling the boss.
    /// </summary>
    bool returnDone = true;
    public bool effected;
    bool endReturn;
    public AudioSource disappearSound;
    public AudioSource appearSound;
    #endregion




    /// <summary>
    /// Index of the next health threshold in changePoint.
    /// </summary>
    int changePtr=0;
    /// <summary>
    /// Index into changeLoopList of the list that refills loopList.
    /// </summary>
    int loopPtr=0;
    /// <summary>
    /// Advances the shared stage clock, applies phase changes and the target's death, then runs one
    /// frame of the skill at the head of loopList.
    /// </summary>
    void Update()
    {
        stageTimer += Time.deltaTime;




        // Only one threshold is consumed per frame, so a hit from 0.8 to 0.4 moves loopPtr to 1 on
        // one frame and to 3 on the next. Threshold n (counting from 1) points loopPtr at
        // transition entry 2n-1, and the running skill still finishes first because
        // stopCurrentStage only acts in ExitSkill.
        if (changePoint.Count > changePtr && bossHpPercent <= changePoint[changePtr])
        {
            changePtr++;
            if (changeLoopList.Count > changePtr*2-1)
            {
                loopPtr = changePtr*2-1;
                stopCurrentStage = true;
                stageCount++;
            }
        }

        if (target.GetHp()<=0)
        {

            // Once, the boss switches to the last entry, ENDRETURN. It moves the return point 1.5
            // units in front of the dead target on z so the boss reappears beside the body.
            if (loopPtr!= changeLoopList.Count - 1)
            {
                returnDone = false;
                RemiReturnPoint.position = new Vector3(target.transform.position.x, RemiReturnPoint.position.y, target.transform.position.z+1.5f);
                loopPtr = changeLoopList.Count - 1;
                stopCurrentStage = true;
            }

            // Once returnDone is true the boss idles and the component disables itself; returnDone
            // was cleared at the switch above, so the boss keeps acting until a return run
            // completes.
            if (returnDone)
            {
                animator.CrossFade("Idle", 0.3f);
                enabled = false;
                return;
            }
        }

        // An empty queue restarts the current phase list, so each list repeats as a cycle; the
        // array is copied into a new List, so removals never touch changeLoopList.
        if (loopList.Count <= 0)
        {
            loopList = new List<RemiSkill>(changeLoopList[loopPtr]);
        }
        switch (loopList[0])
        {
            case RemiSkill.REMI_SHOOT1:
                RemiShoot(9);
                break;
            case RemiSkill.REMI_SHOOT2:
                RemiShoot(9, true);
                break;
            case RemiSkill.WALK:
                Walk();
                break;
            case RemiSkill.NNC:
                // The cut-in plays only on the first NNC of the fight.
                if (!hasCutInNNC)
                {
                    UI_Controller.instance.uiSpellEffect.CutIn(nncCutInObject, "红符「红色不夜城」", nncCutInAudio);
                    hasCutInNNC = true;
                }              
                NoNightCity();
                break;
            case RemiSkill.GUNGNIR1:
                if (!hasCutInGungnir)
                {
                    UI_Controller.instance.uiSpellEffect.CutIn(gungnirCutInObject, "神枪「Spear the Gungnir」", gungnirCutInAudio);
                    hasCutInGungnir = true;
                }              
                // Gungnir(n, times) throws n spears with per-throw aim durations, and later throws
                // in a set aim for less time.
                Gungnir(1, new float[] { 3 });
                break;
            case RemiSkill.GUNGNIR2:
                Gungnir(2, new float[] { 3, 2 });
                break;
            case RemiSkill.GUNGNIR3:
                Gungnir(3, new float[] { 3, 2, 1.3f });
                break;
            case RemiSkill.JUMPHIT:
                JumpHit();
                break;
            case RemiSkill.JUMPHIT_BLOODSUCK:
                if (!hasCutInBS)
                {
                    UI_Controller.instance.uiSpellEffect.CutIn(bsCutInObject, "红魔「Scarlet Devil」", bsCutInAudio);
                    hasCutInBS = true;
                }          
                JumpHit(true);
                break;
            case RemiSkill.RETURN:
                Return();
                break;
            case RemiSkill.ENDRETURN:
                Return(true);
                break;
            case RemiSkill.NEWRETURN:
                Return(false, true);
                break;
            default:
                Debug.Log("BossStageError");
                break;
        }
    }

    #region RemiShoot
    /// <summary>
    /// Turns toward the target during shootPrepTime, then fires bulletNumber shots bulletInterval
    /// apart, each a slow and a fast bullet on the same heading from the shoot point. With dShoot a
    /// mirrored second sweep follows, cast with the other hand's animation.
    /// </summary>
    void RemiShoot(int shootNum, bool dShoot = false)
    {
        doubleShoot = dShoot;
        bulletNumber = shootNum;
        if (isNewStage)
        {
            stageTimer = 0;
            isNewStage = false;
            shootDone = false;
            animator.CrossFade("Spell_L", 0.3f);
            bulletTimer = 0;
            bulletCount = 0;

            hasdoubleShoot = false;
        }

        if (stageTimer < shootPrepTime)
        {
            Quaternion lookRotation = Quaternion.LookRotation(target.transform.position - transform.position, Vector3.up);
            // The lerp factor grows from 0 to 1 across the prep time, so the turn starts gently
            // and ends facing the target.
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, stageTimer / shootPrepTime);
        }
        else
        {
            if (bulletCount < bulletNumber)
            {
                if (bulletTimer < 0)
                {
                    bulletTimer = bulletInterval;
                    Quaternion lookRotation = thisUnit.transform.rotation;
                    lookRotation *= Quaternion.AngleAxis(startAngleOffset, Vector3.up);
                    lookRotation *= Quaternion.AngleAxis(angleInterval * bulletCount, Vector3.up);
                    Bullet bullet = BulletSystem.CreateBullet(thisUnit, BulletType.BulletBossRemiliaBasicSlow, thisUnit.attachPoints.shootPoint.position, lookRotation, true);
                    bullet.SetBulletDamage(basicBulletDamage, basicBulletDamageType, basicBulletDamageForce);
                    bullet = BulletSystem.CreateBullet(thisUnit, BulletType.BulletBossRemiliaBasicFast, thisUnit.attachPoints.shootPoint.position, lookRotation, true);
                    bullet.SetBulletDamage(basicBulletDamage, basicBulletDamageType, basicBulletDamageForce);

                    if (shootSound)
                    {
                        AudioManager.instance.AudioPlay(gameObject, shootSound);
                    }


                    bulletCount += 1;
                    // After the first sweep of a double shot, the count restarts and both angle
                    // values flip sign, so the second sweep mirrors the first.
                    if(doubleShoot && !hasdoubleShoot && bulletCount >= bulletNumber)
                    {
                        bulletCount = 0;
                        startAngleOffset = -startAngleOffset;
                        angleInterval = -angleInterval;
                        hasdoubleShoot = true;
                        animator.CrossFade("Spell_R", 0.1f);
                    }

                    // At the end of the mirrored sweep the signs flip back, leaving the public
                    // angle fields as they were for the next call.
                    if (bulletCount >= bulletNumber && hasdoubleShoot)
                    {                       
                        startAngleOffset = -startAngleOffset;
                        angleInterval = -angleInterval;
                    }
                }
                bulletTimer -= Time.deltaTime;
            }
            else
            {
                if (!shootDone)
                {
                    animator.CrossFade("Idle", 0.3f);
                    shootDone = true;
                }
            }

            // The skill is time-boxed: it ends 3 s after the run began, a time that includes the
            // prep, whether or not every shot has been fired.
            if (stageTimer >= 3)
            {
                ExitSkill();
                isNewStage = true;
            }
        }
    }
    #endregion

    #region Gungnir
    /// <summary>
    /// Runs one throw per run: face the target, aim with the cone lines and a gather effect, decide
    /// the lock, throw, then recover. Each throw sets isNewStage so the next call starts the next
    /// throw, and ExitSkill runs only after the last. Example with prep 0.5, aim 3, throw 0.2 and
    /// back 0.2: the lines show from 0.5 to 3.5 s, the lock is decided at 3.5, the spear fires
    /// after 3.7 and the next throw begins after 3.9.
    /// </summary>
    void Gungnir(int gunNum, float[] gunAimTime)
    {
        GungnirNumber=gunNum;
        gungnirAimTime = gunAimTime;

        if (isNewStage)
        {
            stageTimer = 0;
            isNewStage = false;
            animator.CrossFade("Throw", 0.1f);
            animator.speed = 1;
            hasAimed = false;
            hasFired = false;
        }

        // Keeps the gather effect on the spear hand while the boss animates.
        if (GatherEffected)
        {
            RemiliaGatherEffect.transform.position = thisUnit.attachPoints.rightWeapon.position;
        }


        if (stageTimer < gungnirPrepTime)
        {
            Quaternion lookRotation = Quaternion.LookRotation(target.transform.position - transform.position, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, stageTimer / gungnirPrepTime);
        }
        else if (stageTimer < (gungnirPrepTime+gungnirAimTime[gungnirCount]))
        {
            lineRendererL.enabled = true;
            lineRendererR.enabled = true;
            Vector3 dir = target.transform.position - transform.position;

            // Unlike the prep lerp, the aim turn is capped at turnSpeed degrees per second, so a
            // fast-moving target can slip out of the cone.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), turnSpeed * Time.deltaTime);

            // Each successive throw gathers with a faster animation. Example: counts 0, 1, 2 give
            // speeds 0.37, 0.56, 0.93.
            animator.speed = 0.37f + gungnirCount * 0.10f + gungnirCount * gungnirCount * 0.09f;
            if (!GatherEffected)
            {
                
                // Fetched once per throw; GatherEffected stays true until the spear fires.
                RemiliaGatherEffect = EffectPool.GetEffect("RemiliaGungnirGather");
                GatherEffected = true;
                RemiliaGatherEffect.Active();

                // Only throw indexes 0 to 2 have a gather sound; any later throw plays none.
                switch (gungnirCount)
                {
                    case 0:
                        AudioManager.instance.AudioPlay(gameObject, gungnirGather1);
                        break;
                    case 1:
                        AudioManager.instance.AudioPlay(gameObject, gungnirGather2);
                        break;
                    case 2:
                        AudioManager.instance.AudioPlay(gameObject, gungnirGather3);
                        break;
                }
            }

        }
        else
        {
            // First frame after aiming: restore the animator speed, hide the lines, replay the
            // throw and measure the angle between facing and target once to set the lock.
            if (!hasAimed)
            {
                animator.speed = 1;
                lineRendererL.enabled = false;
                lineRendererR.enabled = false;
                animator.CrossFade("Throw", 0.1f);
                hasAimed = true;
                Vector3 dir = target.transform.position - transform.position;
               
                if (Vector3.Angle(transform.forward,dir) < rangeDeg)
                {
                    locked = true;
                }
                else
                {
                    locked = false;
                }
            }
            if (stageTimer > gungnirPrepTime+gungnirAimTime[gungnirCount] + gungnirThrowTime)
            {
                if (!hasFired)
                {
                    if (GatherEffected)
                    {
                        GatherEffected = false;
                        RemiliaGatherEffect.StopSmoothly(1f);
                    }

                    hasFired = true;
                    // The spear spawns at the right hand with the shoot point's rotation, and only
                    // a locked spear is given the target to follow.
                    Bullet b = BulletSystem.CreateBullet(thisUnit, BulletType.BulletBossRemiliaGungnir, thisUnit.attachPoints.rightWeapon.position, thisUnit.attachPoints.shootPoint.rotation, true);
                    if (locked)
                    {
                        b.GetComponent<BulletStraightFollow>().targetUnit = target;
                    }

                    if (gungnirSound)
                    {
                        AudioManager.instance.AudioPlay(gameObject, gungnirSound);
                    }
                }
                if (stageTimer > gungnirPrepTime + gungnirAimTime[gungnirCount] + gungnirThrowTime + gungnirThrowBackTime)
                {
                    // Throw done: the next call starts the next throw, or after the last one the
                    // skill exits and the throw count resets.
                    gungnirCount++;
                    isNewStage = true;
                    if (gungnirCount >= GungnirNumber)
                    {
                        ExitSkill();
                        gungnirCount = 0;
                    }
                }
            }
        }
    }
    #endregion
    #region JumpHit

    /// <summary>
    /// Casts a sphere of radius 0.5 from the boss along jumpDir and returns maxJumpDistance when
    /// nothing is hit.
    /// </summary>
    float CheckJumpPossible(Vector3 jumpDir)
    {
        Ray ray;

        ray = new Ray();
        RaycastHit hit;
        float jumpDist = maxJumpDistance;
        ray.origin = transform.position;
        ray.direction = jumpDir;

        // A hit shortens the jump to the distance of the blocking surface so the boss does not
        // leap through it.
        if (Physics.SphereCast(ray, 0.5f, out hit, maxJumpDistance, 536870913))
        {
            jumpDist = hit.distance;
        }
        return jumpDist;
    }


    /// <summary>
    /// Performs a series of leaping slashes, one per run: face the target during prepareTime, jump
    /// along an arc in jumpTime, then hit on landing. In the improved form the first enemy hit is
    /// caught and drained, which makes that jump the last one.
    /// </summary>
    void JumpHit(bool improved = false)
    {
        if (isNewStage)
        {
            stageTimer = 0;
            isNewStage = false;
            // Recomputed on every jump, so a threshold crossed partway through the skill changes
            // how many jumps remain.
            JumpNumber = JumpNumberConstant + stageCount;
            // Animation and slash pattern cycle with the jump index: 0 right, 1 left, 2 both.
            switch (jumpCount % 3)
            {
                case 0:
                    animator.CrossFade("Jump_1", 0.05f);
                    break;
                case 1:
                    animator.CrossFade("Jump_2", 0.05f);
                    break;
                case 2:
                    animator.CrossFade("Jump_3", 0.05f);
                    break;
            }

            jumpTrigger = true;
            trail.Activate();
            jumpDamageFlag = false;
            caughtTimer = 0;
            // No run starts out holding anyone; the hold fields are cleared at the start of every
            // jump.
            bloodSuckTarget = null;
        }

        if (stageTimer < prepareTime)
        {
            Quaternion lookRotation = Quaternion.LookRotation(target.transform.position - transform.position, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, stageTimer / prepareTime);
        }
        else
        {
            if (jumpTrigger)
            {
                jumpTrigger = false;
                startPos = transform.position;
                Vector3 dir = target.transform.position - transform.position;
                // A target beyond reach is not leapt at. The boss instead hops 20 to 40 degrees
                // off the target line, to one side on odd jumps and the other on even ones, for a
                // distance cut short by any obstacle. The even side uses the integer overload of
                // Random.Range, so it gives only whole angles from -40 to -21.
                if (dir.sqrMagnitude > maxJumpDistance * maxJumpDistance)
                {
                    if (jumpCount % 2 == 1)
                    {
                        dir = Quaternion.AngleAxis(UnityEngine.Random.Range(20f, 40f), Vector3.up) * dir;
                        dir = dir.normalized;
                    }
                    else
                    {
                        dir = Quaternion.AngleAxis(UnityEngine.Random.Range(-40, -20), Vector3.up) * dir;
                        dir = dir.normalized;
                    }
                    float _jumpDist;
                    _jumpDist = CheckJumpPossible(dir);

                    newPos = transform.position + dir * _jumpDist;
                }
                else
                {
                    //predict
                    Vector3 predictPos = target.transform.position + target.thisRigidbody.velocity * (jumpTime);
                    float dist = Vector3.Distance(transform.position, predictPos);
                    // Lands short of the predicted spot by both colliders' half-widths plus 0.5.
                    // Example: a distance of 4 with half-widths of 0.5 each gives (4 - 1.5) / 4 =
                    // 0.625, which lands 1.5 units from it. Vector3.Lerp clamps the fraction, so a
                    // negative one leaves the boss where it is.
                    float distLength=(dist - thisUnit.thisCollider.bounds.extents.x- target.thisCollider.bounds.extents.x-0.5f) / dist;

                    newPos = Vector3.Lerp(transform.position, predictPos, distLength);
                }
                Vector3 jumpVec = newPos - startPos;
                // LookRotation is skipped for a zero-length jump.
                if (jumpVec != Vector3.zero)
                {
                    transform.rotation = UnityEngine.Quaternion.LookRotation(jumpVec);//reset lookRot
                }
                switch (jumpCount % 3)
                {
                    case 0:
                        slashR.Active();
                        break;
                    case 1:
                        slashL.Active();
                        break;
                    case 2:
                        slashR.Active();
                        slashL.Active();//双击时为双斩
                        break;
                }

                if (jumpSound)
                {
                    AudioManager.instance.AudioPlay(gameObject, jumpSound);
                }
            }
            // Jump progress runs from 0 to 1 over jumpTime. Horizontal motion is linear, while the
            // height rises to newPos.y + jumpHeight in the first half and falls back in the
            // second. Example: jumpTime 0.1 after a prep of 0.2 puts the peak at stage time 0.25.
            float scaleTimer = (stageTimer - prepareTime) / (jumpTime);
            if (scaleTimer < 1)
            {
                Vector3 lerpVec = Vector3.Lerp(startPos, newPos, scaleTimer);

                scaleTimer *= 2;
                if (scaleTimer < 1)
                {
                    lerpVec.y = Mathf.Lerp(startPos.y, newPos.y + jumpHeight, scaleTimer);
                }
                else
                {
                    lerpVec.y = Mathf.Lerp(newPos.y + jumpHeight, newPos.y, scaleTimer - 1);
                }
                transform.position = lerpVec;
            }
            else
            {
                // On landing, once per jump, every enemy unit within damageRidus is hit.
                if (!jumpDamageFlag)
                {
                    jumpDamageFlag = true;
                    if (slashSound)
                    {
                        AudioManager.instance.AudioPlay(gameObject, slashSound);
                    }

                    Collider[] colliderGroup = Physics.OverlapSphere(transform.position, damageRidus, (int)Unit.UnitLayerMask);

                    foreach (var item in colliderGroup)
                    {
                        Unit otherUnit = item.GetComponent<Unit>();
                        if (thisUnit.IsEnemy(otherUnit))
                        {
                            // In the improved form the first enemy found is caught instead of hit:
                            // its collider goes off, its body turns kinematic, it is stunned for
                            // the hold plus 1 s, and jumpCount is set to JumpNumber so this jump
                            // is the last. The break leaves the loop, so no other enemy in range
                            // is damaged on this landing.
                            if (improved)
                            {

                                bloodSuckTarget = otherUnit;
                                bloodSuckTarget.thisCollider.enabled = false;
                                UnitStatus status = null;
                                if (stunTime > 0)
                                {
                                    status = new StunStatus(bloodSuckTarget, caughtTime + 1, thisUnit);
                                    bloodSuckTarget.AddStatus(status);
                                }
                                bloodSuckTarget.thisRigidbody.isKinematic = true;
                                bloodSuckTarget.enableKeepOnGround = false;
                                caughtTimer = caughtTime;
                                animator.CrossFade("Catch", 0f);
                                jumpCount = JumpNumber;

                                // Starts one drain visual for every 0.6 s of the hold, each
                                // travelling from the caught unit to the boss over 1 s.
                                for (float delay = 0; delay < caughtTime; delay += 0.6f)
                                {
                                    BloodSuckEffect(bloodSuckTarget, thisUnit, 1, delay);
                                }
                                if (suckSound)
                                {
                                    AudioManager.instance.AudioPlay(gameObject, suckSound);
                                }
                                // Turns the caught unit to face the boss on the horizontal plane.
                                Vector3 lookVec = thisUnit.transform.position;
                                lookVec.y = bloodSuckTarget.transform.position.y;
                                bloodSuckTarget.transform.LookAt(lookVec);
                                break;

                            }

                            DamageSystem.UnitDamageTarget(thisUnit, otherUnit, DamageType.Melee, damage, 500, otherUnit.attachPoints.chest.position, otherUnit.transform.position - thisUnit.transform.position);
                            UnitStatus _status = null;
                            if (stunTime > 0)
                            {
                                _status = new StunStatus(otherUnit, stunTime, thisUnit);
                                otherUnit.AddStatus(_status);
                            }
                            if (knockBackTime > 0)
                            {
                                _status = new KnockbackStatus(otherUnit, knockBackSpeed, knockBackUpSpeed, transform.forward, knockBackTime, thisUnit);
                                otherUnit.AddStatus(_status);
                            }

                            if (hitSound)
                            {
                                AudioManager.instance.AudioPlay(gameObject, hitSound);
                            }
                        }
                    }

                    // The last jump, including one that ended in a catch, adds recovery time;
                    // earlier jumps end on the landing frame.
                    if (jumpCount + 1 >= JumpNumber)
                    {
                        jumpTotalTime = prepareTime + jumpTime + lastJumpRecoveryTime;
                    }
                    else
                    {
                        jumpTotalTime = 0;
                    }
                }
                // During the hold the caught unit is placed so its chest sits at the boss's right
                // hand. It loses bloodSuckDamage spread over caughtTime while the boss gains
                // bloodRecovery; with 100 over 3 s that is about 33.3 per second each way.
                if (caughtTimer > 0)
                {
                    caughtTimer -= Time.deltaTime;
                    bloodSuckTarget.transform.position = thisUnit.attachPoints.rightWeapon.position - (bloodSuckTarget.attachPoints.chest.position - bloodSuckTarget.transform.position);
                    DamageSystem.UnitDamageHPTarget(thisUnit, bloodSuckTarget, DamageType.Direct, bloodSuckDamage / caughtTime * Time.deltaTime, 500,
                       thisUnit.attachPoints.rightWeapon.position, thisUnit.transform.forward);
                    thisUnit.HpIncrease(bloodRecovery / caughtTime * Time.deltaTime);

                    // A caught unit that dies ends the hold at once, and stageTimer 999 passes the
                    // jumpTotalTime check straight away.
                    if (!bloodSuckTarget.isAlive)
                    {
                        caughtTimer = 0;
                        stageTimer = 999;
                    }
                }
                else
                {
                    // Release, which runs once because bloodSuckTarget is cleared at its end: a
                    // short stun, physics restored if the unit is alive, a throw along the boss's
                    // facing, a hit equal to the unit's GetDp(), and the end of the jump pushed
                    // past the hold.
                    if (improved)
                    {
                        if (bloodSuckTarget)
                        {
                            UnitStatus _status = null;
                            if (stunTime > 0)
                            {
                                _status = new StunStatus(bloodSuckTarget, 1, thisUnit);
                                bloodSuckTarget.AddStatus(_status);
                            }
                            if (bloodSuckTarget.isAlive)
                            {
                                bloodSuckTarget.thisCollider.enabled = true;
                                bloodSuckTarget.thisRigidbody.velocity = Vector3.zero;
                                bloodSuckTarget.thisRigidbody.isKinematic = false;
                            }
                            bloodSuckTarget.enableKeepOnGround = true;
                            if (throwTime > 0)
                            {
                                _status = new KnockbackStatus(bloodSuckTarget, throwSpeed, throwUpSpeed, transform.forward, throwTime, thisUnit);
                                bloodSuckTarget.AddStatus(_status);
                            }
                            if (suckEndSound)
                            {
                                AudioManager.instance.AudioPlay(gameObject, suckEndSound);
                            }
                            DamageSystem.UnitDamageTarget(thisUnit, bloodSuckTarget, DamageType.Direct, bloodSuckTarget.GetComponent<Unit>().GetDp(), 500,
                                thisUnit.attachPoints.rightWeapon.position, thisUnit.transform.forward);
                            EffectSystem.CreateEffect(EffectType.BossRemiliaBloodSuckEnd, bloodSuckTarget.attachPoints.chest.position, Quaternion.identity);

                            jumpTotalTime = prepareTime + jumpTime + caughtTime + lastJumpRecoveryTime;
                            bloodSuckTarget = null;
                        }
                    }

                    // jumpCount advances only after jumpTotalTime; after a catch it already equals
                    // JumpNumber, so the skill ends here.
                    if (stageTimer > jumpTotalTime)
                    {
                        jumpCount = jumpCount + 1;
                        isNewStage = true;
                        if (jumpCount >= JumpNumber)
                        {
                            trail.StopSmoothly(0.5f);
                            ExitSkill();
                            jumpCount = 0;
                        }
                    }
                }

            }
        }
    }
    #endregion

    #region BS_Effect


    /// <summary>
    /// Runs the travelling drain effect as a coroutine, so several can overlap with different
    /// delays.
    /// </summary>
    void BloodSuckEffect(Unit start, Unit end, float time, float delay = 0)
    {
        StartCoroutine(BloodSuckEffectMove(start, end, time, delay));
    }


    /// <summary>
    /// After the delay, takes a pooled effect only if both units are still alive, then moves it
    /// from the start chest to the end chest over time seconds, following both as they move. The
    /// loop runs at least one frame, and Vector3.Lerp stops it at the end point.
    /// </summary>
    IEnumerator BloodSuckEffectMove(Unit start, Unit end, float time, float delay)
    {
        yield return new WaitForSeconds(delay);
        Xft.XffectComponent effect = null;

        if (start.isAlive && end.isAlive)
        {
            effect = EffectPool.GetEffect("RemiliaBloodSuck");
            effect.transform.position = start.attachPoints.chest.position;
            effect.Active();
        }


        if (effect)
        {
            float timer = 0;
            do
            {
                timer += Time.deltaTime;
                effect.transform.position = Vector3.Lerp(start.attachPoints.chest.position, end.attachPoints.chest.position, timer / time);
                yield return null;
            } while (timer < time);
        }
    }

    #endregion

    #region NNC


    /// <summary>
    /// Channels a spell: it starts the particles and the looping sound, turns to face the target,
    /// then for nncTime deals close-range damage and calls waves of delayed explosions before
    /// winding down and exiting.
    /// </summary>
    void NoNightCity()
    {
        if (isNewStage)
        {
            stageTimer = 0;
            isNewStage = false;
            animator.CrossFade("Spell_Loop_Start", 0.1f);
            nncEffects.Play();
            if (nncSound)
            {
                _nncSound = AudioManager.instance.AudioPlay(gameObject, nncSound);
            }

            nncExpTimer = 0;
            nncLoop = false;
            nncEnd = false;
        }

        if (stageTimer < nncPrepTime)
        {
            Quaternion lookRotation = Quaternion.LookRotation(target.transform.position - transform.position, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, stageTimer / nncPrepTime);
        }
        else
        {
            if (!nncLoop)
            {
                nncLoop = true;
                animator.CrossFade("Spell_Loop", 0.1f);

            }
            if (stageTimer < (nncTime + nncPrepTime))
            {
                nncExpTimer -= Time.deltaTime;
                Vector3 nncExpPos = target.transform.position;
                // Close-range pressure: while the target is within centerRadius of the boss, every
                // enemy in nncRadius around the target's position takes centerDamage per second,
                // applied each frame.
                if ((nncExpPos - thisUnit.transform.position).sqrMagnitude <= (centerRadius * centerRadius))
                {
                    Collider[] colliderGroup = Physics.OverlapSphere(nncExpPos, nncRadius, (int)Unit.UnitLayerMask);
                    foreach (var item in colliderGroup)
                    {
                        Unit otherUnit = item.GetComponent<Unit>();
                        if (thisUnit.IsEnemy(otherUnit))
                        {
                            DamageSystem.UnitDamageTarget(thisUnit, otherUnit, DamageType.Explosive, centerDamage * Time.deltaTime, 500, nncExpPos, Vector3.zero,0,false,false);

                        }
                    }
                }
                // One wave per nncExpTimeInterval: a blast on the target if it is outside
                // centerRadius, plus 10 blasts at random bearings 4 to 20 units from the boss,
                // each delayed at random within the interval so they land staggered.
                if (nncExpTimer < 0)
                {
                    nncExpTimer = nncExpTimeInterval;

                    if ((nncExpPos - thisUnit.transform.position).sqrMagnitude > (centerRadius * centerRadius))
                    {
                        StartCoroutine(NoNightExplosive(0, nncExpPos, thisUnit));
                    }
                    for (int i = 0; i < 10; i++)
                    {
                        nncExpPos = transform.position + Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.up) * (transform.forward * (UnityEngine.Random.Range(4f, 20f)));
                        StartCoroutine(NoNightExplosive(UnityEngine.Random.Range(0, nncExpTimeInterval), nncExpPos, thisUnit));
                    }
                }
            }
            else
            {
                // Wind-down: the particles and sound stop once, and the skill exits after
                // nncBackTime.
                if (!nncEnd)
                {
                    nncEnd = true;
                    nncEffects.Stop();

                    if (_nncSound)
                    {
                        _nncSound.Stop();
                    }

                    animator.CrossFade("Spell_Loop_End", 0.1f);
                }
                if (stageTimer > (nncTime + nncPrepTime + nncBackTime))
                {
                    ExitSkill();
                    isNewStage = true;
                }
            }
        }
    }
    /// <summary>
    /// Marks a blast site: after the start delay a warning circle, the left or right variant at
    /// random, appears 0.3 above pos. Three seconds later the circle stops, an explosion effect
    /// plays and enemies within nncRadius take nncDamage and a stun. The coroutine runs on its own,
    /// so blasts queued near the end of the skill still land after it exits.
    /// </summary>
    IEnumerator NoNightExplosive(float startDelay, Vector3 pos, Unit owner)
    {
        yield return new WaitForSeconds(startDelay);
        pos.y += 0.3f;
        GameObject circle;
        if (UnityEngine.Random.Range(-1f, 1f) > 0)
        {
            circle = EffectSystem.CreateEffect(EffectType.BossRemiliaNncExpCircleL, pos, Quaternion.identity);

        }
        else
        {
            circle = EffectSystem.CreateEffect(EffectType.BossRemiliaNncExpCircleR, pos, Quaternion.identity);
        }
        yield return new WaitForSeconds(3.0f);
        circle.GetComponent<ParticleSystem>().Stop();
        EffectSystem.CreateEffect(EffectType.RemiliaBombExp, pos, Quaternion.Euler(-90, UnityEngine.Random.Range(0f, 360f), 0));

        Collider[] colliderGroup = Physics.OverlapSphere(pos, nncRadius, (int)Unit.UnitLayerMask);
        foreach (var item in colliderGroup)
        {
            Unit otherUnit = item.GetComponent<Unit>();
            if (owner.IsEnemy(otherUnit))
            {
                DamageSystem.UnitDamageTarget(owner, otherUnit, DamageType.Explosive, nncDamage, 500, pos, Vector3.zero);
                UnitStatus status = null;
                if (nncStunTime > 0)
                {
                    status = new StunStatus(otherUnit, nncStunTime, owner);
                    otherUnit.AddStatus(status);
                }
            }
        }
    }
    #endregion


    /// <summary>
    /// Runs for moveTime in a random horizontal direction up to 100 degrees to either side of the
    /// target, driving the rigidbody's velocity, then stops and makes the body kinematic again.
    /// </summary>
    void Walk()
    {
        if (isNewStage)
        {
            stageTimer = 0;
            isNewStage = false;
            animator.CrossFade("Run", 0.1f);
            walkDir = target.transform.position - transform.position;
            walkDir.y = 0;
            walkDir = Quaternion.AngleAxis(UnityEngine.Random.Range(-100f, 100f), Vector3.up) * walkDir;
            walkDir = walkDir.normalized;
            thisUnit.thisRigidbody.isKinematic = false;
        }

        if (stageTimer < moveTime)
        {
            thisUnit.thisRigidbody.velocity = walkDir * moveSpeed;
            // The lerp factor stageTimer * 3 reaches 1 at about 0.33 s, so the turn completes
            // early in the walk.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(walkDir), stageTimer * 3);
        }
        else
        {
            thisUnit.thisRigidbody.velocity = Vector3.zero;
            thisUnit.thisRigidbody.isKinematic = true;
            ExitSkill();
            isNewStage = true;
        }
    }
    /// <summary>
    /// Blinks the boss to RemiReturnPoint: a bat effect at the start, the appear effect and a move
    /// high above the point after 1 s, the drop onto the point with the reverse blink after 2 s,
    /// and the end after 2.5 s. changeDir turns the boss toward the target, and goNext advances to
    /// the next phase list instead of ending the skill normally.
    /// </summary>
    void Return(bool changeDir = false, bool goNext = false)
    {
        if (isNewStage)
        {
            returnDone = false;

            stageTimer = 0;
            isNewStage = false;
            animator.CrossFade("Blink", 0.5f);
            effected = false;
            EffectSystem.CreateEffect(EffectType.BossRemiliaBatDisappear, thisUnit.attachPoints.chest.position, Quaternion.identity);
            if (disappearSound)
            {
                AudioManager.instance.AudioPlay(gameObject, disappearSound);
            }            
            endReturn = false;
        }
        if (stageTimer > 1)
        {
            if (!effected)
            {
                effected = true;
                // The chest offset places the appear effect at chest height above the return
                // point.
                EffectSystem.CreateEffect(EffectType.BossRemiliaBatAppear, RemiReturnPoint.position + thisUnit.attachPoints.chest.position - thisUnit.transform.position,
                    Quaternion.identity);
                if (appearSound)
                {
                    AudioManager.instance.AudioPlay(gameObject, appearSound);
                }

                thisUnit.enableKeepOnGround = false;
                // Ground snapping is off so the boss stays parked 100 units up, above the point,
                // until the drop at 2 s.
                thisUnit.transform.position = new Vector3(RemiReturnPoint.position.x, 100, RemiReturnPoint.position.z);
                if (changeDir)
                {
                    transform.rotation = Quaternion.LookRotation(new Vector3(target.transform.position.x, 0, target.transform.position.z) - new Vector3(transform.position.x, 0, transform.position.z));
                }
            }
            if (stageTimer > 2)
            {
                if (!endReturn)
                {
                    endReturn = true;
                    thisUnit.enableKeepOnGround = true;
                    thisUnit.transform.position = RemiReturnPoint.position;
                    animator.CrossFade("BlinkInverse", 0.0f, 0, 0.5f);
                }
                if (stageTimer > 2.5f)
                {
                    returnDone = true;
                    // NEWRETURN advances to the next phase list itself rather than calling
                    // ExitSkill, clearing the queue and the pending stop flag so the new list
                    // loads on the next frame.
                    if (goNext)
                    {
                        loopList.Clear();
                        loopPtr++;
                        stopCurrentStage = false;
                    }
                    else
                    {
                        ExitSkill();
                    }
                    isNewStage = true;
                }
            }
        }
    }

    /// <summary>
    /// Ends the current skill entry. With a phase change pending, the rest of the queue is dropped
    /// so Update refills it from the new loopPtr. Otherwise the head is removed, and since
    /// List.Remove drops the first equal entry, that is the head itself.
    /// </summary>
    void ExitSkill()
    {
        if (stopCurrentStage)
        {
            loopList.Clear();
            stopCurrentStage = false;
        }
        else
        {
            loopList.Remove(loopList[0]);
        }
    }



}
