/*
 * Runs a boss that casts spells one after another from a list, with each spell installed as four
 * callbacks. Each frame Update first lets ChangeLoop swap the spell list when health falls past a
 * threshold, then SpellUpdate runs a small state machine. In Start, ChangeSpell calls GotoPoint,
 * Walk, PerfectFreeze or IcicleFall, which reset spellTimer, set the prep and exit times and
 * assign the callbacks. In Run, CallSpell feeds those callbacks every frame until the spell exits
 * to Stop, and while autoLoop is set Stop turns back into Start on the next frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class BossCirno : MonoBehaviour {
    /// <summary>
    /// Spell callbacks: enter runs once on the first frame, prep runs each frame before
    /// spellPrepTime, stay runs each frame after it and ends the spell early by returning false,
    /// and exit runs once when the spell ends.
    /// </summary>
    public delegate void OnSpellEnter();
    public delegate void OnSpellPrep();
    public delegate bool OnSpellStay();
    public delegate void OnSpellExit();

    /// <summary>
    /// Only Start and Run do work in SpellUpdate; Pause and Stop leave the boss idle, and Stop
    /// becomes Start again whenever autoLoop is set.
    /// </summary>
    public enum State {
        Start,
        Run,
        Pause,
        Stop
    }

    public enum SpellName {
        GotoPoint,
        Walk,
        PerfectFreeze,
        IcicleFall
    }

    /// <summary>
    /// The state.
    /// </summary>
    public BossCirno.State bossState;
    /// <summary>
    /// CallSpell invokes these without null checks, so a spell method must have assigned them
    /// before the state reaches Run.
    /// </summary>
    public BossCirno.OnSpellEnter onSpellEnter;
    public BossCirno.OnSpellPrep onSpellPrep;
    public BossCirno.OnSpellStay onSpellStay;
    public BossCirno.OnSpellExit onSpellExit;
    /// <summary>
    /// Raised by each spell method so that CallSpell calls onSpellEnter once, on the spell's first
    /// frame.
    /// </summary>
    public bool isSpellEnter;
    /// <summary>
    /// Seconds since the current spell began; each spell method zeroes it and CallSpell advances
    /// it. Prep ends at spellPrepTime, and the spell is forced out once the timer passes
    /// spellExitTime.
    /// </summary>
    public float spellTimer;
    public float spellPrepTime;
    public float spellExitTime;

    /// <summary>
    /// Spell lists per phase; changePointList holds the health thresholds that move to the next
    /// phase, and ChangeLoop advances both pointers.
    /// </summary>
    public List<BossCirno.SpellName[]> changeLoopList;
    public int changeLoopListPtr;
    public List<float> changePointList;
    public int changePointListPtr;
    /// <summary>
    /// Working copy of the current phase list; GotoPoint removes its entry from this copy, so
    /// changeLoopList itself stays intact.
    /// </summary>
    public List<BossCirno.SpellName> loopList;
    public int loopListPtr;
    /// <summary>
    /// Latches so that the target's death clears autoLoop only once.
    /// </summary>
    bool endCloseLoop;

    public bool autoLoop = true;

    #region GTP的变量
    [Header("=== Goto ===")]
    public Transform gotoPoint;
    public bool willRandom = false;
    Vector3 walkDir;
    #endregion

    #region Walk的变量
    [Header("=== Walk ===")]
    public float walkPrepTime = 0.1f;
    public float walkExitTime = 1f;
    public float walkSpeed = 8f;
    public bool willStop = true;
    public float stopdistance = 4f;
    #endregion

    #region PF的变量

    [Header("=== Perfect Freeze ===")]
    public float pfPrepTime = 1f;
    public float pfExitTime = 5f;
    public int pfBulletNumber = 3;
    public int pfPerNumber = 20;
    public float pfBulletInterval = 1f;
    /// <summary>
    /// 卡弹的时间
    /// </summary>
    public float pfStopTime = 5f;
    /// <summary>
    /// 卡弹之后的等待时间
    /// </summary>
    public float pfRestartTime = 1.5f;
    public AudioSource pfShootAudio;
    public AudioSource pfStopAudio;
    public AudioSource pfRestartAudio;
    public Image pfCutInObject;
    public AudioSource pfCutInAudio;

    public float pfBasicBulletDamage = 20;
    public DamageType pfBasicBulletDamageType = DamageType.Ranged;
    public float pfBasicBulletDamageForce = 500;

    int pfBulletCount = 0;
    bool animationIsEnter = false;
    bool pfCutinIsPlayed = false;
    #endregion

    #region Icicle Fall
    [Header("=== Icicle Fall ===")]
    public float ifPrepTime = 1f;
    public float ifExitTime = 5f;
    public int ifBulletNumber = 8;
    public float ifBulletInterval = 0.2f;
    public float ifStartAngleOffset = -70f;
    public float ifAngleInterval = 20f;
    public AudioSource ifAudio;

    public float ifBasicBulletDamage = 20;
    public DamageType ifBasicBulletDamageType = DamageType.Ranged;
    public float ifBasicBulletDamageForce = 500;
    int ifBulletCount = 0;
    #endregion

    Unit thisUnit;
    Unit target;
    Animator animator;

    void Start () {
        thisUnit = GetComponent<Unit>();
        thisUnit.armorType = ArmorType.NORMAL;
        animator = GetComponent<Animator>();
        animator.CrossFade("Idle", 0.3f);
        target = PlayerSystem.instance.GetComponent<Unit>();
        // One threshold gives two phases: the first list until health percent falls to 0.7 or
        // below, the second list after that.
        changePointList = new List<float>() { 0.7f };

        changeLoopList = new List<SpellName[]>() {
            new SpellName[] {SpellName.Walk,SpellName.IcicleFall },
            new SpellName[] {SpellName.GotoPoint,SpellName.PerfectFreeze }
        };
        // Copied rather than shared, because GotoPoint removes entries from loopList.
        loopList = new List<SpellName>(changeLoopList[changeLoopListPtr]);
        bossState = BossCirno.State.Start;
    }

    void Update () {
        ChangeLoop();
        SpellUpdate();
        // When the player's unit dies, autoLoop is cleared; the running spell still finishes, but
        // once it reaches Stop no new spell starts.
        if (!target.isAlive && !endCloseLoop)
        {
            autoLoop = false;
            endCloseLoop = true;
        }
    }

    void ChangeLoop()
    {
        // Trace: at health 0.65 the pointer moves from 0 to 1, loopList becomes [GotoPoint,
        // PerfectFreeze] from its start, and changePointListPtr becomes 1, so this check never
        // passes again. The running spell keeps its callbacks, and the new list is first read at
        // the next Start.
        if (changePointListPtr < changePointList.Count)
        {
            if (thisUnit.GetHpPercent() <= changePointList[changePointListPtr])
            {
                // Keeps changeLoopListPtr at most changePointList.Count, which is the last index
                // of changeLoopList because it has one more entry.
                if (changeLoopListPtr + 1 <= changePointList.Count)
                {
                    changeLoopListPtr++;
                }
                loopList = new List<SpellName>(changeLoopList[changeLoopListPtr]);
                loopListPtr = 0;
                changePointListPtr++;
            }
        }
    }

    void SpellUpdate()
    {
        // The restart that chains spells: a spell that ended last frame is replaced by the next
        // one here.
        if (autoLoop)
        {
            if(bossState == State.Stop)
                bossState = State.Start;
        }
        switch (bossState)
        {
            case State.Start:
                #region 状态进入为START时的状态
                // ChangeSpell installs the callbacks before the state becomes Run, and CallSpell
                // runs in the same frame so that the enter callback fires without a one-frame gap.
                ChangeSpell();
                bossState = State.Run;
                CallSpell();
                #endregion
                break;
            case State.Run:
                #region 状态进入为RUN时的状态
                CallSpell();
                #endregion
                break;
            case State.Pause:
                #region 状态进入为PAUSE时的状态
                #endregion
                break;
            case State.Stop:
                #region 状态进入为STOP时的状态
                #endregion
                break;
        }
    }

    /// <summary>
    /// 用loopListPtr的值来换SPELL
    /// </summary>
    void ChangeSpell()
    {
        // Wraps after the last spell, and also after GotoPoint shrinks the list. With [GotoPoint,
        // PerfectFreeze], GotoPoint runs at index 0 and the pointer becomes 1; removing GotoPoint
        // leaves [PerfectFreeze], so the next call wraps 1 to 0 and from then on PerfectFreeze
        // repeats.
        if (loopListPtr >= loopList.Count)
        {
            loopListPtr = 0;
        }
        switch (loopList[loopListPtr])
        {
            #region 待机
            case SpellName.GotoPoint:
                GotoPoint();
                break;
            #endregion
            #region 移动
            case SpellName.Walk:
                Walk();
                break;
            #endregion
            #region Perfect Freeze
            case SpellName.PerfectFreeze:
                PerfectFreeze();
                break;
            #endregion
            #region Icicle Fall
            case SpellName.IcicleFall:
                IcicleFall();
                break;
            #endregion
            default:
                Debug.Log("ChangeSpell Not Exsit!!");
                break;
        }
        loopListPtr++;
    }

    void BaseOnSpellExit()
    {
        // Stop is set before onSpellExit runs, so the exit callback fires once and CallSpell does
        // nothing more for this spell.
        bossState = State.Stop;
        onSpellExit();
    }

    void CallSpell()
    {
        spellTimer += Time.deltaTime;

        if (isSpellEnter)
        {
            onSpellEnter();
            isSpellEnter = false;
        }
        // Checked again because an enter callback may set Stop to cancel the spell (GotoPoint when
        // already at the point, Walk when already near the target); then prep, stay and exit are
        // all skipped.
        if (bossState == State.Run)
        {
            if (spellTimer < spellPrepTime)
            {
                onSpellPrep();
            }
            else
            {
                // hasExit stops the exit from running twice when stay ends the spell on the same
                // frame the exit time passes. For Walk with prep 0.1 and exit 1, turning runs
                // until 0.1 s and walking runs until the first frame past 1 s.
                bool hasExit = false;
                if(!onSpellStay())
                {
                    BaseOnSpellExit();
                    hasExit = true;
                }
                if (!hasExit && spellTimer > spellExitTime)
                {
                    BaseOnSpellExit();
                }
            }
        }
    }

    /// <summary>
    /// Detaches all four callbacks, so a spell method must install new ones before CallSpell runs
    /// again.
    /// </summary>
    void ClearSpell()
    {
        onSpellEnter = null;
        onSpellPrep = null;
        onSpellStay = null;
        onSpellExit = null;
    }

    /// <summary>
    /// Clearing autoLoop as well as setting Stop keeps SpellUpdate from restarting the loop on the
    /// next frame.
    /// </summary>
    void StopSpellLoop()
    {
        autoLoop = false;
        bossState = State.Stop;
    }

    /// <summary>
    /// 前往某个固定点
    /// </summary>
    void GotoPoint()
    {
        spellTimer = 0;

        spellPrepTime = 0.1f;
        // The 30 second exit only caps the walk; the spell normally ends when stay reports arrival
        // within 0.1 units.
        spellExitTime = 30f;

        isSpellEnter = true;
        onSpellEnter = delegate
        {
            //初始化
            walkDir = gotoPoint.position - transform.position;
            walkDir = walkDir.normalized;
            // y is cleared after normalizing, and walkDir is only used here for LookRotation.
            walkDir.y = 0;

            //如果到点了就结束
            if (Vector3.Distance(
                new Vector3(thisUnit.transform.position.x, 0, thisUnit.transform.position.z),
                new Vector3(gotoPoint.transform.position.x, 0, gotoPoint.transform.position.z)
                ) <= 0.1f)
            {
                // Already at the point: the spell is cancelled and GotoPoint is dropped here,
                // because onSpellExit is not reached on this path.
                bossState = State.Stop;
                loopList.Remove(SpellName.GotoPoint);
                return;
            }

            //播放动画
            animator.CrossFade("Walk", 0.1f, 0, 0f);
        };
        onSpellPrep = delegate
        {
            //转身
            Quaternion walkRotate = Quaternion.LookRotation(walkDir, Vector3.up);
            // Lerp clamps its factor at 1, so with spellPrepTime 0.1 the turn finishes at about
            // 0.083 s, before prep ends.
            transform.rotation = Quaternion.Lerp(transform.rotation, walkRotate, spellTimer * 1.2f / spellPrepTime);
        };
        onSpellStay = delegate
        {
            //移动
            thisUnit.transform.position = Vector3.MoveTowards(thisUnit.transform.position,
                new Vector3(gotoPoint.transform.position.x, thisUnit.transform.position.y, gotoPoint.transform.position.z),
                walkSpeed * Time.deltaTime);

            //慢慢转向
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(walkDir), spellTimer * 2);
            
            // Arrival is judged on x and z only; returning false ends the spell through
            // BaseOnSpellExit.
            if (Vector3.Distance(
                new Vector3(thisUnit.transform.position.x, 0, thisUnit.transform.position.z),
                new Vector3(gotoPoint.transform.position.x, 0, gotoPoint.transform.position.z)
                ) <= 0.1f)
            {
                return false;
            }

            return true;
        };
        onSpellExit = delegate
        {
            thisUnit.thisRigidbody.velocity = Vector3.zero;
            animator.CrossFade("Idle", 0.1f);
            // List.Remove drops the first GotoPoint entry, so the walk to the point happens once
            // per phase list rather than on every loop.
            loopList.Remove(SpellName.GotoPoint);
        };
    }

    /// <summary>
    /// 朝向玩家走动
    /// </summary>
    void Walk()
    {
        spellTimer = 0;

        spellPrepTime = walkPrepTime;
        spellExitTime = walkExitTime;

        isSpellEnter = true;
        onSpellEnter = delegate
        {
            // Already within stopdistance: the spell is cancelled before the walk animation or
            // physics change.
            if (willStop &&
                    Vector3.Distance(thisUnit.transform.position, target.transform.position) <= stopdistance)
            {
                bossState = State.Stop;
                return;
            }
            animator.CrossFade("Walk", 0.1f, 0, 0f);
            // The body is made non-kinematic only while walking, so the velocity set in stay can
            // move it; exit makes it kinematic again.
            thisUnit.thisRigidbody.isKinematic = false;

            walkDir = target.transform.position - transform.position;
            walkDir.y = 0;
            if (willRandom)
            {
                // Turns the heading by a random angle between -30 and 30 degrees around the
                // vertical axis.
                walkDir = Quaternion.AngleAxis(UnityEngine.Random.Range(-30f, 30f), Vector3.up) * walkDir;
            }
            walkDir = walkDir.normalized;
        };
        onSpellPrep = delegate
        {
            //转身
            Quaternion walkRotate = Quaternion.LookRotation(walkDir, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, walkRotate, spellTimer * 1.2f / spellPrepTime);
        };
        onSpellStay = delegate
        {
            //移动
            thisUnit.thisRigidbody.velocity = walkDir * walkSpeed;

            //慢慢转向
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(walkDir), (spellTimer - spellPrepTime) * 3);

            return true;
        };
        onSpellExit = delegate
        {
            thisUnit.thisRigidbody.velocity = Vector3.zero;
            animator.CrossFade("Idle", 0.1f);
            thisUnit.thisRigidbody.isKinematic = true;
        };
    }

    void IcicleFall()
    {
        spellTimer = 0;

        spellPrepTime = ifPrepTime;
        spellExitTime = ifExitTime;

        isSpellEnter = true;
        bool fireIsPlayed = false;
        onSpellEnter = delegate
        {
            animator.CrossFade("Fire", 0.1f);
            // The count is a field, so each cast must reset it here.
            ifBulletCount = 0;
        };
        onSpellPrep = delegate
        {
            //转身
            Quaternion targetRotate = Quaternion.LookRotation(target.transform.position - transform.position, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotate, spellTimer / spellPrepTime );
        };
        onSpellStay = delegate
        {
            // Shot k fires once spellTimer - spellPrepTime reaches ifBulletInterval * k, and at
            // most one shot fires per frame. With the defaults, the shots leave at 0, 0.2, … 1.4 s
            // after prep.
            if (ifBulletCount < ifBulletNumber && spellTimer - spellPrepTime >= ifBulletInterval * ifBulletCount)
            {
                if (!fireIsPlayed)
                {
                    fireIsPlayed = true;
                }

                // Each shot fires a slow and a fast icicle on each of two mirrored headings. With
                // offset -70 and interval 20, shot k points at -70 + 20k degrees from the facing
                // and its mirror at 70 - 20k, so over 8 shots the two fans sweep across each
                // other.
                Quaternion fanRotation = thisUnit.transform.rotation;
                Quaternion mirroredFanRotation = thisUnit.transform.rotation;
                fanRotation = fanRotation * Quaternion.AngleAxis(ifStartAngleOffset, Vector3.up);
                fanRotation = fanRotation * Quaternion.AngleAxis(ifAngleInterval * ifBulletCount, Vector3.up);

                mirroredFanRotation = mirroredFanRotation * Quaternion.AngleAxis(-ifStartAngleOffset, Vector3.up);
                mirroredFanRotation = mirroredFanRotation * Quaternion.AngleAxis(-ifAngleInterval * ifBulletCount, Vector3.up);

                Bullet bullet = BulletSystem.CreateBullet(thisUnit, BulletType.BulletBossCirnoIcicleFallSlow, thisUnit.attachPoints.shootPoint.position, fanRotation, true, false);
                bullet.SetBulletDamage(ifBasicBulletDamage, ifBasicBulletDamageType, ifBasicBulletDamageForce);
                bullet = BulletSystem.CreateBullet(thisUnit, BulletType.BulletBossCirnoIcicleFallFast, thisUnit.attachPoints.shootPoint.position, fanRotation, true, false);
                bullet.SetBulletDamage(ifBasicBulletDamage, ifBasicBulletDamageType, ifBasicBulletDamageForce);
                bullet = BulletSystem.CreateBullet(thisUnit, BulletType.BulletBossCirnoIcicleFallSlow, thisUnit.attachPoints.shootPoint.position, mirroredFanRotation, true, false);
                bullet.SetBulletDamage(ifBasicBulletDamage, ifBasicBulletDamageType, ifBasicBulletDamageForce);
                bullet = BulletSystem.CreateBullet(thisUnit, BulletType.BulletBossCirnoIcicleFallFast, thisUnit.attachPoints.shootPoint.position, mirroredFanRotation, true, false);
                bullet.SetBulletDamage(ifBasicBulletDamage, ifBasicBulletDamageType, ifBasicBulletDamageForce);

                if (ifAudio)
                {
                    AudioManager.instance.AudioPlay(this.gameObject, ifAudio);
                }

                ifBulletCount++;
            }

            // animationIsEnter is shared with PerfectFreeze and PlayAnimation, so each exit
            // callback resets it for the next spell.
            if (ifBulletCount >= ifBulletNumber && !animationIsEnter)
            {
                animator.CrossFade("Idle", 0.3f);
                animationIsEnter = true;
            }
            return true;
        };
        onSpellExit = delegate
        {
            animationIsEnter = false;
        };
    }

    void PerfectFreeze()
    {
        spellTimer = 0;

        spellPrepTime = pfPrepTime;
        spellExitTime = pfExitTime;

        isSpellEnter = true;
        // Locals captured by the callbacks, created again on each cast, so each cue below plays
        // once per cast.
        bool pfStopAudioIsPlayed = false;
        bool pfRestartAudioIsPlayed = false;
        onSpellEnter = delegate
        {
            pfBulletCount = 0;
            animator.CrossFade("Spell", 0.1f);
        };
        onSpellPrep = delegate
        {
            //转身
            Quaternion targetRotate = Quaternion.LookRotation(target.transform.position - transform.position, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotate, spellTimer / spellPrepTime);
        };
        onSpellStay = delegate
        {
            // pfCutinIsPlayed is a field that no shown code resets, so the cut-in shows only on
            // this component's first cast of the spell.
            if (!pfCutinIsPlayed)
            {
                UI_Controller.instance.uiSpellEffect.CutIn(pfCutInObject, "冻符「Perfect Freeze」", pfCutInAudio);
                pfCutinIsPlayed = true;
            }

            // Volley k fires once pfBulletInterval * k seconds have passed since prep; each volley
            // shoots pfPerNumber bullets at random headings from the chest.
            if (pfBulletCount < pfBulletNumber && spellTimer - spellPrepTime >= pfBulletInterval * pfBulletCount)
            {
                Transform chest = thisUnit.attachPoints.chest;
                Vector3 shootPoint = chest.position;

                for (int i = 0; i < pfPerNumber; i++)
                {
                    if (pfShootAudio)
                    {
                        // Sits inside the loop, so the shoot sound is requested once per bullet.
                        AudioManager.instance.AudioPlay(this.gameObject, pfShootAudio, "pfShootAudio");
                    }
                    Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.up);
                    Bullet bullet = BulletSystem.CreateBullet(thisUnit, BulletType.BulletBossCirnoPerfectFreeze, shootPoint, rotation, true, false);
                    bullet.SetBulletDamage(pfBasicBulletDamage, pfBasicBulletDamageType, pfBasicBulletDamageForce);
                    // pfStopTime - spellTimer is the time left until spellTimer reaches
                    // pfStopTime. With the defaults, volleys at about 1, 2 and 3 s get about 4, 3
                    // and 2, so every volley shares the same end point.
                    bullet.GetComponent<BulletStraightPerfectFreeze>().stopTimer = pfStopTime - this.spellTimer;
                    bullet.GetComponent<BulletStraightPerfectFreeze>().restartTimer = pfRestartTime;
                }
                pfBulletCount++;
            }

            #region 播放动画
            if (pfBulletCount >= pfBulletNumber && !animationIsEnter)
            {
                animator.CrossFade("Idle", 0.3f);
                animationIsEnter = true;
            }
            // At pfStopTime the stop cue plays once: sound, spell circle effect and the Spell2
            // animation.
            if (spellTimer >= pfStopTime && !pfStopAudioIsPlayed)
            {
                if (pfStopAudio)
                {
                    AudioManager.instance.AudioPlay(this.gameObject, pfStopAudio);
                }
                EffectSystem.CreateEffect(EffectType.BossCirnoSpellCircle, thisUnit.attachPoints.chest.position, Quaternion.identity);
                pfStopAudioIsPlayed = true;
                animator.CrossFade("Spell2", 0.1f);
            }
            // The restart sound plays once, pfRestartTime after the stop cue.
            if (spellTimer >= pfStopTime + pfRestartTime && !pfRestartAudioIsPlayed)
            {

                if (pfRestartAudio)
                {
                    AudioManager.instance.AudioPlay(this.gameObject, pfRestartAudio);
                }
                pfRestartAudioIsPlayed = true;
            }
            #endregion
            return true;
        };
        onSpellExit = delegate
        {
            animationIsEnter = false;
        };
    }

    /// <summary>
    /// 检查动画是否已经播放过，适合用在只能播放一次的动画
    /// </summary>
    void PlayAnimation(string name, float dur, int layer, float time)
    {
        // Plays only while animationIsEnter is clear; the spell exit callbacks clear it again.
        if (!animationIsEnter)
        {
            animator.CrossFade(name, dur, layer, time);
            animationIsEnter = true;
        }
    }
}
