/*
 * Runs a boss fight as a loop of timed attack patterns chosen by health phase. Each frame Update
 * lets ChangeLoop swap the pattern list when health falls to the next threshold, then SpellUpdate
 * advances a small state machine: in Start it calls ChangeSpell, whose chosen pattern method only
 * resets spellTimer, sets prep and exit times and installs four delegates, and CallSpell then
 * invokes enter, prep, stay and exit over the following frames. When a pattern exits the state
 * becomes Stop, and while autoLoop holds the next frame goes back to Start and picks the next
 * entry. Patterns also share state with per-frame helpers: faceState steers how FaceUpdate moves
 * the three face objects, and circleDamageOn, set by Final, turns on the aura in
 * CircleDamageUpdate; MultiShotBoss fires the fans and rings of bullets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossKokoro : MonoBehaviour
{
    //AttackSystem can control "bossState"
    public enum State { Start, Run, Pause, Stop }
    /// <summary>
    /// In SpellUpdate, Start installs the next pattern and runs its first frame at once, Run keeps
    /// calling CallSpell, and Pause and Stop call nothing, so spellTimer stops advancing and the
    /// current pattern is frozen rather than ended; Stop alone is turned back into Start while
    /// autoLoop is true.
    /// </summary>
    public State bossState;

    //DanmakuSystem can control "spellPtr"
    public enum SpellName
    {
        /// <summary>
        /// Each value is dispatched to the pattern method of the same name in ChangeSpell; the loop
        /// lists built in Start contain only Final.
        /// </summary>
        GotoPoint,
        Walk,

        FireShoot,
        AngryWolf,
        EarthSadness,
        InkBlade,

        MultiShot1,
        MultiShot2,
        MultiShot3,

        Final,
    }
    public SpellName spellPtr;//call the pattern

    /// <summary>
    /// Each pattern method replaces all four delegates; CallSpell then calls onSpellEnter once,
    /// onSpellPrep while spellTimer is below spellPrepTime, onSpellStay every later frame, and
    /// onSpellExit through BaseOnSpellExit.
    /// </summary>
    public delegate void OnSpellEnter();//共用主程式的委派型別
    public OnSpellEnter onSpellEnter;//共用主程式的委派物件
    public delegate void OnSpellPrep();
    public OnSpellPrep onSpellPrep;
    /// <summary>
    /// Even while it keeps returning true, CallSpell still ends the pattern once spellTimer passes
    /// spellExitTime.
    /// </summary>
    public delegate bool OnSpellStay();//return false => exit Pattern
    public OnSpellStay onSpellStay;//共用主程式的委派物件
    public delegate void OnSpellExit();
    public OnSpellExit onSpellExit;

    /// <summary>
    /// Set by every pattern method so the next CallSpell runs onSpellEnter instead of prep; the
    /// delta time of that frame still counts toward spellTimer.
    /// </summary>
    public bool isSpellEnter = false;
    /// <summary>
    /// Seconds since the current pattern was installed, zeroed by each pattern method and advanced
    /// at the top of CallSpell; stay-phase thresholds such as multiShot1Time are compared against
    /// it and so include the prep time.
    /// </summary>
    public float spellTimer = 0;
    public float spellPrepTime = 0;
    public float spellExitTime = 0;

    /// <summary>
    /// One pattern array per phase. Entry 0 runs from the start, and entry n + 1 becomes active
    /// once health drops to changePointList[n] or below.
    /// </summary>
    public List<SpellName[]> changeLoopList;
    /// <summary>
    /// Index of the changeLoopList entry currently copied into loopList.
    /// </summary>
    public int changeLoopListPtr = 0;
    /// <summary>
    /// Health fractions checked by ChangeLoop one at a time, starting at changePointListPtr; only
    /// that single entry is tested each frame, so a lower threshold waits until the one before it
    /// has been met.
    /// </summary>
    public List<float> changePointList;
    public int changePointListPtr = 0;
    /// <summary>
    /// Working copy of the current phase's array; ChangeSpell walks it with loopListPtr and wraps
    /// back to the start.
    /// </summary>
    public List<SpellName> loopList;
    public int loopListPtr = 0;
    /// <summary>
    /// While true, a Stop state is turned into Start on the next frame so patterns chain; it is
    /// cleared by StopSpellLoop and once the target has died.
    /// </summary>
    public bool autoLoop = true;

    /// <summary>
    /// Makes the target-death branch in Update run only once.
    /// </summary>
    bool endCloseLoop = false;

    /// <summary>
    /// Filled in Start from this object's Unit; provides health, rigidbody, collider, armor and the
    /// attach points that patterns spawn effects and bullets from.
    /// </summary>
    Unit thisUnit;
    Unit target;
    Animator animator;

    //AI
    public enum FaceState { Normal, GoAway, Flat };
    /// <summary>
    /// Normal orbits the three faces close around the spine on a slowly tilting axis, GoAway sends
    /// them to a wide ring around gotoPoint where they fire at the target, and Flat orbits them in
    /// the horizontal plane; AngryWolf sets GoAway and InkBlade sets Flat.
    /// </summary>
    [Header("=== ThreeFace ===")]
    FaceState faceState;
    /// <summary>
    /// Moved by FaceUpdate every frame; InkBlade also reads happyFace and sadFace positions to
    /// place and aim its bullets.
    /// </summary>
    public GameObject happyFace;
    public GameObject angryFace;
    public GameObject sadFace;
    /// <summary>
    /// Orbit radius of the faces in the Normal and Flat states.
    /// </summary>
    public float faceDistance = 1;
    /// <summary>
    /// Degrees of orbit per second of Time.time; GoAway uses a tenth, so 300 gives 30 degrees per
    /// second there.
    /// </summary>
    public float faceRotateSpeed = 300;
    /// <summary>
    /// Per-second easing rate: at 5 and 60 frames per second each frame closes about 5 / 60,
    /// roughly 8 percent, of the remaining gap; GoAway halves it for positions.
    /// </summary>
    public float faceDamping = 5;
    /// <summary>
    /// Only counts up in the GoAway state; Normal and Flat zero it, so each GoAway spell waits a
    /// full faceAttackInterval before its first volley.
    /// </summary>
    float faceTimer;
    /// <summary>
    /// Seconds between the homing volleys the faces fire while in GoAway.
    /// </summary>
    float faceAttackInterval = 2;

    /// <summary>
    /// Arena anchor used by several patterns: GotoPoint walks to it, AngryWolf measures its 30-unit
    /// limit and final return from it, EarthSadness scatters blasts around it and the GoAway faces
    /// circle it.
    /// </summary>
    [Header("=== Goto ===")]
    public Transform gotoPoint;
    /// <summary>
    /// Read only by Walk, which then turns its heading by a random angle of up to 100 degrees
    /// either way.
    /// </summary>
    public bool willRandom = false;
    /// <summary>
    /// Horizontal unit heading fixed in the enter step of GotoPoint and Walk; it stays zero when
    /// already standing on the destination, which is why GotoPoint checks it before LookRotation.
    /// </summary>
    Vector3 walkDir;

    //忧悒的忌面「杞人忧地 EarthSadness」
    [Header("=== Walk ===")]
    public float walkPrepTime = 0.1f;
    /// <summary>
    /// Walk ends after this many seconds from install even when the stop distance is never reached.
    /// </summary>
    public float walkExitTime = 1f;
    public float walkSpeed = 3;
    public bool willStop = true;
    /// <summary>
    /// Walk ends early once the full 3D distance to the target is at or below this, but only when
    /// willStop is set.
    /// </summary>
    public float stopdistance = 4;

    //忧面「杞人忧地」
    [Header("=== 	忧面「杞人忧地」EarthSadness ===")]
    public float earthSadnessPrepTime = 1;
    /// <summary>
    /// With the wave times 1 and 3 and 6, the last wave's blasts are still running when the pattern
    /// ends; their coroutines belong to this component and carry on after exit.
    /// </summary>
    public float earthSadnessExitTime = 9;
    /// <summary>
    /// spellTimer threshold of the first wave of 3 blasts; its code default is 0, so without
    /// another value the wave starts on the first stay frame.
    /// </summary>
    public float earthSadnessTime1;
    /// <summary>
    /// spellTimer thresholds of the second (5 blasts) and third (7 blasts) waves, each measured
    /// from install and so including the prep second.
    /// </summary>
    public float earthSadnessTime2 = 3;
    public float earthSadnessTime3 = 6;
    /// <summary>
    /// Seconds between a blast's warning effect and its explosion.
    /// </summary>
    public float earthSadnessDelay = 1;
    /// <summary>
    /// Seconds an exploded blast keeps damaging its area.
    /// </summary>
    public float earthSadnessTime = 2;
    public float earthSadnessWave = 3;
    /// <summary>
    /// Damage radius around each blast point.
    /// </summary>
    public float earthSadnessRadius = 3;
    /// <summary>
    /// Damage per second inside a blast, scaled by frame time: over the default 2 seconds a unit
    /// that stays inside takes about 60.
    /// </summary>
    public float earthSadnessDamage = 30;
    public GameObject earthSadnessPreEffects;
    public GameObject earthSadnessExpEffects;
    /// <summary>
    /// Prefab attached to attachPoints.other when the first wave starts and destroyed on exit.
    /// </summary>
    public GameObject sadfaceObj;
    GameObject sadfaceGo;
    /// <summary>
    /// Each flag makes its wave fire only once per cast; the enter step resets all three.
    /// </summary>
    bool earthSadness1 = false;
    bool earthSadness2 = false;
    bool earthSadness3 = false;
    //愤怒的忌狼之面「怒符『愤怒的忌狼之面』」
    [Header("=== 怒符「愤怒的忌狼之面」AngryWolf ===")]
    public float angryWolfPrepTime = 1;
    /// <summary>
    /// Seconds of the Jump gather after prep; dashing starts once spellTimer reaches prep plus
    /// gather, 2 seconds with the defaults.
    /// </summary>
    public float angryWolfGatherTime = 1;
    /// <summary>
    /// Target speed of the dashes at the target and the MoveTowards speed of the final return to
    /// gotoPoint.
    /// </summary>
    public float angryWolfDashSpeed = 18;
    /// <summary>
    /// Seconds waited after the last wave before the stay step returns false.
    /// </summary>
    public float angryWolfBackSwingTime = 0.5f;

    public float angryWolfDashDamage = 5;
    /// <summary>
    /// Radius around the spine attach point in which a dash hits enemies.
    /// </summary>
    float angryWolfDashDamageRadius = 2;
    public float angryWolfBackSwingTimer = 0;
    /// <summary>
    /// Total waves; every wave but the last dashes at the target, the last one returns to
    /// gotoPoint, so 5 gives 4 dashes and a return.
    /// </summary>
    public int angryWolfWave = 5;
    /// <summary>
    /// A stun or knockback time of 0 or less skips that status on a dash hit.
    /// </summary>
    float angryWolfStunTime = 0.3f;
    float angryWolfKnockBackTime = 0.3f;
    float angryWolfKnockBackSpeed = 20;
    /// <summary>
    /// Makes the Jump crossfade and collider disable happen once per cast.
    /// </summary>
    bool angryWolfGathered = false;
    int angryWolfWaveCount = 0;
    /// <summary>
    /// False between waves; the first stay frame of a wave sees it false and picks the heading,
    /// resets the hit list and plays the start effects.
    /// </summary>
    bool angryWolfWaveStart = false;
    Vector3 angryWolfDir;
    /// <summary>
    /// Units already hit in the current wave, so each takes the dash hit at most once per wave;
    /// renewed at each wave start.
    /// </summary>
    List<Unit> damageUnitList;
    /// <summary>
    /// Played at each wave start; stopped when a dash leaves range, at the end of the last wave and
    /// again on exit.
    /// </summary>
    public ParticleSystem wolfHeadPs;
    public Light wolfHeadLt;
    /// <summary>
    /// Prefab attached to attachPoints.other at the first wave start of a cast and destroyed on
    /// exit.
    /// </summary>
    public GameObject foxFaceObj;
    GameObject foxFaceGo;
    //火型「喷火」
    [Header("=== 喷火 ===")]
    public float fireShootPrepTime = 1;
    /// <summary>
    /// Counted from install, so the default 5 gives 4 seconds of fire after the 1 second prep.
    /// </summary>
    public float fireShootExitTime = 5;
    /// <summary>
    /// Seconds between straight bullets; the timer resets to 0 instead of subtracting, so at 60
    /// frames per second (0.0167 s each) it exceeds 0.05 on the fourth frame and fires about every
    /// fourth frame, never more than once per frame.
    /// </summary>
    public float fireShootInterval = 0.05f;
    public float fireShootDamage = 2;
    /// <summary>
    /// Degrees per second the boss may turn toward its aim point while firing.
    /// </summary>
    public float fireShootTurnSpeed = 50;
    public float fireShootTimer;
    public GameObject fireFaceObj;
    GameObject fireFaceGo;
    /// <summary>
    /// Separate timer for the spread bullets fired every fireShootGravityInterval seconds.
    /// </summary>
    float fireShootGravityTimer;
    float fireShootGravityInterval = 0.1f;
    //水金「泼墨」和金土弓「
    [Header("=== 泼墨 ===")]
    float InkBladePrepTime = 1f;
    /// <summary>
    /// Only bounds the phase before a catch; once the target is caught the stay step sets
    /// spellExitTime to infinity.
    /// </summary>
    float InkBladeExitTime = 10;
    /// <summary>
    /// Circle size reached at the end of the line flight; the shrink starts from it.
    /// </summary>
    float InkBladeStartRange = 20;

    /// <summary>
    /// Size the circle shrinks to over InkBladeFaceShrinkTime seconds.
    /// </summary>
    float InkBladeEndRange = 5;

    float InkBladeBulletDamage = 10;
    /// <summary>
    /// Seconds between the three-bullet fans fired during the shrink.
    /// </summary>
    float InkBladeBulletInterval = 0.2f;
    float InkBladeTimer1;

    /// <summary>
    /// Seconds after prep during which the lines exist and the circle grows from 1 to
    /// InkBladeStartRange.
    /// </summary>
    float InkBladeLineFlyTime = 1;
    /// <summary>
    /// Seconds since the catch; the pull, swap, lethal hit and end are all timed from it.
    /// </summary>
    float InkBladeTimer2;
    bool InkBladeIsCaught = false;
    /// <summary>
    /// Seconds over which the caught target is pulled up to the boss.
    /// </summary>
    float InkBladePullTime = 0.5f;
    /// <summary>
    /// After the catch: at InkBladeEndTime minus 5 (13 s) positions swap, at minus 3 (15 s) the
    /// lethal hit lands, and at 18 s the stay step returns false.
    /// </summary>
    float InkBladeEndTime = 18;
    /// <summary>
    /// Seconds the circle takes to shrink from start to end range.
    /// </summary>
    float InkBladeFaceShrinkTime = 5;

    /// <summary>
    /// Prefab with a UVAnimLineRenderer; three copies run from the boss to the target's chest and
    /// both weapon points.
    /// </summary>
    public Object InkBladeLineObj;
    List<UVAnimLineRenderer> InkBladeLineList;
    /// <summary>
    /// Prefab with a FaceCircleSize whose size is driven by every InkBlade phase.
    /// </summary>
    public Object InkBladeFaceCircleObj;
    FaceCircleSize InkBladeFaceCircle;
    bool InkBladeFaceLineCreated = false;
    /// <summary>
    /// Target position at the moment of the catch, the fixed start of the pull interpolation.
    /// </summary>
    Vector3 InkBladeLineStartPos;
    float InkBladeLineStartSize;
    public GameObject InkBladeKnife;
    public ParticleSystem InkBladeKnifeParticle;
    /// <summary>
    /// Makes the swap and knife step run once; reset in the enter step.
    /// </summary>
    bool InkBladePrep;
    /// <summary>
    /// Makes the lethal hit run once; reset in the enter step.
    /// </summary>
    bool InkBladeDamage = false;
    public Animator InkAnim;

    [Header("====MultiShot1=====")]
    float multiShot1PrepTime = 0.5f;
    /// <summary>
    /// The single ring fires once spellTimer passes this plus the prep time, 0.5 + 0.5 = 1 second
    /// with the defaults, and the pattern ends at 2 seconds.
    /// </summary>
    float multiShot1Time = 0.5f;
    float multiShot1ExitTime = 2;
    float multiShot1Damage = 10;
    bool multiShot1Flag1 = false;
    [Header("====MultiShot2====")]
    float multiShot2PrepTime = 0.5f;
    /// <summary>
    /// Stay fires at spellTimer 0.3 + 0.5 = 0.8 seconds.
    /// </summary>
    float multiShot2Time = 0.3f;
    float multiShot2ExitTime = 2;
    float multiShot2Damage = 10;
    bool multiShot2Flag1 = false;
    [Header("====MultiShot3====")]
    float multiShot3PrepTime = 0.5f;
    /// <summary>
    /// Stay fires at spellTimer 0.3 + 0.5 = 0.8 seconds.
    /// </summary>
    float multiShot3Time = 0.3f;
    float multiShot3ExitTime = 2;
    float multiShot3Damage = 10;
    bool multiShot3Flag1 = false;

    /// <summary>
    /// Needs a Unit and an Animator on this object and a PlayerSystem instance carrying a Unit; the
    /// phase lists are always rebuilt here, replacing any values set elsewhere.
    /// </summary>
    void Start()
    {
        thisUnit = GetComponent<Unit>();
        animator = GetComponent<Animator>();
        animator.CrossFade("Idle", 0.3f);

        target = PlayerSystem.instance.GetComponent<Unit>();
        // Two thresholds, 50 percent and 10 percent health, checked in that order by ChangeLoop.
        changePointList = new List<float>() { 0.5f, 0.1f };

        changeLoopList = new List<SpellName[]>()
        {
            new SpellName[]       ////50%
            {
                SpellName.Final,
            },
            new SpellName[]        ////10%
            {
                SpellName.Final,
            }
        };
        // Copies the array, so replacing or editing loopList never touches changeLoopList.
        loopList = new List<SpellName>(changeLoopList[changeLoopListPtr]);
        // Start makes the first SpellUpdate pick and begin a pattern.
        bossState = State.Start;
    }

    void Update()
    {
        // Runs before SpellUpdate so a threshold crossed this frame already shapes a pattern
        // chosen in this frame's Start step.
        ChangeLoop();
        SpellUpdate();

        FaceUpdate();
        CircleDamageUpdate();

        // After the target dies the running pattern still finishes; with autoLoop off, its Stop is
        // then never turned back into Start.
        if (!target.isAlive && !endCloseLoop)
        {
            autoLoop = false;
            endCloseLoop = true;
        }
    }

    void ChangeLoop()
    {
        // Traced with the Start values: at 45 percent health the 0.5 threshold is met, the phase
        // index rises to 1 and changePointListPtr to 1; at 8 percent the 0.1 threshold is met but
        // 1 + 1 is not below the count of 2, so the index stays 1 and loopList is rebuilt from the
        // same array; changePointListPtr then reaches 2 and no more checks run. At most one
        // threshold is consumed per frame.
        if (changePointListPtr < changePointList.Count && thisUnit.GetHpPercent() <= changePointList[changePointListPtr])
        {
            if (changeLoopListPtr + 1 < changePointList.Count)
            {
                changeLoopListPtr++;
            }
            // The pattern already running is not interrupted; the new list is only read at the
            // next ChangeSpell, and resetting loopListPtr restarts the cycle from its first entry.
            loopList = new List<SpellName>(changeLoopList[changeLoopListPtr]);
            loopListPtr = 0;
            changePointListPtr++;
        }
    }

    void SpellUpdate()
    {
        // Looping only restarts a finished pattern; a Pause is left untouched.
        if (autoLoop && bossState == State.Stop)
        {
            bossState = State.Start;
        }

        switch (bossState)
        {
            // ChangeSpell installs the delegates and sets isSpellEnter, so the CallSpell in the
            // same frame runs the pattern's enter step.
            case State.Start:
                ChangeSpell();
                bossState = State.Run;
                CallSpell();
                break;
            case State.Run:
                CallSpell();
                break;
            case State.Pause:
                break;
            case State.Stop:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// loopList must hold at least one entry; with none, the index read after the wrap throws.
    /// </summary>
    void ChangeSpell()
    {
        // Wraps before reading so a pointer left past the end of a shorter list is still valid.
        if (loopListPtr >= loopList.Count)
        {
            loopListPtr = 0;
        }

        switch (loopList[loopListPtr])
        {
            case SpellName.GotoPoint: GotoPoint(); break;
            case SpellName.Walk: Walk(); break;

            case SpellName.FireShoot: FireShoot(); break;
            case SpellName.AngryWolf: AngryWolf(); break;
            case SpellName.EarthSadness: EarthSadness(); break;
            case SpellName.InkBlade: InkBlade(); break;

            case SpellName.MultiShot1: MultiShot1(); break;
            case SpellName.MultiShot2: MultiShot2(); break;
            case SpellName.MultiShot3: MultiShot3(); break;
            case SpellName.Final: Final(); break;
            default:
                Debug.Log("ChangeSpell Not Exsit!!");
                break;
        }
        // Advances after dispatch, so with 3 entries successive calls pick 0, 1, 2, then the
        // pointer reaches 3 and wraps back to 0.
        loopListPtr++;
    }

    void BaseOnSpellExit()
    {
        // Set before the exit delegate runs, so onSpellExit may still change bossState; with
        // autoLoop the next frame turns Stop into Start.
        bossState = State.Stop;
        onSpellExit();
    }

    void CallSpell()
    {
        // Advanced before the checks, so the enter frame also counts toward the prep and exit
        // times.
        spellTimer += Time.deltaTime;
        if (isSpellEnter)
        {
            onSpellEnter();
            isSpellEnter = false;
        }
        else if (spellTimer < spellPrepTime)
        {
            onSpellPrep();
        }
        else
        {
            bool willChangeSpell = false;
            // The stay step runs every stay frame, including the one on which the exit time is
            // passed.
            if (!onSpellStay())
            {
                BaseOnSpellExit();
                willChangeSpell = true;
            }
            // willChangeSpell keeps onSpellExit from running twice in a frame where stay returned
            // false and the exit time has also passed.
            if (!willChangeSpell && spellTimer > spellExitTime)
            {
                BaseOnSpellExit();
            }
        }
    }

    /// <summary>
    /// Leaves the current pattern's delegates in place but uncalled, since Stop does nothing and
    /// autoLoop stays false; onSpellExit does not run.
    /// </summary>
    void StopSpellLoop()
    {
        autoLoop = false;
        bossState = State.Stop;
    }
    //移動到某點
    void GotoPoint()
    {
        // Walks straight to gotoPoint: prep turns toward it for 0.1 seconds, stay moves the
        // transform on the XZ plane at walkSpeed and returns false within 0.1 units horizontally,
        // and the 30 second exit time caps the walk.
        spellTimer = 0;
        spellPrepTime = 0.1f;
        spellExitTime = 30;

        isSpellEnter = true;
        onSpellEnter = delegate ()
        {
            animator.CrossFade("Move", 0.1f, 0, 0);

            // Direction is fixed here; gotoPoint moving later does not change the heading,
            // although MoveTowards still follows its current position.
            walkDir = gotoPoint.position - transform.position;
            walkDir.y = 0;
            walkDir = walkDir.normalized;
        };
        onSpellPrep = delegate ()
        {
            //朝向目標
            Quaternion curRot = transform.rotation;
            if (walkDir != Vector3.zero)
            {
                curRot = Quaternion.LookRotation(walkDir, Vector3.up);
            }
            // The factor reaches 1 at spellTimer = prep / 1.2, about 83 percent of the prep
            // window, so the turn is complete before stay starts; here 0.1 / 1.2, about 0.083
            // seconds. The same form is used by every prep step below.
            transform.rotation = Quaternion.Lerp(transform.rotation, curRot, (spellTimer * 1.2f) / spellPrepTime);
        };
        onSpellStay = delegate ()
        {
            // Moves the transform directly and keeps the boss's own height, so only X and Z
            // approach the point.
            thisUnit.transform.position = Vector3.MoveTowards(thisUnit.transform.position, new Vector3(gotoPoint.transform.position.x, thisUnit.transform.position.y, gotoPoint.transform.position.z), walkSpeed * Time.deltaTime);
            if (walkDir != Vector3.zero)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(walkDir), spellTimer * 3);
            }

            // Arrival is measured on X and Z only, so a height difference cannot keep the walk
            // going.
            if (Vector3.Distance(new Vector3(thisUnit.transform.position.x, 0, thisUnit.transform.position.z), new Vector3(gotoPoint.transform.position.x, 0, gotoPoint.transform.position.z)) <= 0.1f)
            {
                return false;
            }

            return true;
        };
        onSpellExit = delegate ()
        {
            // Clears any velocity left on the rigidbody when the walk ends.
            thisUnit.thisRigidbody.velocity = Vector3.zero;
            animator.CrossFade("Idle", 0.1f);
        };
    }

    //低速移動
    void Walk()
    {
        // Walks by rigidbody velocity along a heading chosen once toward the target (optionally
        // turned at random); the body is non-kinematic only while the pattern runs and made
        // kinematic again on exit.
        spellTimer = 0;
        spellPrepTime = walkPrepTime;
        spellExitTime = walkExitTime;

        isSpellEnter = true;
        onSpellEnter = delegate ()
        {
            animator.CrossFade("Move", 0.1f, 0, 0);

            thisUnit.thisRigidbody.isKinematic = false;
            // Aimed at the target's position at enter time; the heading does not follow the target
            // afterwards.
            walkDir = target.transform.position - transform.position;
            if (willRandom)
            {
                walkDir = Quaternion.AngleAxis(Random.Range(-100f, 100f), Vector3.up) * walkDir;
            }
            walkDir.y = 0;
            walkDir = walkDir.normalized;
        };
        onSpellPrep = delegate ()
        {
            //朝向目標
            Quaternion curRot = Quaternion.LookRotation(walkDir, Vector3.up);
            // Relies on walkDir being non-zero, which holds unless the boss stands level with and
            // directly on the target.
            transform.rotation = Quaternion.Lerp(transform.rotation, curRot, (spellTimer * 1.2f) / spellPrepTime);
        };
        onSpellStay = delegate ()
        {
            thisUnit.thisRigidbody.velocity = walkDir * walkSpeed;
            // The turn factor reaches 1 a third of a second after prep ends.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(walkDir), (spellTimer - spellPrepTime) * 3);

            // Uses the full 3D distance, height included.
            if (willStop
                && Vector3.Distance(thisUnit.transform.position, target.transform.position) <= stopdistance)
            {
                return false;
            }
            return true;
        };
        onSpellExit = delegate ()
        {
            thisUnit.thisRigidbody.velocity = Vector3.zero;
            animator.CrossFade("Idle", 0.1f);
            // Restores kinematic mode set off in the enter step.
            thisUnit.thisRigidbody.isKinematic = true;
        };
    }

    //喷火
    void FireShoot()
    {
        // Turns to face the target in prep, then streams straight bullets along its facing and
        // spread bullets at random angles, turning at a capped rate toward a led aim point; it
        // never ends itself and stops at fireShootExitTime.
        spellTimer = 0;
        spellPrepTime = fireShootPrepTime;
        spellExitTime = fireShootExitTime;

        isSpellEnter = true;
        onSpellEnter = delegate ()
        {
            animator.CrossFade("SpellFire", 0.1f);
            fireShootTimer = 0;
            fireShootGravityTimer = 0;

        };
        onSpellPrep = delegate ()
        {
            Vector3 dir = target.transform.position - transform.position;
            dir.y = 0;
            Quaternion curRot = Quaternion.LookRotation(dir, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, curRot, (spellTimer * 1.2f) / spellPrepTime);
        };
        onSpellStay = delegate ()
        {
            // The face prop is created on the first stay frame of a cast, placed at a fixed local
            // offset under attachPoints.other, and destroyed on exit so the next cast builds a new
            // one.
            if (fireFaceGo == null)
            {
                fireFaceGo = Instantiate(fireFaceObj, thisUnit.attachPoints.other.position, thisUnit.attachPoints.other.rotation) as GameObject;
                fireFaceGo.transform.SetParent(thisUnit.attachPoints.other);
                fireFaceGo.transform.localEulerAngles = new Vector3(-80, -90, 180);
                fireFaceGo.transform.localPosition = new Vector3(-0.05f, 0.1f, 0);
            }

            // Leads the target by half a second of its velocity: at 4 units per second sideways
            // the aim point shifts 2 units. The height difference is kept, so the boss also
            // pitches toward the target.
            Vector3 dir = target.thisRigidbody.velocity * 0.5f + target.transform.position - transform.position;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), fireShootTurnSpeed * Time.deltaTime);

            fireShootTimer += Time.deltaTime;
            // See fireShootInterval for the firing rate this produces.
            if (fireShootTimer > fireShootInterval)
            {
                Bullet b = BulletSystem.CreateBullet(thisUnit, BulletType.BulletKokoroFire, thisUnit.attachPoints.shootPoint.position, transform.rotation, true, false);
                b.SetBulletDamage(fireShootDamage, DamageType.Ranged, 500);

                fireShootTimer = 0;
            }
            fireShootGravityTimer += Time.deltaTime;
            if (fireShootGravityTimer > fireShootGravityInterval)
            {
                // Each spread bullet leaves at a random yaw within 60 degrees either side of the
                // current facing.
                Quaternion RandRot = transform.rotation * Quaternion.AngleAxis(Random.Range(-60f, 60f), Vector3.up);
                Bullet b = BulletSystem.CreateBullet(thisUnit, BulletType.BulletKokoroFireGravity, thisUnit.attachPoints.shootPoint.position, RandRot, true, false);
                b.SetBulletDamage(fireShootDamage, DamageType.Ranged, 500);

                fireShootGravityTimer = 0;
            }

            // Never requests an exit; the exit time ends the stream.
            return true;
        };
        onSpellExit = delegate ()
        {
            if (fireFaceGo)
                Destroy(fireFaceGo);

            animator.CrossFade("Idle", 0.1f);
           
        };
    }

    //怒符「怒気的忌狼之面」
	void AngryWolf()
    {
        // Leaps out of reach and dashes through the arena: invulnerable and with its collider off,
        // it dashes at the target angryWolfWave - 1 times, teleporting back to a ring around
        // gotoPoint whenever a dash carries it more than 30 units away, then returns to gotoPoint,
        // waits the back swing and ends.
        spellTimer = 0;
        spellPrepTime = angryWolfPrepTime;
        // Infinite exit time, so only the stay step returning false ends this pattern.
        spellExitTime = float.PositiveInfinity;

        isSpellEnter = true;
        onSpellEnter = delegate ()
        {
            angryWolfGathered = false;
            angryWolfWaveCount = 0;

            angryWolfBackSwingTimer = 0;

            // Ground snapping off, invulnerable armor and a non-kinematic body for the dashes; the
            // exit step reverts each of these.
            thisUnit.tempDisableKeepOnGround = true;
            thisUnit.armorType = ArmorType.INVULNERABLE;
            // The faces fly off and fire for the whole spell; the end of the last wave sets them
            // back to Normal, not the exit step.
            faceState = FaceState.GoAway;
            animator.CrossFade("Spell1Full", 0.1f);
            thisUnit.thisRigidbody.isKinematic = false;
        };
        onSpellPrep = delegate ()
        {
            Vector3 dir = target.transform.position - transform.position;
            dir.y = 0;
            Quaternion curRot = Quaternion.LookRotation(dir, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, curRot, (spellTimer * 1.2f) / spellPrepTime);
        };
        onSpellStay = delegate ()
        {
            // The gather window runs from the end of prep to prep plus gather, spellTimer 1 to 2
            // with the defaults.
            if (spellTimer < angryWolfGatherTime + angryWolfPrepTime)
            {
                if (!angryWolfGathered)
                {
                    animator.CrossFade("Jump", 0.1f);
                    // The collider stays off through every wave and is only re-enabled in the exit
                    // step.
                    thisUnit.thisCollider.enabled = false;
                    angryWolfGathered = true;
                }
            }
            else
            {
                if (angryWolfWaveCount < angryWolfWave)
                {
                    if (!angryWolfWaveStart)
                    {
                        // Every wave except the last aims at the target's position at wave start;
                        // the last aims at gotoPoint.
                        if (angryWolfWaveCount != angryWolfWave - 1)
                        {
                            angryWolfDir = target.transform.position - transform.position;
                            angryWolfDir.y = 0;
                            angryWolfDir.Normalize();
                        }
                        else
                        {
                            angryWolfDir = gotoPoint.transform.position - transform.position;
                            angryWolfDir.y = 0;
                            angryWolfDir.Normalize();
                        }


                        angryWolfWaveStart = true;

                        // A fresh list each wave lets units hit by one dash be hit again by the
                        // next.
                        damageUnitList = new List<Unit>();

                        EffectSystem.CreateEffect(EffectType.KokoroBlueExp, transform.position, Quaternion.identity);
                        wolfHeadPs.Play();
                        wolfHeadLt.enabled = true;

                        // Created at most once per cast; later waves reuse it until the exit step
                        // destroys it.
                        if (foxFaceGo == null)
                        {
                            foxFaceGo = Instantiate(foxFaceObj, thisUnit.attachPoints.other.position, thisUnit.attachPoints.other.rotation) as GameObject;
                            foxFaceGo.transform.SetParent(thisUnit.attachPoints.other);
                            foxFaceGo.transform.localEulerAngles = new Vector3(-80, -90, 180);
                            foxFaceGo.transform.localPosition = new Vector3(-0.17f, 0.1f, 0);
                        }

                    }


                    if (angryWolfWaveCount != angryWolfWave - 1)
                    {
                        // Squared distance against 30 * 30 avoids a square root; the dash goes on
                        // while the boss is within 30 units of gotoPoint.
                        if (Vector3.SqrMagnitude(gotoPoint.transform.position - transform.position) < 30 * 30)
                        {
                            // Pins the boss to gotoPoint's height for the dash.
                            Vector3 dashPos = transform.position;
                            dashPos.y = gotoPoint.position.y;
                            transform.position = dashPos;

                            // The lerp factor is spellTimer minus prep, which is already at least
                            // the 1 second gather when dashing starts with the defaults, so the
                            // clamped lerp gives full dash speed at once.
                            thisUnit.thisRigidbody.velocity = angryWolfDir * Mathf.Lerp(thisUnit.thisRigidbody.velocity.magnitude, angryWolfDashSpeed, spellTimer - spellPrepTime);
                            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(angryWolfDir), (spellTimer - spellPrepTime) * 3);
                        }
                        else
                        {
                            //  wolfhead
                            wolfHeadPs.Stop();
                            // Drops the boss on a random point 25 units from gotoPoint, inside the
                            // 30-unit limit, and the next wave picks a new heading from there. The
                            // integer overload of Random.Range gives whole degrees from 0 to 359.
                            transform.position = gotoPoint.transform.position + Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up) * Vector3.right * 25;

                            angryWolfWaveStart = false;
                            angryWolfWaveCount += 1;

                        }
                    }
                    else
                    {
                        // The return ends once the boss is within 1 unit of gotoPoint, compared as
                        // squared distance against 1.
                        if (Vector3.SqrMagnitude(gotoPoint.transform.position - transform.position) > 1.0f)
                        {
                            Vector3 dashPos = transform.position;
                            dashPos.y = gotoPoint.position.y;
                            transform.position = dashPos;

                            // Moves the transform directly toward gotoPoint at dash speed.
                            thisUnit.transform.position = Vector3.MoveTowards(thisUnit.transform.position, gotoPoint.transform.position, angryWolfDashSpeed * Time.deltaTime);
                            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(angryWolfDir), (spellTimer - spellPrepTime) * 3);
                       
                        }
                        else
                        {
                            angryWolfWaveStart = false;
                            angryWolfWaveCount += 1;

                            animator.CrossFade("JumpEnd", 0.1f);
                            EffectSystem.CreateEffect(EffectType.KokoroBlueExp, transform.position, Quaternion.identity);

                            wolfHeadPs.Stop();
                            wolfHeadLt.enabled = false;

                            // Brings the faces back around the boss once the return is done, ahead
                            // of the back swing.
                            faceState = FaceState.Normal;

                        }
                    }

                    //damage
                    List<Unit> unitList = DamageSystem.GetEnemyUnitsInSphere(thisUnit, thisUnit.attachPoints.spine.position, angryWolfDashDamageRadius);
                    // Runs on every dashing frame, the teleport frame and the final return
                    // included; damageUnitList limits each unit to one hit per wave.
                    for (int i = 0; i < unitList.Count; i++)
                    {
                        if (!damageUnitList.Contains(unitList[i]))
                        {
                            UnitStatus s = null;
                            if (angryWolfStunTime > 0)
                            {
                                s = new StunStatus(unitList[i], angryWolfStunTime, thisUnit);
                                unitList[i].AddStatus(s);

                            }
                            if (angryWolfKnockBackTime > 0)
                            {
                                // Knockback pushes horizontally away from the boss's current
                                // position.
                                Vector3 dir = unitList[i].transform.position - transform.position;
                                dir.y = 0;
                                dir.Normalize();
                                s = new KnockbackStatus(unitList[i], angryWolfKnockBackSpeed, 0, dir, angryWolfKnockBackTime, thisUnit);
                                unitList[i].AddStatus(s);
                            }
                            // Damage is applied after both statuses have been added.
                            DamageSystem.UnitDamageTarget(thisUnit, unitList[i], DamageType.Melee, angryWolfDashDamage, 500, thisUnit.attachPoints.spine.position, Vector3.zero, 0, true, true);

                            damageUnitList.Add(unitList[i]);

                            // The hit effect is placed on the chest of the unit that was hit.
                            Effect hitEffect = EffectSystem.CreateEffect(EffectType.HitLarge, unitList[i].attachPoints.chest.position, Quaternion.identity).GetComponent<Effect>();
                            hitEffect.attachToTarget = unitList[i].attachPoints.chest;
                        }
                    }
                }
                else
                {
                    // After all waves the back swing counts up to angryWolfBackSwingTime, 0.5
                    // seconds by default, before the pattern ends.
                    if (angryWolfBackSwingTimer < angryWolfBackSwingTime)
                    {
                        angryWolfBackSwingTimer += Time.deltaTime;

                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        };
        onSpellExit = delegate ()
        {
            animator.CrossFade("Idle", 0.1f);
            thisUnit.thisRigidbody.isKinematic = true;
            thisUnit.tempDisableKeepOnGround = false;
            thisUnit.armorType = ArmorType.NORMAL;
            thisUnit.thisCollider.enabled = true;
          
            wolfHeadPs.Stop();
            wolfHeadLt.enabled = false;

            if (foxFaceGo)
                Destroy(foxFaceGo);
        };
    }

    //悒面「杞人悒地」带土弹幕 
    void EarthSadness()
    {
        // Turns toward the target in prep, then in three waves at earthSadnessTime1, 2 and 3
        // starts 3, 5 and 7 delayed blasts at random points around gotoPoint; the stay step never
        // requests an exit, so the pattern lasts until earthSadnessExitTime.
        spellTimer = 0;

        spellPrepTime = earthSadnessPrepTime;
        spellExitTime = earthSadnessExitTime;

        isSpellEnter = true;
        onSpellEnter = delegate ()
        {
            earthSadness1 = false;
            earthSadness2 = false;
            earthSadness3 = false;
        };
        onSpellPrep = delegate ()
        {
            Vector3 dir = target.transform.position - transform.position;
            dir.y = 0;
            Quaternion addRot = Quaternion.LookRotation(dir, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, addRot, (spellTimer * 1.2f) / spellPrepTime);
        };
        onSpellStay = delegate ()
        {
            // Each blast lands within 12.5 units of gotoPoint on X and on Z independently, a
            // square rather than a circle.
            float rangeOfRandom = 12.5f;
            if (spellTimer > earthSadnessTime1 && !earthSadness1)
            {
                earthSadness1 = true;
                animator.CrossFade("Spell4", 0.1f);
                {
                    // Inside the first-wave block, so the face prop is created once per cast; the
                    // exit step destroys it.
                    sadfaceGo = Instantiate(sadfaceObj, thisUnit.attachPoints.other.position, thisUnit.attachPoints.other.rotation) as GameObject;
                    sadfaceGo.transform.SetParent(thisUnit.attachPoints.other);
                    sadfaceGo.transform.localEulerAngles = new Vector3(-80, -90, 180);
                    sadfaceGo.transform.localPosition = new Vector3(-0.12f, 0.1f, 0);
                }
                // Each blast runs as its own coroutine on this component with its own random
                // point.
                for (byte i = 0; i < 3; i++)
                    StartCoroutine(EarthSadnessEffect(earthSadnessDelay, gotoPoint.position + new Vector3(Random.Range(-rangeOfRandom, rangeOfRandom), 0, Random.Range(-rangeOfRandom, rangeOfRandom))));
            }
            if (spellTimer > earthSadnessTime2 && !earthSadness2)
            {
                earthSadness2 = true;
                for (byte i = 0; i < 5; i++)
                    StartCoroutine(EarthSadnessEffect(earthSadnessDelay, gotoPoint.position + new Vector3(Random.Range(-rangeOfRandom, rangeOfRandom), 0, Random.Range(-rangeOfRandom, rangeOfRandom))));
            }
            if (spellTimer > earthSadnessTime3 && !earthSadness3)
            {
                earthSadness3 = true;
                for (byte i = 0; i < 7; i++)
                    StartCoroutine(EarthSadnessEffect(earthSadnessDelay, gotoPoint.position + new Vector3(Random.Range(-rangeOfRandom, rangeOfRandom), 0, Random.Range(-rangeOfRandom, rangeOfRandom))));
            }
            return true;
        };
        onSpellExit = delegate ()
        {
            if (sadfaceGo)
                Destroy(sadfaceGo);
            animator.CrossFade("Idle", 0.1f);
        };
    }

    /// <summary>
    /// Plays a warning effect, waits, explodes with a bullet ring and then damages enemies in the
    /// area each frame; the parameter hides the field of the same name, so the value passed in is
    /// used.
    /// </summary>
    IEnumerator EarthSadnessEffect(float earthSadnessDelay, Vector3 pos)
    {
        GameObject preGo = Instantiate(
            earthSadnessPreEffects,
            pos,
            transform.rotation) as GameObject;


        // The warning stays visible for the whole delay before the explosion effect appears.
        yield return new WaitForSeconds(earthSadnessDelay);
        GameObject expGO = Instantiate(
            earthSadnessExpEffects,
            pos,
            transform.rotation) as GameObject;
        // Six bullets 60 degrees apart make a full ring, 1 unit above the blast point, oriented by
        // the boss's rotation at the moment of the explosion.
        MultiShotBoss(BulletType.BulletKokoroSadFace, EffectType.KokoroBlueExp, transform.rotation, 0, 6, 60, pos + new Vector3(0, 1, 0), 5, DamageType.Ranged, 500);

        float timer = 0;
        // Each frame damages every enemy in the radius by damage per second times frame time, so
        // the total depends on time spent inside, not frame rate.
        while (timer < earthSadnessTime)
        {
            timer += Time.deltaTime;

            List<Unit> unitList = DamageSystem.GetEnemyUnitsInSphere(thisUnit, pos, earthSadnessRadius);
            for (int i = 0; i < unitList.Count; i++)
            {
                DamageSystem.UnitDamageTarget(thisUnit, unitList[i], DamageType.Explosive, earthSadnessDamage * Time.deltaTime, 500, pos, Vector3.zero, 0, false, false);

            }

            yield return null;
        }


        // Both effect prefabs must carry a ParticleSystem; emission stops now and the objects are
        // removed 8 seconds later, letting particles fade out.
        ParticleSystem prePs = preGo.GetComponent<ParticleSystem>();
        ParticleSystem expPs = expGO.GetComponent<ParticleSystem>();
        prePs.Stop(true);
        expPs.Stop(true);
        Destroy(preGo, 8);
        Destroy(expGO, 8);
    }

    //反向连弹「妖力吸尽阵」
    void MultiShot1()
    {
        // One ring of 10 bullets 36 degrees apart, a full circle, from the shoot point once
        // spellTimer passes 1 second; the pattern ends at its 2 second exit time.
        spellTimer = 0;
        spellPrepTime = multiShot1PrepTime;
        spellExitTime = multiShot1ExitTime;

        isSpellEnter = true;
        onSpellEnter = delegate ()
        {
            animator.CrossFade("Spell3", 0.1f);
            multiShot1Flag1 = false;
        };
        onSpellPrep = delegate ()
        {
            Vector3 dir = target.transform.position - transform.position;
            dir.y = 0;
            Quaternion addRot = Quaternion.LookRotation(dir, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, addRot, (spellTimer * 1.2f) / spellPrepTime);
        };
        onSpellStay = delegate ()
        {

            // The flag makes the ring fire once; the enter step clears it for the next cast.
            if (spellTimer > multiShot1Time + multiShot1PrepTime && !multiShot1Flag1)
            {
                multiShot1Flag1 = true;
                MultiShotBoss(BulletType.BulletKokoroSadFace, EffectType.KokoroBlueExp, transform.rotation, 0, 10, 36, thisUnit.attachPoints.shootPoint.position, multiShot1Damage, DamageType.Ranged, 500);
            }
            return true;
        };
        onSpellExit = delegate ()
        {
            animator.CrossFade("Idle", 0.1f);
        };
    }

    //三种爱面「仲夏之灵」
    void MultiShot2()
    {
        // One ring of 20 bullets 18 degrees apart, a full circle, from the overhead point at
        // spellTimer 0.8 seconds; ends at the 2 second exit time.
        spellTimer = 0;
        spellPrepTime = multiShot2PrepTime;
        spellExitTime = multiShot2ExitTime;

        isSpellEnter = true;
        onSpellEnter = delegate ()
        {
            animator.CrossFade("Spell2", 0.1f);
            multiShot2Flag1 = false;
        };
        onSpellPrep = delegate ()
        {
            Vector3 dir = target.transform.position - transform.position;
            dir.y = 0;
            Quaternion addRot = Quaternion.LookRotation(dir, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, addRot, (spellTimer * 1.2f) / spellPrepTime);
        };
        onSpellStay = delegate ()
        {
            if (spellTimer > multiShot2Time + multiShot2PrepTime && !multiShot2Flag1)
            {
                multiShot2Flag1 = true;
                MultiShotBoss(BulletType.BulletKokoroHappyFace, EffectType.KokoroBlueExp, transform.rotation, 0, 20,18 , thisUnit.attachPoints.overhead.position, multiShot2Damage, DamageType.Ranged, 500);
            }
            return true;
        };
        onSpellExit = delegate ()
        {
            animator.CrossFade("Idle", 0.1f);
        };
    }

    //面霊「怨霊集」
    void MultiShot3()
    {
        // Like the other rings, but 10 bullets 36 degrees apart from the overhead point, each
        // given the target to trace.
        spellTimer = 0;
        spellPrepTime = multiShot3PrepTime;
        spellExitTime = multiShot3ExitTime;

        isSpellEnter = true;
        onSpellEnter = delegate ()
        {
            animator.CrossFade("Spell1", 0.1f);
            multiShot3Flag1 = false;
        };
        onSpellPrep = delegate ()
        {
            Vector3 dir = target.transform.position - transform.position;
            dir.y = 0;
            Quaternion addRot = Quaternion.LookRotation(dir, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, addRot, (spellTimer * 1.2f) / spellPrepTime);
        };
        onSpellStay = delegate ()
        {

            // Passing target.transform makes MultiShotBoss set each bullet's trace target.
            if (spellTimer > multiShot3Time + multiShot3PrepTime && !multiShot3Flag1)
            {
                multiShot3Flag1 = true;
                MultiShotBoss(BulletType.BulletKokoroAngryFace, EffectType.KokoroBlueExp, transform.rotation, 0, 10, 36, thisUnit.attachPoints.overhead.position, multiShot3Damage, DamageType.Ranged, 500, target.transform);
            }
            return true;
        };
        onSpellExit = delegate ()
        {
            animator.CrossFade("Idle", 0.1f);
        };
    }
    //毛笔水幕<泼墨>
    void InkBlade()
    {
        // Grows a face circle around the boss and runs lines to the target, then shrinks it while
        // firing fans; if the target ends up outside the circle it is caught, stunned, pulled in,
        // swapped with the boss, hit with infinite damage and released. Uncaught, the pattern ends
        // at InkBladeExitTime.
        spellTimer = 0;
        spellPrepTime = InkBladePrepTime;
        spellExitTime = InkBladeExitTime;

        isSpellEnter = true;
        onSpellEnter = delegate ()
        {
            animator.CrossFade("Spell1", 0.1f);

            InkBladeTimer1 = 0;
            InkBladeTimer2 = 0;

            // Flattens the face orbit for the spell; the exit step restores Normal.
            faceState = FaceState.Flat;

            // A new list each cast; lines from an earlier cast are not carried over.
            InkBladeLineList = new List<UVAnimLineRenderer>();
            InkBladeIsCaught = false;
            InkBladeFaceLineCreated = false;
            InkBladePrep = false;
            InkBladeDamage = false;
        };
        onSpellPrep = delegate ()
        {
            Vector3 dir = target.transform.position - transform.position;
            dir.y = 0;
            Quaternion addRot = Quaternion.LookRotation(dir, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, addRot, (spellTimer * 1.2f) / spellPrepTime);
        };
        onSpellStay = delegate ()
        {
            if (!InkBladeIsCaught)
            {
                // Line flight lasts InkBladeLineFlyTime seconds after prep.
                if (spellTimer - spellPrepTime < InkBladeLineFlyTime)
                {
                    // The first flight frame creates the circle and the three lines; later flight
                    // frames only grow the circle.
                    if (!InkBladeFaceLineCreated)
                    {
                        InkBladeFaceCircle = (Instantiate(InkBladeFaceCircleObj, thisUnit.attachPoints.spine.position, Quaternion.identity) as GameObject).GetComponent<FaceCircleSize>();
                        InkBladeFaceCircle.size = 1;
                        InkBladeFaceCircle.attachTarget = thisUnit.attachPoints.spine;
                        InkBladeFaceLineCreated = true;

                        UVAnimLineRenderer chestLine = ((GameObject)Instantiate(InkBladeLineObj)).GetComponent<UVAnimLineRenderer>();
                        UVAnimLineRenderer leftWeaponLine = ((GameObject)Instantiate(InkBladeLineObj)).GetComponent<UVAnimLineRenderer>();
                        UVAnimLineRenderer rightWeaponLine = ((GameObject)Instantiate(InkBladeLineObj)).GetComponent<UVAnimLineRenderer>();
                        chestLine.startNode = thisUnit.attachPoints.other;
                        leftWeaponLine.startNode = thisUnit.attachPoints.other;
                        rightWeaponLine.startNode = thisUnit.attachPoints.other;
               

                        chestLine.endNode = target.attachPoints.chest;
                        leftWeaponLine.endNode = target.attachPoints.leftWeapon;
                        rightWeaponLine.endNode = target.attachPoints.rightWeapon;

                        InkBladeLineList.Add(chestLine);
                        InkBladeLineList.Add(leftWeaponLine);
                        InkBladeLineList.Add(rightWeaponLine);
                    }
                    else
                    {
                        // Halfway through the 1 second flight the size is 1 + (20 - 1) * 0.5 =
                        // 10.5.
                        InkBladeFaceCircle.size = Mathf.Lerp(1, InkBladeStartRange, (spellTimer - spellPrepTime) / InkBladeLineFlyTime);
                    }
                }
                else
                {
                    InkBladeTimer1 += Time.deltaTime;
                    if (InkBladeTimer1 > InkBladeBulletInterval)
                    {
                        // Aims along the horizontal direction from the boss to sadFace but fires
                        // from happyFace; 3 bullets starting at 0 with 10 degree spacing go out at
                        // 0, 10 and 20 degrees.
                        Vector3 dir = sadFace.transform.position - transform.position;
                        dir.y = 0;
                        MultiShotBoss(BulletType.BulletImaizumiKagerou, EffectType.MystiaBulletFire, Quaternion.LookRotation(dir), 0, 3, 10.0f, happyFace.transform.position,
                          InkBladeBulletDamage, DamageType.Ranged, 500);
                        InkBladeTimer1 = 0;
                    }

                    // With the defaults, t = (spellTimer - 1 - 1) / 5, so at spellTimer 4.5 the
                    // size is 20 + (5 - 20) * 0.5 = 12.5; it clamps at 5 from spellTimer 7.
                    float curShrinkSize = Mathf.Lerp(InkBladeStartRange, InkBladeEndRange, (spellTimer - InkBladePrepTime - InkBladeLineFlyTime) / InkBladeFaceShrinkTime);
                    InkBladeFaceCircle.size = curShrinkSize;
                    if (target.isAlive)
                    {
                        Vector3 dir = target.transform.position - transform.position;
                        dir.y = 0;
                        // The catch triggers when the living target's horizontal distance exceeds
                        // the circle size, compared squared, so being outside the shrinking circle
                        // is what gets it caught.
                        if (dir.sqrMagnitude > curShrinkSize * curShrinkSize)
                        {
                            InkBladeIsCaught = true;
                            InkBladeLineStartPos = target.transform.position;
                            InkBladeLineStartSize = InkBladeFaceCircle.size;
                            InkBladeFaceCircle.rotateSpeed = 100;
                            // An infinite stun and a kinematic body hand the target over to the
                            // scripted moves; the lethal step turns kinematic off again.
                            UnitStatus s = new StunStatus(target, float.PositiveInfinity, thisUnit);
                            target.AddStatus(s);
                            target.thisRigidbody.isKinematic = true;
                        }
                    }
                }
            }
            else
            {
                // Once caught, only the stay step's own return false at InkBladeEndTime can end
                // the pattern.
                spellExitTime = float.PositiveInfinity;
                InkBladeTimer2 += Time.deltaTime;
                if (InkBladeTimer2 < InkBladePullTime)
                {
                    Vector3 dir = target.transform.position - transform.position;
                    dir.y = 0;
                    Quaternion curRot = Quaternion.LookRotation(dir, Vector3.up);
                    // Doubling the factor makes both turns finish halfway through the pull.
                    transform.rotation = Quaternion.Lerp(transform.rotation, curRot, InkBladeTimer2 / InkBladePullTime * 2);
                    curRot = Quaternion.LookRotation(-dir, Vector3.up);
                    // The pull ends half a unit in front of the boss toward the target; the target
                    // moves from its catch position there over InkBladePullTime.
                    Vector3 newPos = transform.position + dir.normalized * 0.5f;
                    target.transform.rotation = Quaternion.Lerp(target.transform.rotation, curRot, InkBladeTimer2 / InkBladePullTime * 2);
                    target.transform.position = Vector3.Lerp(InkBladeLineStartPos, newPos, InkBladeTimer2 / InkBladePullTime);
                    // The circle closes from its size at the catch down to 2 during the pull.
                    InkBladeFaceCircle.size = Mathf.Lerp(InkBladeLineStartSize, 2, InkBladeTimer2 / InkBladePullTime);
                    // Camera view mode is switched on for the pull and switched back at the lethal
                    // step.
                    CameraSystem.instance.enableViewMode = false;
                    CameraSystem.instance.viewMode = true;
                }
                else if (InkBladeTimer2 < InkBladeEndTime)
                {
                    // Called every frame from the end of the pull until InkBladeEndTime.
                    InkAnim.Play("KokoroAnim");

                    // At InkBladeEndTime - 5, 13 seconds after the catch, boss and target trade
                    // places, the knife appears and the lines are removed.
                    if (InkBladeTimer2 > InkBladeEndTime - 5 && !InkBladePrep)
                    {
                        InkBladePrep = true;
                        animator.CrossFade("AttackEnd", 0.1f);

                        Vector3 tempPos = transform.position;
                        transform.position = target.transform.position;
                        target.transform.position = tempPos;
                        InkBladeKnife.SetActive(true);
                        InkBladeKnifeParticle.Play();
                        // Walks backward so removing an entry does not shift the ones still to
                        // visit.
                        for (int i = InkBladeLineList.Count - 1; i >= 0; i--)
                        {
                            Destroy(InkBladeLineList[i].gameObject);
                            InkBladeLineList.Remove(InkBladeLineList[i]);
                        }
                    }
                    // At InkBladeEndTime - 3, 15 seconds after the catch, the target's body goes
                    // back to non-kinematic, takes infinite Direct damage and the camera mode is
                    // restored.
                    if (InkBladeTimer2 > InkBladeEndTime - 3 && !InkBladeDamage)
                    {
                        InkBladeDamage = true;
                        target.thisRigidbody.isKinematic = false;

                        DamageSystem.UnitDamageTarget(thisUnit, target, DamageType.Direct, float.PositiveInfinity,
                            1000, transform.position, transform.forward, 0, true, true);

                        CameraSystem.instance.enableViewMode = true;
                        CameraSystem.instance.viewMode = false;
                    }
                }
                else
                {
                    // Three seconds after the lethal hit, at InkBladeEndTime, the pattern ends.
                    return false;
                }
            }
            return true;
        };

        onSpellExit = delegate ()
        {
            InkBladeKnife.SetActive(false);
            InkBladeKnifeParticle.Stop();
            animator.CrossFade("Idle", 0.1f);
            faceState = FaceState.Normal;
            // Spawns a burst at every face on the circle before the circle object is destroyed.
            for (int i = 0; i < InkBladeFaceCircle.faceList.Count; i++)
            {
                EffectSystem.CreateEffect(EffectType.ByakurenBulletExp, InkBladeFaceCircle.faceList[i].position, Quaternion.identity);
            }

            // Destroys any lines still present, which happens when the pattern times out without a
            // catch; after a swap the list is already empty.
            for (int i = 0; i < InkBladeLineList.Count; i++)
            {
                Destroy(InkBladeLineList[i].gameObject);
            }

            Destroy(InkBladeFaceCircle.gameObject);
        };
    }

    //小太鼓「桴射之试形」
    [Header("====FINAL====")]
    float finalPrepTime = 0.5f;
    /// <summary>
    /// The volley fires at spellTimer 0.3 + 0.5 = 0.8 seconds and the pattern ends at 2 seconds.
    /// </summary>
    float finalTime = 0.3f;
    float finalExitTime = 2;
    float finalDamage = 10;
    /// <summary>
    /// Counts Final casts; taken modulo 4 it picks both the animation and the volley, so casts
    /// cycle through four variants.
    /// </summary>
    int finalType = 0;
    bool finalFlag1 = false;

    public Object finalFanObj;
    GameObject finalFanGoL;
    GameObject finalFanGoR;

    public Object faceCircleOutObj;
    FaceCircleSize faceCircleOut1;
    FaceCircleSize faceCircleOut2;
    /// <summary>
    /// Set on the first Final cast, turning on the aura in CircleDamageUpdate; nothing in this
    /// class clears it.
    /// </summary>
    bool circleDamageOn = false;
    /// <summary>
    /// Aura damage per second, scaled by frame time.
    /// </summary>
    float circleDamage = 10;
    /// <summary>
    /// Fires one of four volleys chosen by finalType, holding fans in both hands while it runs; the
    /// first cast also builds two counter-rotating face circles around the spine that grow in prep
    /// and stay afterwards.
    /// </summary>
    void Final()
    {
        spellTimer = 0;
        spellPrepTime = finalPrepTime;
        spellExitTime = finalExitTime;

        isSpellEnter = true;
        onSpellEnter = delegate ()
        {
            // Animation for the same variant the stay step will fire, since finalType only
            // advances after the volley.
            switch (finalType % 4)
            {
                case 0: animator.CrossFade("Spell2", 0.1f); break;
                case 1: animator.CrossFade("Spell4Full", 0.1f); break;
                case 2: animator.CrossFade("Spell1", 0.1f); break;
                case 3: animator.CrossFade("Spell3", 0.1f); break;
                default: break;
            }
            // The circles are created once, sized 0, and rotate in opposite directions at 150
            // degrees.
            if (!circleDamageOn)
            {
                if (faceCircleOut1 == null)
                {
                    faceCircleOut1 = (Instantiate(faceCircleOutObj, thisUnit.attachPoints.spine.position, Quaternion.identity) as GameObject).GetComponent<FaceCircleSize>();
                    faceCircleOut1.size = 0;
                    faceCircleOut1.rotateSpeed = 150;
                    faceCircleOut1.attachTarget = thisUnit.attachPoints.spine;
                }
                if (faceCircleOut2 == null)
                {
                    faceCircleOut2 = (Instantiate(faceCircleOutObj, thisUnit.attachPoints.spine.position, Quaternion.identity) as GameObject).GetComponent<FaceCircleSize>();
                    faceCircleOut2.size = 0;
                    faceCircleOut2.rotateSpeed = -150;
                    faceCircleOut2.attachTarget = thisUnit.attachPoints.spine;
                }
                circleDamageOn = true;
            }

            // New fans each cast, parented to the weapon points and destroyed in the exit step.
            finalFanGoL = Instantiate(finalFanObj, thisUnit.attachPoints.leftWeapon.position, Quaternion.identity) as GameObject;
            finalFanGoR = Instantiate(finalFanObj, thisUnit.attachPoints.rightWeapon.position, Quaternion.identity) as GameObject;

            finalFanGoL.transform.SetParent(thisUnit.attachPoints.leftWeapon);
            finalFanGoR.transform.SetParent(thisUnit.attachPoints.rightWeapon);
            finalFanGoL.transform.localEulerAngles = new Vector3(0, 0, 90);
            finalFanGoL.transform.localPosition = new Vector3(-0.05f, 0, 0);
            finalFanGoR.transform.localEulerAngles = new Vector3(0, 0, 90);
            finalFanGoR.transform.localPosition = new Vector3(-0.05f, 0, 0);

            finalFlag1 = false;
        };
        onSpellPrep = delegate ()
        {
            Vector3 dir = target.transform.position - transform.position;
            dir.y = 0;
            Quaternion addRot = Quaternion.LookRotation(dir, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, addRot, (spellTimer * 1.2f) / spellPrepTime);

            // Each circle grows to full size at about prep / 1.1, roughly 0.45 seconds; the size
            // guards stop later casts from restarting at 0, because a circle already at 1.5 or 3
            // fails its check.
            if (faceCircleOut1.size < 1.5f)
            {
                faceCircleOut1.size = Mathf.Lerp(0, 1.5f, (spellTimer * 1.1f) / spellPrepTime);
            }
            if (faceCircleOut2.size < 3)
            {
                faceCircleOut2.size = Mathf.Lerp(0, 3, (spellTimer * 1.1f) / spellPrepTime);
            }
        };
        onSpellStay = delegate ()
        {

            // The flag allows one volley per cast; the enter step clears it.
            if (spellTimer > finalTime + finalPrepTime && !finalFlag1)
            {
                finalFlag1 = true;
                switch (finalType % 4)
                {
                    case 0:
                        // Variant 0: a full ring of 8 final bullets 45 degrees apart from the
                        // shoot point, plus a full ring of 8 homing angry-face bullets from the
                        // overhead point.
                        MultiShotBoss(BulletType.BulletKokoroFinal, EffectType.KokoroBlueExp, transform.rotation, 0, 8, 45, thisUnit.attachPoints.shootPoint.position, finalDamage, DamageType.Ranged, 500);
                        // EffectType.count stands for no muzzle effect in MultiShotBoss, so a
                        // second volley does not spawn effects twice.
                        MultiShotBoss(BulletType.BulletKokoroAngryFace, EffectType.count, transform.rotation, 0, 8, 45, thisUnit.attachPoints.overhead.position, multiShot3Damage, DamageType.Ranged, 500, target.transform);
                        break;
                    case 1:
                        // Variant 1: a fan of 3 at -10, 10 and 30 degrees, plus a full ring of 18
                        // happy-face bullets 20 degrees apart.
                        MultiShotBoss(BulletType.BulletKokoroFinal, EffectType.KokoroBlueExp, transform.rotation, -10, 3, 20, thisUnit.attachPoints.shootPoint.position, finalDamage, DamageType.Ranged, 500);
                        MultiShotBoss(BulletType.BulletKokoroHappyFace, EffectType.count, transform.rotation, 0, 18, 20, thisUnit.attachPoints.overhead.position, multiShot2Damage, DamageType.Ranged, 500);
                        break;
                    case 2:

                        // Variant 2: fans at 20, 40, 60 and at -20, -40, -60 (a negative spacing
                        // mirrors the fan), plus a full ring of 8 sad-face bullets.
                        MultiShotBoss(BulletType.BulletKokoroFinal, EffectType.KokoroBlueExp, transform.rotation, 20, 3, 20, thisUnit.attachPoints.shootPoint.position, finalDamage, DamageType.Ranged, 500);
                        MultiShotBoss(BulletType.BulletKokoroFinal, EffectType.count, transform.rotation, -20, 3, -20, thisUnit.attachPoints.shootPoint.position, finalDamage, DamageType.Ranged, 500);
                        MultiShotBoss(BulletType.BulletKokoroSadFace, EffectType.count, transform.rotation, 0, 8, 45, thisUnit.attachPoints.shootPoint.position, multiShot1Damage, DamageType.Ranged, 500);

                        break;
                    case 3:
                        // Variant 3: three fans 0.3 seconds apart in a coroutine, which keeps
                        // running after the pattern ends.
                        StartCoroutine(FinalShotSecond());
                        break;
                    default:
                        break;
                }
                // Advancing after firing makes the next Final cast use the next variant.
                finalType++;
            }

            // Keeps both circles centred on the spine during every stay frame.
            faceCircleOut1.transform.position = thisUnit.attachPoints.spine.position;
            faceCircleOut2.transform.position = thisUnit.attachPoints.spine.position;

            return true;
        };
        onSpellExit = delegate ()
        {
            Destroy(finalFanGoR);
            Destroy(finalFanGoL);
            animator.CrossFade("Idle", 0.1f);
        };
    }
    /// <summary>
    /// Fans of 3 with 20 degree spacing at -80, -60, -40, then -20, 0, 20, then 40, 60, 80, a sweep
    /// from one side to the other; each uses the boss's rotation at its own moment, so turning
    /// between volleys bends the sweep.
    /// </summary>
    IEnumerator FinalShotSecond()
    {
        MultiShotBoss(BulletType.BulletKokoroFinal, EffectType.KokoroBlueExp, transform.rotation, -80, 3, 20, thisUnit.attachPoints.shootPoint.position, finalDamage, DamageType.Ranged, 500);
        yield return new WaitForSeconds(0.3f);
        MultiShotBoss(BulletType.BulletKokoroFinal, EffectType.KokoroBlueExp, transform.rotation, -20, 3, 20, thisUnit.attachPoints.shootPoint.position, finalDamage, DamageType.Ranged, 500);
        yield return new WaitForSeconds(0.3f);
        MultiShotBoss(BulletType.BulletKokoroFinal, EffectType.KokoroBlueExp, transform.rotation, 40, 3, 20, thisUnit.attachPoints.shootPoint.position, finalDamage, DamageType.Ranged, 500);

    }

    /// <summary>
    /// While the aura is on, every enemy within 3 units of the spine gets a fresh 0.1 second stun
    /// and knockback each frame, so it stays pinned and pushed outward while inside, and takes
    /// circleDamage per second.
    /// </summary>
    void CircleDamageUpdate()
    {
        if (circleDamageOn)
        {
            List<Unit> unitList = DamageSystem.GetEnemyUnitsInSphere(thisUnit, thisUnit.attachPoints.spine.position, 3);
            for (int i = 0; i < unitList.Count; i++)
            {
                UnitStatus s = null;
                s = new StunStatus(unitList[i], 0.1f, thisUnit);
                unitList[i].AddStatus(s);

                Vector3 dir = unitList[i].transform.position - transform.position;
                dir.y = 0;
                dir.Normalize();
                // Knockback is horizontal, away from the boss, at speed 2 for 0.1 seconds.
                s = new KnockbackStatus(unitList[i], 2, 0, dir, 0.1f, thisUnit);
                unitList[i].AddStatus(s);
                DamageSystem.UnitDamageTarget(thisUnit, unitList[i], DamageType.Explosive, circleDamage * Time.deltaTime, 500, thisUnit.attachPoints.spine.position, Vector3.zero, 0, false, false);
            }
        }
    }

    /// <summary>
    /// Moves the three face objects every frame according to faceState, always easing position and
    /// scale toward a target instead of snapping.
    /// </summary>
    void FaceUpdate()
    {
        switch (faceState)
        {
            case FaceState.Normal:
                {
                    // Zeroed so the GoAway volley timer starts fresh each time the faces leave.
                    faceTimer = 0;

                    // At 300 degrees per second the faces circle the spine almost once per second,
                    // spaced 120 degrees apart at faceDistance.
                    float orbitAngle = Time.time * faceRotateSpeed;
                    // The orbit axis itself turns about the world X axis at 20 degrees per second,
                    // so the orbit plane keeps tilting.
                    Vector3 axis = Quaternion.AngleAxis(Time.time * 20, Vector3.right) * Vector3.up;
                    Vector3 pos1 = thisUnit.attachPoints.spine.position + Quaternion.AngleAxis(0 + orbitAngle, axis) * Vector3.right * faceDistance;
                    Vector3 pos2 = thisUnit.attachPoints.spine.position + Quaternion.AngleAxis(120 + orbitAngle, axis) * Vector3.right * faceDistance;
                    Vector3 pos3 = thisUnit.attachPoints.spine.position + Quaternion.AngleAxis(240 + orbitAngle, axis) * Vector3.right * faceDistance;
                    happyFace.transform.position = Vector3.Lerp(happyFace.transform.position, pos1, Time.deltaTime * faceDamping);
                    angryFace.transform.position = Vector3.Lerp(angryFace.transform.position, pos2, Time.deltaTime * faceDamping);
                    sadFace.transform.position = Vector3.Lerp(sadFace.transform.position, pos3, Time.deltaTime * faceDamping);
                    // Each face looks straight away from the spine.
                    happyFace.transform.rotation = Quaternion.LookRotation(happyFace.transform.position - thisUnit.attachPoints.spine.position);
                    angryFace.transform.rotation = Quaternion.LookRotation(angryFace.transform.position - thisUnit.attachPoints.spine.position);
                    sadFace.transform.rotation = Quaternion.LookRotation(sadFace.transform.position - thisUnit.attachPoints.spine.position);
                    Vector3 sizeTemp = new Vector3(1.2f, 1.2f, 1.2f);
                    happyFace.transform.localScale = Vector3.Lerp(happyFace.transform.localScale, sizeTemp, Time.deltaTime * faceDamping);
                    angryFace.transform.localScale = Vector3.Lerp(angryFace.transform.localScale, sizeTemp, Time.deltaTime * faceDamping);
                    sadFace.transform.localScale = Vector3.Lerp(sadFace.transform.localScale, sizeTemp, Time.deltaTime * faceDamping);
                }
                break;
            case FaceState.GoAway:
                // Faces ride a ring of radius 12 around gotoPoint at a world height of 1, turning
                // at a tenth of the normal orbit speed, about 30 degrees per second by default.
                float awayOrbitAngle = Time.time * faceRotateSpeed * 0.1f;
                Vector3 pos1_2 = gotoPoint.transform.position + Quaternion.AngleAxis(0 + awayOrbitAngle, Vector3.up) * Vector3.right * 12;
                Vector3 pos2_2 = gotoPoint.transform.position + Quaternion.AngleAxis(120 + awayOrbitAngle, Vector3.up) * Vector3.right * 12;
                Vector3 pos3_2 = gotoPoint.transform.position + Quaternion.AngleAxis(240 + awayOrbitAngle, Vector3.up) * Vector3.right * 12;
                pos1_2.y = 1.0f;
                pos2_2.y = 1.0f;
                pos3_2.y = 1.0f;
                // Counts only in this state; every faceAttackInterval seconds all three faces
                // fire.
                faceTimer += Time.deltaTime;
                happyFace.transform.position = Vector3.Lerp(happyFace.transform.position, pos1_2, Time.deltaTime * faceDamping * 0.5f);
                angryFace.transform.position = Vector3.Lerp(angryFace.transform.position, pos2_2, Time.deltaTime * faceDamping * 0.5f);
                sadFace.transform.position = Vector3.Lerp(sadFace.transform.position, pos3_2, Time.deltaTime * faceDamping * 0.5f);
                // Each face turns to look at the target's chest, which also sets the aim of its
                // volley.
                happyFace.transform.rotation = Quaternion.LookRotation(target.attachPoints.chest.position - happyFace.transform.position);
                angryFace.transform.rotation = Quaternion.LookRotation(target.attachPoints.chest.position - angryFace.transform.position);
                sadFace.transform.rotation = Quaternion.LookRotation(target.attachPoints.chest.position - sadFace.transform.position);
                Vector3 sizeTemp2 = new Vector3(2.5f, 2.5f, 2.5f);
                happyFace.transform.localScale = Vector3.Lerp(happyFace.transform.localScale, sizeTemp2, Time.deltaTime * faceDamping);
                angryFace.transform.localScale = Vector3.Lerp(angryFace.transform.localScale, sizeTemp2, Time.deltaTime * faceDamping);
                sadFace.transform.localScale = Vector3.Lerp(sadFace.transform.localScale, sizeTemp2, Time.deltaTime * faceDamping);

                // Each face fires 6 homing bullets 60 degrees apart, a full ring around its own
                // facing.
                if (faceTimer > faceAttackInterval)
                {
                    MultiShotBoss(BulletType.BulletKokoroAngryFace, EffectType.KokoroBlueExp, happyFace.transform.rotation, 0, 6, 60, happyFace.transform.position, 5, DamageType.Ranged, 500, target.transform);
                    MultiShotBoss(BulletType.BulletKokoroAngryFace, EffectType.KokoroBlueExp, angryFace.transform.rotation
                        , 0, 6, 60, angryFace.transform.position, 5, DamageType.Ranged, 500, target.transform);
                    MultiShotBoss(BulletType.BulletKokoroAngryFace, EffectType.KokoroBlueExp, sadFace.transform.rotation
                        , 0, 6, 60, sadFace.transform.position, 5, DamageType.Ranged, 500, target.transform);
                    faceTimer = 0;
                }
                break;
            case FaceState.Flat:
                {
                    faceTimer = 0;

                    // Same as Normal, but the orbit axis is fixed to world up, so the faces circle
                    // in a horizontal plane.
                    float orbitAngle = Time.time * faceRotateSpeed;
                    Vector3 pos1 = thisUnit.attachPoints.spine.position + Quaternion.AngleAxis(0 + orbitAngle, Vector3.up) * Vector3.right * faceDistance;
                    Vector3 pos2 = thisUnit.attachPoints.spine.position + Quaternion.AngleAxis(120 + orbitAngle, Vector3.up) * Vector3.right * faceDistance;
                    Vector3 pos3 = thisUnit.attachPoints.spine.position + Quaternion.AngleAxis(240 + orbitAngle, Vector3.up) * Vector3.right * faceDistance;
                    happyFace.transform.position = Vector3.Lerp(happyFace.transform.position, pos1, Time.deltaTime * faceDamping);
                    angryFace.transform.position = Vector3.Lerp(angryFace.transform.position, pos2, Time.deltaTime * faceDamping);
                    sadFace.transform.position = Vector3.Lerp(sadFace.transform.position, pos3, Time.deltaTime * faceDamping);
                    happyFace.transform.rotation = Quaternion.LookRotation(happyFace.transform.position - thisUnit.attachPoints.spine.position);
                    angryFace.transform.rotation = Quaternion.LookRotation(angryFace.transform.position - thisUnit.attachPoints.spine.position);
                    sadFace.transform.rotation = Quaternion.LookRotation(sadFace.transform.position - thisUnit.attachPoints.spine.position);
                    Vector3 sizeTemp = new Vector3(1.2f, 1.2f, 1.2f);
                    happyFace.transform.localScale = Vector3.Lerp(happyFace.transform.localScale, sizeTemp, Time.deltaTime * faceDamping);
                    angryFace.transform.localScale = Vector3.Lerp(angryFace.transform.localScale, sizeTemp, Time.deltaTime * faceDamping);
                    sadFace.transform.localScale = Vector3.Lerp(sadFace.transform.localScale, sizeTemp, Time.deltaTime * faceDamping);
                }
                break;
            default:
                Debug.Log("FaceState error");
                break;
        }
    }

    /// <summary>
    /// Fires shotNumber bullets from pos, bullet i turned by startAngle + angle * i degrees of yaw
    /// relative to shootRot; with -10, 20 and 3 that gives -10, 10 and 30. A count of 0 fires
    /// nothing.
    /// </summary>
    void MultiShotBoss(BulletType bulletType, EffectType fireEffect, Quaternion shootRot, float startAngle, int shotNumber, float angle, Vector3 pos,
        float damageValue, DamageType damageType, float damageForce, Transform targetTransform = null)
    {

        for (int i = 0; i < shotNumber; i++)
        {
            // Rotating about the up axis only adds yaw on top of shootRot.
            Quaternion bulletRot = shootRot * Quaternion.Euler(Vector3.up * (startAngle + angle * i));

            // Passing EffectType.count skips the per-bullet muzzle effect; otherwise one effect is
            // made for each bullet.
            if (fireEffect != EffectType.count)
            {
                EffectSystem.CreateEffect(fireEffect, pos, bulletRot);
            }

            Bullet curBullet = BulletSystem.CreateBullet(thisUnit, bulletType, pos, bulletRot, true, false);
            curBullet.SetBulletDamage(damageValue, damageType, damageForce);
            // When a trace target is passed, the bullet type must carry a BulletStraightTrace
            // component, since its target is set with no null check.
            if (targetTransform)
            {
                curBullet.GetComponent<BulletStraightTrace>().target = targetTransform;
            }
        }

    }

}
