/*
 * Drives a boss as a looping spell state machine. Each frame Update first lets ChangeLoop swap in
 * the next spell list when health crosses a threshold. SpellUpdate then either picks the next
 * spell or advances the current one. Picking a spell calls a setup method that resets spellTimer,
 * sets the prep and exit times and installs four delegates. CallSpell then runs the enter delegate
 * once, prep until spellPrepTime, and stay until it returns false or spellExitTime passes, then
 * exit. Spells share the enlarged flag, per-spell fields and the fan-shot and area-damage helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Needs Unit and Animator components on the same object, and a PlayerSystem instance carrying a
/// Unit when Start runs.
/// </summary>
public class BossSuika : MonoBehaviour {

	/// <summary>
	/// /状态机
	/// </summary>
	public enum State{
		/// <summary>
		/// Start picks and begins the next spell and Run advances it each frame. Stop is set when a
		/// spell ends and is turned back into Start while autoLoop holds. Pause and Stop make
		/// SpellUpdate do nothing.
		/// </summary>
		Start,
		Run,
		Pause,
		Stop,
	}

	/// <summary>
	/// Each value maps to one setup method in ChangeSpell; a value without a case there only logs a
	/// message, and the delegates already installed stay in place.
	/// </summary>
	public enum SpellName{
		GotoPoint,
		Walk,
		MultiShot1,
		RockGatherShot,
		JumpAttack,
		FireShoot,
		ThreeHit,
		Fog,
		Enlarge,
		Stomp,
		CircleShot,
	}

	public State bossState;//状态
	public SpellName spellPtr;
	public delegate void OnSpellEnter();//技能开始前
	public delegate void OnSpellExit();//技能结束后
	public delegate void OnSpellPrep();//技能前摇阶段
	/// <summary>
	/// Returning false ends the spell at once; returning true lets it run until spellTimer passes
	/// spellExitTime.
	/// </summary>
	public delegate bool OnSpellStay();//技能中阶段

	public OnSpellEnter onSpellEnter;
	public OnSpellPrep onSpellPrep;
	public OnSpellStay onSpellStay;
	public OnSpellExit onSpellExit;

	/// <summary>
	/// Set by every setup method and cleared by CallSpell after onSpellEnter runs, so the enter
	/// delegate gets a frame to itself with no prep or stay call.
	/// </summary>
	public bool isSpellEnter;//当前状态是否是刚刚进入
	/// <summary>
	/// Reset to 0 by each setup method and increased in CallSpell, so it counts seconds since the
	/// spell began, prep phase included.
	/// </summary>
	public float spellTimer;//计时器
	public float spellPrepTime;//前摇时间
	/// <summary>
	/// Measured from the spell's start, not from the end of prep: Walk with 0.1 prep and 1.0 exit
	/// moves for at most about 0.9 seconds.
	/// </summary>
	public float spellExitTime;//技能持续时间

	/// <summary>
	/// When false, a finished spell leaves the boss at Stop and no new spell starts; Update clears
	/// it once the player unit is dead.
	/// </summary>
	public bool autoLoop = true;

	//技能队列
	public List<SpellName[]> changeLoopList;
	/// <summary>
	/// Index into changeLoopList; ChangeLoop raises it by at most one per threshold crossed.
	/// </summary>
	public int changeLoopListPtr;
	/// <summary>
	/// JumpAttack, ThreeHit, Fog and Stomp spawn BulletSuikaFog objects only while UnitManger
	/// reports fewer units than this.
	/// </summary>
	public int MaxUnit = 22;
	/// <summary>
	/// Health fractions read in order; only the entry at changePointListPtr is checked, so a later
	/// threshold cannot fire before an earlier one.
	/// </summary>
	public List<float> changePointList;
	public int changePointListPtr;
	/// <summary>
	/// Working copy of the active spell array, so Enlarge can remove itself without changing
	/// changeLoopList.
	/// </summary>
	public List<SpellName> loopList;
	public int loopListPtr;

	/// <summary>
	/// Makes the player-death check in Update act only once.
	/// </summary>
	private bool endCloseLoop;
	private Unit thisUnit;
	private Unit target;
	private Animator animator;

	[Header("=== Goto ===")]
	public Transform gotoPoint;

	[Header("=== Walk ===")]
	public float walkPrepTime = 0.1f;
	public float walkExitTime = 1.0f;
	public float walkSpeed = 3;
	/// <summary>
	/// willStop ends Walk early within stopdistance of the player, using full 3D distance;
	/// willRandom turns the heading by up to 100 degrees either way.
	/// </summary>
	public bool willStop = true;
	public float stopdistance = 4.0f;
	public bool willRandom = false;
	public float rotateSpeed = 400;

	/// <summary>
	/// Flat unit heading fixed at spell entry and shared by GotoPoint and Walk; it does not follow
	/// the player during the move.
	/// </summary>
	private Vector3 walkDir;

	private bool multiShot1Flag1;
	[Header("====MultiShot1=====")]
	private float multiShot1PrepTime = 0.2f;
	private float multiShot1Time = 0.3f;
	private float multiShot1ExitTime = 1;
	private float multiShot1Damage = 10;
	/// <summary>
	/// Increased on every MultiShot1 entry; its parity picks between the two shoot animations.
	/// </summary>
	private int shootSeed = 0;

	[Header("====RockGatehrShot=====")]
	private float rockGatherShotPrepTime = 0.2f;
	private float rockGatherShotGatherTime = 1.0f;
	private float rockGatherShotThrowTime = 0.3f;
	private float rockGatherShotExitTime = 2.5f;
	private float rockGatherShotDamage = 80;
	private bool rockGatherShotGatherFlag;
	private bool rockGatherShotFireFlag;
	/// <summary>
	/// Shared by RockGatherShot, which hands it on to the thrown rock, and Enlarge, which ties it
	/// to the chest.
	/// </summary>
	private Effect gatherEffect;

	public UnityEngine.Object rockBulletEffectObj;
	private GameObject rockBulletEffectGO;

	[Header("====JumpAttack=====")]
	private float jumpAttackPrepTime = 0.2f;
	private float jumpAttackGatherTime = 0.2f;
	private float jumpAttackStartJumpTime = 0.3f;
	private float jumpAttackDamageTime = 1.2f;
	private float jumpAttackExitTime = 2.5f;
	private float jumpAttackDamage1 = 30;
	private float jumpAttackDamage2 = 50;
	private float jumpAttackDamageRadius1 = 4;
	private float jumpAttackDamageRadius2 = 5;

	private float jumpAttackStunTime1 = 0.8f;
	private float jumpAttackStunTime2 = 0.8f;
	private float jumpAttackKnockBackTime1 = 0.8f;
	private float jumpAttackKnockBackTime2 = 0.8f;

	public int jumpAttackChildCount = 3;
	public float jumpAttackEulerAngleXRandomMin = -90;
	public float jumpAttackEulerAngleXRandomMax = -30;

	private float jumpAttackKnockBackSpeed1;
	private float jumpAttackKnockBackSpeed2;

	private bool jumpAttackJumpStartFlag;
	private bool jumpAttackGatherFlag;
	private bool jumpAttackDamageFlag;
	private Vector3 jumpAttackStartPos;
	private Vector3 jumpAttackTargetPos;
	private Quaternion jumpAttackRot;
	public GameObject shadowObj;
	/// <summary>
	/// Ground shadow made at takeoff, moved with the boss in flight, destroyed on landing and
	/// checked again in the exit delegate.
	/// </summary>
	private GameObject shadowGo;

	[Header("====FireShoot=====")]
	public float fireShootPrepTime = 1;
	private float fireShootExitTime = 3;
	/// <summary>
	/// Time since the last FireShoot bullet; reset on entry and after each shot.
	/// </summary>
	public float fireShootTimer = 0.0f;
	public float fireShootInterval = 0.05f;
	public float fireShootDamage = 3;
	public Transform fireShootPoint;
	private float fireShootTurnSpeed = 80;

	[Header("====ThreeHit=====")]
	private float threeHitPrepTime = 0.5f;
	private float threeHitExitTime = 4.0f;
	private float threeHitTime1 = 0.35f;
	private float threeHitTime2 = 0.5f;
	private float threeHitTime3 = 0.95f;
	private float threeHitRadius1 = 2.0f;
	private float threeHitRadius2 = 2.0f;
	private float threeHitRadius3 = 3.0f;
	private float threeHitOffset1 = 1.5f;
	private float threeHitOffset2 = 1.5f;
	private float threeHitOffset3 = 2f;
	public float threeHitDamage1 = 10;
	public float threeHitDamage2 = 10;
	public float threeHitDamage3 = 20;
	private float threeHitGiantRadius1 = 4.0f;
	private float threeHitGiantRadius2 = 4.0f;
	private float threeHitGiantRadius3 = 6.0f;
	private float threeHitGiantOffset1 = 3f;
	private float threeHitGiantOffset2 = 3f;
	private float threeHitGiantOffset3 = 4;
	public float threeHitGiantDamage1 = 20;
	public float threeHitGiantDamage2 = 20;
	public float threeHitGiantDamage3 = 40;

	private float threeeHitStunTime1 = 0.8f;
	private float threeeHitKnockBackTime1 = 0.8f;
	private float threeeHitKnockBackSpeed1 = 7;
	private float threeeHitStunTime2 = 0.8f;
	private float threeeHitKnockBackTime2 = 0.8f;
	private float threeeHitKnockBackSpeed2 = 7;
	private float threeeHitStunTime3 = 0.5f;
	private float threeeHitKnockBackTime3 = 0.5f;
	private float threeeHitKnockBackSpeed3 = 25;

	private float threeeHitGiantStunTime1 = 0.8f;
	private float threeeHitGiantKnockBackTime1 = 0.8f;
	private float threeeHitGiantKnockBackSpeed1 = 7;
	private float threeeHitGiantStunTime2 = 0.8f;
	private float threeeHitGiantKnockBackTime2 = 0.8f;
	private float threeeHitGiantKnockBackSpeed2 = 7;
	private float threeeHitGiantStunTime3 = 0.5f;
	private float threeeHitGiantKnockBackTime3 = 0.5f;
	private float threeeHitGiantKnockBackSpeed3 = 25;

	/// <summary>
	/// Degrees per second used by RotateTowards while ThreeHit lunges toward its aim.
	/// </summary>
	private float threeHitTruenSpeed = 200;
	private float threeHitSpeedMultiply1 = 14;
	private float threeHitSpeedMultiply2 = 16;
	/// <summary>
	/// Each flag marks a one-time step of ThreeHit: the aim on the first stay frame, then the three
	/// strikes.
	/// </summary>
	private bool threeHitFlag0;
	private bool threeHitFlag1;
	private bool threeHitFlag2;
	private bool threeHitFlag3;
	private Vector3 threeHitDir;

	private int threeHitChildCount = 3;	//生一定数量的子弹
	public float threeHitEulerAngleXRandomMin = -90;
	public float threeHitEulerAngleXRandomMax = -30;
	/// <summary>
	/// Sampled with the time since each lunge began; the sample times the speed multipliers sets
	/// the lunge velocity.
	/// </summary>
	public AnimationCurve moveSpeedCurve;

	[Header("====Fog=====")]
	private float fogPrepTime = 0.8f;
	private float fogExitTime = 4f;
	private float fogMoveTime = 2.8f;
	private float fogSpeed = 5;
	private float fogInterval = 0.3f;
	private Vector3 fogDir;
	public ParticleSystem fogParticles;
	/// <summary>
	/// Hidden while Fog moves the boss, shown again when the move ends and once more on exit.
	/// </summary>
	public Renderer[] fogUnitRenderList;
	private bool fogFlag1;
	private bool fogFlag2;
	private float fogTimer;

	private float enlargePrepTime = 0.2f;
	private float enlargeChangeTime = 1.8f;
	private float enlargeExitTime = 2.5f;
	[Header("====Enlarge=====")]
	public bool enlarged = false;
	private float enlargeFinalSize = 3;
	private bool stompFlag;

	[Header("====Stomp=====")]
	private float stompPrepTime = 1f;
	private float stompExitTime = 2.5f;
	private float stompRadius = 5;
	private float stompStunTime = 0.5f;
	private float stompKnockBackTime = 0.5f;
	private float stompKnockBackSpeed = 0.5f;
	private float stompDamage = 80;
	private float stompChildCount = 3;	//生一定数量的子弹
	public float stompEulerAngleXRandomMin = -90;
	public float stompEulerAngleXRandomMax = -30;
	private int stompRockNumber = 12;
	private float stompRockRandomRadius = 12.0f;

	[Header("====CirclesShot=====")]
	private float circleShotPrepTime = 1f;
	private float circleShotExitTime = 4f;
	private float circleShotTimer;
	private float circleShotInterval = 0.1f;
	private float circleShotDamage = 3;
	private float circleShotAngularSpeed = 80;//转动速度

	// Use this for initialization
	void Start() {
		// Only Start reads the components and the player; Update depends on thisUnit, target and
		// animator being set here.
		thisUnit = GetComponent<Unit>();
		animator = GetComponent<Animator>();
		animator.CrossFade("Idle", 0.3f);

		target = PlayerSystem.instance.GetComponent<Unit>();

		{//技能换能队列，方式一
			// With one threshold at 0.5, the first list runs until health drops to half, then the
			// second list runs for the rest of the fight.
			changePointList = new List<float> { .5f
			};
			//技能循环队列
			changeLoopList = new List<SpellName[]> {
				new SpellName[]{
					SpellName.MultiShot1,
					SpellName.MultiShot1,
					SpellName.FireShoot,
					SpellName.Walk,
					SpellName.MultiShot1,
					SpellName.RockGatherShot,
					SpellName.Walk,
					SpellName.MultiShot1,
					SpellName.JumpAttack,
					SpellName.ThreeHit,
					SpellName.Fog,
					SpellName.GotoPoint,
					SpellName.CircleShot,
				},
				new SpellName[]{
					SpellName.Enlarge,
					SpellName.Stomp,
					SpellName.Walk,
					SpellName.RockGatherShot,
					SpellName.Walk,
					SpellName.JumpAttack,
					SpellName.ThreeHit,
					SpellName.Walk,
				},
			};
		}

		// Starts from the array chosen by changeLoopListPtr, copied so edits to loopList leave
		// changeLoopList intact.
		loopList = new List<SpellName>(changeLoopList[changeLoopListPtr]);

		// Start makes the first SpellUpdate pick a spell at once.
		bossState = State.Start;
	}

	// Update is called once per frame
	void Update() {
		// Runs before SpellUpdate so a threshold crossed this frame changes which spell is picked
		// next; a spell already running is not interrupted.
		ChangeLoop();

		SpellUpdate();

		// Only autoLoop is cleared, not the state, so the running spell still finishes and its
		// exit delegate runs.
		if (!target.isAlive && !endCloseLoop) {
			autoLoop = false;
			endCloseLoop = true;
		}
	}

	/// <summary>
	/// Checks one threshold per frame. With changePointList {0.5}, at 50% health the guard 0 + 1
	/// &lt;= 1 holds, so the pointer moves to list 1, loopList restarts at Enlarge and
	/// changePointListPtr becomes 1, which ends further checks.
	/// </summary>
	void ChangeLoop() {
		if (changePointListPtr < changePointList.Count && thisUnit.GetHpPercent() <= changePointList[changePointListPtr]) {
			// Keeps changeLoopListPtr at most changePointList.Count, so changeLoopList needs one
			// more array than there are thresholds.
			if (changeLoopListPtr + 1 <= changePointList.Count) {
				++changeLoopListPtr;
			}
			loopList = new List<SpellName>(changeLoopList[changeLoopListPtr]);
			loopListPtr = 0;
			++changePointListPtr;
		}
	}


	void SpellUpdate() {
		// A spell that ended last frame leaves the state at Stop. This restarts the loop on the
		// next frame, so no idle frame passes between spells.
		if (autoLoop && bossState == State.Stop) {
			bossState = State.Start;
		}
		switch (bossState) {
		case State.Start:
			// ChangeSpell installs the delegates and sets isSpellEnter, so the CallSpell just
			// after runs only onSpellEnter on this same frame.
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
	/// Wraps the pointer before reading, so after the last entry the list starts over; loopList
	/// must not be empty or the index throws.
	/// </summary>
	void ChangeSpell() {
		if (loopListPtr >= loopList.Count) {
			loopListPtr = 0;
		}
		switch (loopList[loopListPtr]) {
		case SpellName.GotoPoint:
			GotoPoint();
			break;
		case SpellName.Walk:
			Walk();
			break;
		case SpellName.MultiShot1:
			MultiShot1();
			break;
		case SpellName.RockGatherShot:
			RockGatherShot();
			break;
		case SpellName.JumpAttack:
			JumpAttack();
			break;
		case SpellName.FireShoot:
			FireShoot();
			break;
		case SpellName.ThreeHit:
			ThreeHit();
			break;
		case SpellName.Fog:
			Fog();
			break;
		case SpellName.Enlarge:
			Enlarge();
			break;
		case SpellName.Stomp:
			Stomp();
			break;
		case SpellName.CircleShot:
			CircleShot();
			break;
		default:
			Debug.Log("ChangeSpell Not Exsit!!");
			break;
		}

		// Advanced after the setup call, so it already points past the running spell; Enlarge's
		// exit delegate relies on this when it resets the pointer.
		++loopListPtr;
	}
	/// <summary>
	/// Sets Stop first; SpellUpdate turns it into Start on the next frame only if autoLoop is still
	/// true.
	/// </summary>
	void BaseOnSpellExit() {
		bossState = State.Stop;
		onSpellExit();
	}

	/// <summary>
	/// The timer is advanced before any phase test, so the enter frame already counts toward prep
	/// time.
	/// </summary>
	void CallSpell() {
		spellTimer += Time.deltaTime;

		if (isSpellEnter) {
			onSpellEnter();
			isSpellEnter = false;
			return;
		}

		// Prep and stay never both run on one frame. For MultiShot1 (prep 0.2, exit 1) prep frames
		// run until 0.2 s, then stay frames until the delegate returns false or the timer passes 1
		// s.
		if (spellTimer < spellPrepTime) {
			onSpellPrep();
		} else {
			// hasExited keeps the exit delegate from running twice when the stay delegate ends the
			// spell on the frame the timer also passes spellExitTime.
			bool hasExited = false;
			if (!onSpellStay()) {
				BaseOnSpellExit();
				hasExited = true;
			}
			if (!hasExited && spellTimer > spellExitTime) {
				BaseOnSpellExit();
			}
		}

	}

	/// <summary>
	/// Halts the loop without calling onSpellExit, so the running spell's exit delegate does not
	/// run.
	/// </summary>
	void StopSpellLoop() {
		autoLoop = false;
		bossState = State.Stop;
	}

	/// <summary>
	/// 30 s is only an upper bound; the spell normally ends once the boss is within 0.1 of
	/// gotoPoint on the XZ plane.
	/// </summary>
	void GotoPoint() {
		spellTimer = 0;
		spellPrepTime = 0.1f;
		spellExitTime = 30;
		isSpellEnter = true;

		onSpellEnter = delegate {
			if (enlarged) {
				animator.CrossFade("Move_Giant", 0.1f, 0, 0);
			} else {
				animator.CrossFade("Move", 0.1f, 0, 0);
			}
			walkDir = gotoPoint.position - transform.position;
			walkDir.y = 0;
			walkDir = walkDir.normalized;
		};

		onSpellPrep = delegate {
			Quaternion targetRot = transform.rotation;
			// Skips LookRotation when the boss already stands on the point, since a zero heading
			// gives no rotation to face.
			if (walkDir != Vector3.zero) {
				targetRot = Quaternion.LookRotation(walkDir, Vector3.up);
			}
			transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRot, rotateSpeed * Time.deltaTime);

		};
		onSpellStay = delegate {
			// Moves the transform directly toward the point at the boss's own height, so rigidbody
			// velocity plays no part in this spell.
			thisUnit.transform.position = Vector3.MoveTowards(thisUnit.transform.position, new Vector3(gotoPoint.transform.position.x, thisUnit.transform.position.y, gotoPoint.transform.position.z), walkSpeed * Time.deltaTime);
			if (walkDir != Vector3.zero) {
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(walkDir), rotateSpeed * Time.deltaTime);
			}
			// Both heights are set to 0, so a height gap between boss and point does not keep the
			// spell from ending.
			if (Vector3.Distance(new Vector3(thisUnit.transform.position.x, 0, thisUnit.transform.position.z), new Vector3(gotoPoint.transform.position.x, 0, gotoPoint.transform.position.z)) <= 0.1f) {
				return false;
			}
			return true;
		};

		onSpellExit = delegate { 
			thisUnit.thisRigidbody.velocity = Vector3.zero;
			if (enlarged) {
				animator.CrossFade("Idle_Giant", 0.1f);
			} else {
				animator.CrossFade("Idle", 0.1f);
			}
			};
	}
	/// <summary>
	/// Walks on the rigidbody: entry makes it non-kinematic so the velocity set each stay frame
	/// moves it, and exit zeroes velocity and makes it kinematic again.
	/// </summary>
	void Walk() {
		spellTimer = 0;
		spellPrepTime = walkPrepTime;
		spellExitTime = walkExitTime;
		isSpellEnter = true;

		onSpellEnter = delegate {
			if (enlarged) {
				animator.CrossFade("Move_Giant", 0.1f, 0, 0);
			} else {
				animator.CrossFade("Move", 0.1f, 0, 0);
			}
			thisUnit.thisRigidbody.isKinematic = false;
			walkDir = target.transform.position - transform.position;
			if(willRandom) {
				// Random turn applied before flattening, so only the horizontal heading is kept
				// afterwards.
				walkDir = Quaternion.AngleAxis(UnityEngine.Random.Range(-100f, 100f), Vector3.up) * walkDir;
			}
			walkDir.y = 0;
			walkDir = walkDir.normalized;
		};

		onSpellPrep = delegate {
			Quaternion targetRot = Quaternion.LookRotation(walkDir, Vector3.up);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRot, rotateSpeed * Time.deltaTime);

		};
		onSpellStay = delegate {
			thisUnit.thisRigidbody.velocity = walkDir * walkSpeed;
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(walkDir), rotateSpeed * Time.deltaTime);
			// With stopdistance 4, a player 3.5 units away at the first stay frame ends the spell
			// at once, so Walk barely moves near the player.
			if (willStop && Vector3.Distance(thisUnit.transform.position, target.transform.position) <= stopdistance) {
				return false;
			}
			return true;
			};

		onSpellExit = delegate { 
			thisUnit.thisRigidbody.velocity = Vector3.zero;
			if (enlarged) {
				animator.CrossFade("Idle_Giant", 0.1f);
			} else {
				animator.CrossFade("Idle", 0.1f);
			}
			thisUnit.thisRigidbody.isKinematic = true;
			};
	}

	/// <summary>
	/// Fires one fan: prep turns toward the player for 0.2 s, stay keeps turning, and the shot goes
	/// out on the first stay frame after 0.5 s; the spell ends at 1 s.
	/// </summary>
	void MultiShot1() {
		spellTimer = 0;
		spellPrepTime = multiShot1PrepTime;
		spellExitTime = multiShot1ExitTime;
		isSpellEnter = true;

		onSpellEnter = delegate {
			if (shootSeed % 2 == 0) {
				animator.CrossFade("Shoot1", 0.1f);
			} else {
				animator.CrossFade("Shoot2", 0.1f);
			}
			++shootSeed;
			multiShot1Flag1 = false;

			var tempEffect = EffectSystem.CreateEffect(EffectType.SunFlowerFairyBlackGather, thisUnit.attachPoints.shootPoint.position, Quaternion.identity).GetComponent<Effect>();
			tempEffect.attachToTarget = thisUnit.attachPoints.rightWeapon;
		};
		onSpellPrep = delegate {
			Vector3 tempDir = target.transform.position - transform.position;
			tempDir.y = 0;
			Quaternion rot = Quaternion.LookRotation(tempDir, Vector3.up);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, rotateSpeed * Time.deltaTime);
		};
		onSpellStay = delegate {
			Vector3 tempDir = target.transform.position - transform.position;
			tempDir.y = 0;
			Quaternion rot = Quaternion.LookRotation(tempDir, Vector3.up);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, rotateSpeed * Time.deltaTime);
			if (spellTimer > multiShot1Time + multiShot1PrepTime && !multiShot1Flag1) {
				multiShot1Flag1 = true;
				// Seven bullets starting at -30 degrees in 10-degree steps, so the fan covers -30,
				// -20, ..., +30 degrees around the boss's facing.
				MultiShotBoss(BulletType.BulletSuikaNormal, EffectType.SunFlowerFairyBulletFire, transform.rotation, -30, 7, 10, thisUnit.attachPoints.shootPoint.position, multiShot1Damage, DamageType.Ranged, 500);
			}
			return true;
		};

		onSpellExit = delegate { 
			if (enlarged) {
				animator.CrossFade("Idle_Giant", 0.1f);
			} else {
				animator.CrossFade("Idle", 0.1f);
			}
			};
	}
	/// <summary>
	/// From spell start: 0.2 s prep, gather until 1.2 s while a rock visual grows, throw animation
	/// until 1.5 s, one rock fired on the first frame after 1.5 s, exit at 2.5 s.
	/// </summary>
	void RockGatherShot() {
		spellTimer = 0;
		spellPrepTime = rockGatherShotPrepTime;
		spellExitTime = rockGatherShotExitTime;
		isSpellEnter = true;

		onSpellEnter = delegate {
			animator.CrossFade("Gather", 0.1f);
			rockGatherShotGatherFlag = false;
			rockGatherShotFireFlag = false;
		};
		onSpellPrep = delegate {
			Vector3 tempDir = target.transform.position - transform.position;
			tempDir.y = 0;
			Quaternion rot = Quaternion.LookRotation(tempDir, Vector3.up);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, rotateSpeed * Time.deltaTime);
		};
		onSpellStay = delegate {
			if (spellTimer < rockGatherShotGatherTime + rockGatherShotPrepTime) {	//gathering
				// The gather effect and rock visual are made on the first stay frame and reused
				// for the rest of the gather window.
				if (!rockGatherShotGatherFlag) {
					rockGatherShotGatherFlag = true;
					gatherEffect = EffectSystem.CreateEffect(EffectType.SuikaGather, thisUnit.attachPoints.other.position, Quaternion.identity).GetComponent<Effect>();
					rockBulletEffectGO = Instantiate(rockBulletEffectObj, thisUnit.attachPoints.other.position, Quaternion.identity) as GameObject;
					rockBulletEffectGO.GetComponent<AttachToTarget>().target = thisUnit.attachPoints.other;
					rockBulletEffectGO.transform.localScale = Vector3.zero;
				}

				Vector3 tempDir = target.transform.position - transform.position;
				tempDir.y = 0;
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(tempDir), rotateSpeed * Time.deltaTime);
				if (enlarged) {
					// Scale grows from 0 to 3 for giant or to 1 otherwise; at t = 0.7 s the factor
					// is (0.7 - 0.2) / 1.0 = 0.5, so the normal rock is half size. Lerp clamps the
					// factor to 0..1.
					rockBulletEffectGO.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * 3, (spellTimer - rockGatherShotPrepTime) / rockGatherShotGatherTime);
				}else {
					rockBulletEffectGO.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, (spellTimer - rockGatherShotPrepTime) / rockGatherShotGatherTime);
				}
			} else if (spellTimer < rockGatherShotGatherTime + rockGatherShotPrepTime + rockGatherShotThrowTime) {
				animator.CrossFade("Throw", 0.1f);
			} else if(!rockGatherShotFireFlag) {
				rockGatherShotFireFlag = true;
				// Aims at the ground point under the player, not at the player's body.
				Vector3 tempPos = UtilityFunctions.GetPointOnGround(target.transform.position);
				Vector3 dir = tempPos - thisUnit.attachPoints.other.position;
				if (enlarged) {
					Bullet tempBullet = BulletSystem.CreateBullet(thisUnit, BulletType.BulletSuikaRockHuge, thisUnit.attachPoints.other.position, Quaternion.LookRotation(dir), true);
					tempBullet.SetBulletDamage(rockGatherShotDamage, DamageType.Ranged, 1000);
					// The gather effect is handed on to the rock so it follows the projectile.
					gatherEffect.attachToTarget = tempBullet.transform;
				} else {
					Bullet tempBullet = BulletSystem.CreateBullet(thisUnit, BulletType.BulletSuikaRockLarge, thisUnit.attachPoints.other.position, Quaternion.LookRotation(dir), true);
					tempBullet.SetBulletDamage(rockGatherShotDamage, DamageType.Ranged, 1000);
					gatherEffect.attachToTarget = tempBullet.transform;
				}
				Destroy(rockBulletEffectGO);
			}
			return true;
		};
		onSpellExit = delegate {
			if (enlarged) {
				animator.CrossFade("Idle_Giant", 0.1f);
			} else {
				animator.CrossFade("Idle", 0.1f);
			}
			// Checked first because the fire step has normally destroyed the visual already.
			if(rockBulletEffectGO) {
				Destroy(rockBulletEffectGO);
			}
		};
	}

	/// <summary>
	/// From spell start: 0.2 s prep, crouch until 0.4 s facing the player, takeoff until 0.7 s,
	/// flight until 1.9 s, then one landing strike; only the exit delegate at 2.5 s restores armor
	/// and collider.
	/// </summary>
	void JumpAttack() {
		spellTimer = 0;
		spellPrepTime = jumpAttackPrepTime;
		spellExitTime = jumpAttackExitTime;
		isSpellEnter = true;

		onSpellEnter = delegate {
			jumpAttackJumpStartFlag = false;
			jumpAttackGatherFlag = false;
			jumpAttackDamageFlag = false;
		};
		onSpellPrep = delegate {
			Vector3 tempDir = target.transform.position - transform.position;
			tempDir.y = 0;
			Quaternion rot = Quaternion.LookRotation(tempDir, Vector3.up);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, rotateSpeed * Time.deltaTime);
		};
		onSpellStay = delegate {
			if(spellTimer < jumpAttackPrepTime + jumpAttackGatherTime){
				Vector3 tempDir = target.transform.position - transform.position;
				tempDir.y = 0;
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(tempDir), rotateSpeed * Time.deltaTime);
				if (!jumpAttackJumpStartFlag) {
					jumpAttackJumpStartFlag = true;
					animator.CrossFade("JumpStart", 0.1f, 0, 0);
				}
			} else if(spellTimer < jumpAttackPrepTime + jumpAttackGatherTime + jumpAttackStartJumpTime){
				if (!jumpAttackGatherFlag) {
					jumpAttackGatherFlag = true;
					animator.CrossFade("Jump", 0.1f, 0, 0);
					// Invulnerable and without a collider from takeoff until the exit delegate,
					// roughly from 0.4 s to 2.5 s.
					thisUnit.armorType = ArmorType.INVULNERABLE;
					thisUnit.thisCollider.enabled = false;
					EffectSystem.CreateEffect(EffectType.SuikaJump, thisUnit.transform.position, Quaternion.LookRotation(Vector3.up));
					Vector3 tempV = target.thisRigidbody.velocity;
					tempV.y = 0;
					jumpAttackStartPos = thisUnit.transform.position;
					// Leads the player by its horizontal velocity over the flight time: a player
					// at (10,0,0) moving at (2,0,0) gives an aim point of (12.4,0,0).
					jumpAttackTargetPos = target.transform.position + tempV * jumpAttackDamageTime;	//预判！！！
					Vector3 jumpDir = jumpAttackTargetPos - jumpAttackStartPos;
					jumpDir.y = 0;
					jumpAttackRot = Quaternion.LookRotation(jumpDir);
					NavMeshHit hit;
					// Snaps the landing onto the NavMesh, first within 1 unit and then at any
					// distance, with area mask 1.
					if(!NavMesh.SamplePosition(jumpAttackTargetPos, out hit, 1.0f, 1)){
						NavMesh.SamplePosition(jumpAttackTargetPos, out hit, Mathf.Infinity, 1);
					}
					jumpAttackTargetPos = hit.position;
					shadowGo = Instantiate(shadowObj, transform.position, Quaternion.identity);
					if (enlarged) {
						shadowGo.transform.localScale = new Vector3(3, 1, 3);
					}
				}
				thisUnit.transform.rotation = Quaternion.RotateTowards(thisUnit.transform.rotation, jumpAttackRot, rotateSpeed * Time.deltaTime);
			} else if(spellTimer < jumpAttackPrepTime + jumpAttackGatherTime + jumpAttackStartJumpTime + jumpAttackDamageTime){
				// Linear flight whose factor runs from 0 at 0.7 s to 1 at 1.9 s; the shadow is
				// moved to the boss's position each frame.
				thisUnit.transform.position = Vector3.Lerp(jumpAttackStartPos, jumpAttackTargetPos, (spellTimer - jumpAttackPrepTime - jumpAttackGatherTime - jumpAttackStartJumpTime) / jumpAttackDamageTime);
				thisUnit.transform.rotation = Quaternion.RotateTowards(thisUnit.transform.rotation, jumpAttackRot, rotateSpeed * Time.deltaTime);
				shadowGo.transform.position = thisUnit.transform.position;
			} else if (!jumpAttackDamageFlag) {
				jumpAttackDamageFlag = true;
				// Snaps onto the landing point because the last flight frame can stop short of
				// factor 1.
				thisUnit.transform.position = jumpAttackTargetPos;
				if (enlarged) {
					AOEDamage(thisUnit.attachPoints.spine.position, jumpAttackDamageRadius2, jumpAttackStunTime2, jumpAttackKnockBackTime2, jumpAttackKnockBackSpeed2, DamageType.Melee, jumpAttackDamage2, Vector3.zero);
					EffectSystem.CreateEffect(EffectType.UtsuhoBombExp, thisUnit.transform.position, Quaternion.LookRotation(Vector3.up));
					EffectSystem.CreateEffect(EffectType.SuikaJumpImpact, thisUnit.transform.position, Quaternion.LookRotation(Vector3.up));
					if (UnitManger.instance.CheckUnitNumber() < MaxUnit) {
						for (int i = 0; i < jumpAttackChildCount; ++i) {
							// Each child gets a yaw inside its own slice of the circle: with 3,
							// the slices are 0 to 120, 120 to 240 and 240 to 360 degrees, so they
							// spread all around.
							BulletSystem.CreateBullet(thisUnit, BulletType.BulletSuikaFog, transform.position + new Vector3(0, 3, 0), Quaternion.Euler(UnityEngine.Random.Range(jumpAttackEulerAngleXRandomMin, jumpAttackEulerAngleXRandomMax), UnityEngine.Random.Range(i * 360f / jumpAttackChildCount, (i + 1f) * 360f / jumpAttackChildCount), 0), true);
						}

					}

				}else {
					AOEDamage(thisUnit.attachPoints.spine.position, jumpAttackDamageRadius1, jumpAttackStunTime1, jumpAttackKnockBackTime1, jumpAttackKnockBackSpeed1, DamageType.Melee, jumpAttackDamage1, Vector3.zero);
					EffectSystem.CreateEffect(EffectType.SuikaBulletExpHuge, thisUnit.transform.position, Quaternion.LookRotation(Vector3.up));
					EffectSystem.CreateEffect(EffectType.SuikaJumpImpact, thisUnit.transform.position, Quaternion.LookRotation(Vector3.up));
				}
				CameraSystem.instance.StartCameraShock();
				if (shadowGo) {
					Destroy(shadowGo);
				}
			} 
			return true;
		};
		onSpellExit = delegate {
			if (shadowGo) {
				Destroy(shadowGo);
			}
			if (enlarged) {
				animator.CrossFade("Idle_Giant", 0.1f);
			} else {
				animator.CrossFade("Idle", 0.1f);
			}
			thisUnit.armorType = ArmorType.NORMAL;
			thisUnit.thisCollider.enabled = true;
		};
	}
	/// <summary>
	/// One full second of prep, then about 2 s of streaming fire bullets while turning slowly
	/// toward where the player will be half a second ahead.
	/// </summary>
	void FireShoot() {
		spellTimer = 0;
		spellPrepTime = fireShootPrepTime;
		spellExitTime = fireShootExitTime;
		isSpellEnter = true;

		onSpellEnter = delegate {
			fireShootTimer = 0f;
			animator.CrossFade("FireStart", 0.1f);
		};
		onSpellPrep = delegate {
			Vector3 tempDir = target.transform.position - transform.position;
			tempDir.y = 0;
			Quaternion rot = Quaternion.LookRotation(tempDir, Vector3.up);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, rotateSpeed * Time.deltaTime);
		};
		onSpellStay = delegate {
			animator.CrossFade("FireLoop", 0.1f);
			// Not flattened, so the facing also pitches toward the player's height; the turn rate
			// is fireShootTurnSpeed, not rotateSpeed.
			Vector3 tempDir = target.thisRigidbody.velocity * 0.5f + target.transform.position - transform.position;
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(tempDir), fireShootTurnSpeed * Time.deltaTime);
			fireShootTimer += Time.deltaTime;
			// Resetting to 0 drops the leftover time, so at 60 fps a bullet goes out roughly every
			// third or fourth frame.
			if (fireShootTimer > fireShootInterval) {
				Bullet temp = BulletSystem.CreateBullet(thisUnit, BulletType.BulletSuikaFire, fireShootPoint.position, transform.rotation, true);
				temp.SetBulletDamage(fireShootDamage, DamageType.Ranged, 500);
				fireShootTimer = 0;
			}
			return true;
		};
		onSpellExit = delegate {
			if (enlarged) {
				animator.CrossFade("Idle_Giant", 0.1f);
			} else {
				animator.CrossFade("Idle", 0.1f);
			}
		};
	}

	/// <summary>
	/// Three lunging strikes on the rigidbody timed by spellTimer: first lunge until 0.85 s, second
	/// until 1.35 s, third until 2.3 s, last strike on the first frame after that; exit at 4 s
	/// stops the boss and makes it kinematic again.
	/// </summary>
	void ThreeHit() {
		spellTimer = 0;
		spellPrepTime = threeHitPrepTime;
		spellExitTime = threeHitExitTime;
		isSpellEnter = true;

		onSpellEnter = delegate {
			threeHitFlag0 = false;
			threeHitFlag1 = false;
			threeHitFlag2 = false;
			threeHitFlag3 = false;
			thisUnit.thisRigidbody.isKinematic = false;
		};
		onSpellPrep = delegate {
			Vector3 tempDir = target.transform.position - transform.position;
			tempDir.y = 0;
			Quaternion rot = Quaternion.LookRotation(tempDir, Vector3.up);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, rotateSpeed * Time.deltaTime);
		};
		onSpellStay = delegate {
			// The first stay frame only starts the combo and aims at where the player will be
			// after threeHitTime1.
			if (!threeHitFlag0) {
				threeHitFlag0 = true;
				animator.CrossFade("Combo", 0.1f);
				threeHitDir = target.transform.position + target.thisRigidbody.velocity * threeHitTime1 - transform.position;
				threeHitDir.y = 0;
			} else if (spellTimer < threeHitPrepTime + threeHitTime1) {
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(threeHitDir), threeHitTruenSpeed * Time.deltaTime);
				if (enlarged) {
					// Speed is the curve sampled at time since prep ended, times 16 for giant or
					// 14 otherwise, with an extra 1.2 on this first lunge.
					thisUnit.thisRigidbody.velocity = thisUnit.transform.forward * moveSpeedCurve.Evaluate(spellTimer - threeHitPrepTime) * threeHitSpeedMultiply2 * 1.2f;
				}else {
					thisUnit.thisRigidbody.velocity = thisUnit.transform.forward * moveSpeedCurve.Evaluate(spellTimer - threeHitPrepTime) * threeHitSpeedMultiply1 * 1.2f;
				}
			} else if (spellTimer < threeHitPrepTime + threeHitTime1 + threeHitTime2) {
				// Strike 1 lands on the first frame of this window, ahead of the boss by the
				// offset, knocking hit units along the current aim; the aim is then renewed for
				// the next lunge.
				if (!threeHitFlag1) {
					threeHitFlag1 = true;
					CameraSystem.instance.StartCameraShock();
					if (enlarged) {
						Vector3 aoePos = transform.position + transform.forward * threeHitGiantOffset1;
						EffectSystem.CreateEffect(EffectType.SuikaBulletExpHuge, aoePos, Quaternion.LookRotation(Vector3.up));
						AOEDamage(aoePos, threeHitGiantRadius1, threeeHitGiantStunTime1, threeeHitGiantKnockBackTime1, threeeHitGiantKnockBackSpeed1, DamageType.Melee, threeHitGiantDamage1, threeHitDir);
					}else {
						Vector3 aoePos = transform.position + transform.forward * threeHitOffset1;
						EffectSystem.CreateEffect(EffectType.SuikaBulletExpLarge, aoePos, Quaternion.LookRotation(Vector3.up));
						AOEDamage(aoePos, threeHitRadius1, threeeHitStunTime1, threeeHitKnockBackTime1, threeeHitKnockBackSpeed1, DamageType.Melee, threeHitDamage1, threeHitDir);
					}
					threeHitDir = target.transform.position + target.thisRigidbody.velocity * threeHitTime2 - transform.position;
					threeHitDir.y = 0;
				} else {
					transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(threeHitDir), threeHitTruenSpeed * Time.deltaTime);
					if (enlarged) {
						thisUnit.thisRigidbody.velocity = thisUnit.transform.forward * moveSpeedCurve.Evaluate(spellTimer - threeHitPrepTime - threeHitTime1) * threeHitSpeedMultiply2;
					}else {
						thisUnit.thisRigidbody.velocity = thisUnit.transform.forward * moveSpeedCurve.Evaluate(spellTimer - threeHitPrepTime - threeHitTime1) * threeHitSpeedMultiply1;
					}
				}
			} else if (spellTimer < threeHitPrepTime + threeHitTime1 + threeHitTime2 + threeHitTime3) {
				if (!threeHitFlag2) {
					threeHitFlag2 = true;
					CameraSystem.instance.StartCameraShock();
					if (enlarged) {
						Vector3 aoePos = transform.position + transform.forward * threeHitGiantOffset2;
						EffectSystem.CreateEffect(EffectType.SuikaBulletExpHuge, aoePos, Quaternion.LookRotation(Vector3.up));
						AOEDamage(aoePos, threeHitGiantRadius2, threeeHitGiantStunTime2, threeeHitGiantKnockBackTime2, threeeHitGiantKnockBackSpeed2, DamageType.Melee, threeHitGiantDamage2, threeHitDir);
					}else {
						Vector3 aoePos = transform.position + transform.forward * threeHitOffset2;
						EffectSystem.CreateEffect(EffectType.SuikaBulletExpLarge, aoePos, Quaternion.LookRotation(Vector3.up));
						AOEDamage(aoePos, threeHitRadius2, threeeHitStunTime2, threeeHitKnockBackTime2, threeeHitKnockBackSpeed2, DamageType.Melee, threeHitDamage2, threeHitDir);
					}
					threeHitDir = target.transform.position + target.thisRigidbody.velocity * threeHitTime3 - transform.position;
					threeHitDir.y = 0;
				} else {
					// The third approach does not turn and runs at 0.6 of the base speed.
					if (enlarged) {
						thisUnit.thisRigidbody.velocity = thisUnit.transform.forward * moveSpeedCurve.Evaluate(spellTimer - threeHitPrepTime - threeHitTime1 - threeHitTime2) * threeHitSpeedMultiply2 * 0.6f;
					}else {
						thisUnit.thisRigidbody.velocity = thisUnit.transform.forward * moveSpeedCurve.Evaluate(spellTimer - threeHitPrepTime - threeHitTime1 - threeHitTime2) * threeHitSpeedMultiply1 * 0.6f;
					}
				}
			} else if(!threeHitFlag3) {
				// The final strike stops the boss before hitting; only the giant version also
				// spawns fog bullets.
				threeHitFlag3 = true;
				thisUnit.thisRigidbody.velocity = Vector3.zero;
				CameraSystem.instance.StartCameraShock();
				if (enlarged) {
					Vector3 aoePos = transform.position + transform.forward * threeHitGiantOffset3;
					EffectSystem.CreateEffect(EffectType.UtsuhoBombExp, aoePos, Quaternion.LookRotation(Vector3.up));
					AOEDamage(aoePos, threeHitGiantRadius3, threeeHitGiantStunTime3, threeeHitGiantKnockBackTime3, threeeHitGiantKnockBackSpeed3, DamageType.Melee, threeHitGiantDamage3, threeHitDir);
					if (UnitManger.instance.CheckUnitNumber() < MaxUnit) {
						for (int i = 0; i < threeHitChildCount; ++i) {
							BulletSystem.CreateBullet(thisUnit, BulletType.BulletSuikaFog, aoePos + new Vector3(0, 1, 0), Quaternion.Euler(UnityEngine.Random.Range(threeHitEulerAngleXRandomMin, threeHitEulerAngleXRandomMax), UnityEngine.Random.Range(i * 360f / threeHitChildCount, (i + 1f) * 360f / threeHitChildCount), 0), true);
						}
					}
				}else {
					Vector3 aoePos = transform.position + transform.forward * threeHitOffset3;
					EffectSystem.CreateEffect(EffectType.SuikaBulletExpHuge, aoePos, Quaternion.LookRotation(Vector3.up));
					AOEDamage(aoePos, threeHitRadius3, threeeHitStunTime3, threeeHitKnockBackTime3, threeeHitKnockBackSpeed3, DamageType.Melee, threeHitDamage3, threeHitDir);
				}
			}

			return true;
		};
		onSpellExit = delegate {
			if (enlarged) {
				animator.CrossFade("Idle_Giant", 0.1f);
			} else {
				animator.CrossFade("Idle", 0.1f);
			}
			thisUnit.thisRigidbody.velocity = Vector3.zero;
			thisUnit.thisRigidbody.isKinematic = true;
		};
	}

	/// <summary>
	/// Entry plays particles, makes the boss invulnerable and aims toward gotoPoint turned by up to
	/// 30 degrees. The first stay frame hides the boss, which then glides until 3.6 s dropping fog
	/// bullets, reappears once, and exits at 4 s.
	/// </summary>
	void Fog() {
		spellTimer = 0;
		spellPrepTime = fogPrepTime;
		spellExitTime = fogExitTime;
		isSpellEnter = true;

		onSpellEnter = delegate {
			animator.CrossFade("Spell", 0.1f, 0, 0);
			thisUnit.thisRigidbody.isKinematic = false;
			fogDir = gotoPoint.position - transform.position;
			fogDir = Quaternion.AngleAxis(UnityEngine.Random.Range(-30f, 30f), Vector3.up) * fogDir;
			fogDir.y = 0;
			fogDir = fogDir.normalized;
			fogParticles.Play();
			thisUnit.armorType = ArmorType.INVULNERABLE;
			fogFlag1 = false;
			fogFlag2 = false;
			fogTimer = 0;
		};


		onSpellPrep = delegate {
			Quaternion targetRot = Quaternion.LookRotation(fogDir, Vector3.up);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRot, rotateSpeed * Time.deltaTime);
		};

		onSpellStay = delegate {
			if (!fogFlag1) {
				fogFlag1 = true;
				for (int i = 0; i < fogUnitRenderList.Length; ++i) {
					fogUnitRenderList[i].enabled = false;
				}
			}//移动
			else if (spellTimer < fogMoveTime + fogPrepTime) {
				thisUnit.thisRigidbody.velocity = fogDir * fogSpeed;
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(fogDir), rotateSpeed * Time.deltaTime);
				fogTimer += Time.deltaTime;
				// Spawns at most one fog bullet per frame, a little over every 0.3 s, and only
				// while UnitManger reports fewer than MaxUnit units.
				if (fogTimer > fogInterval) {
					fogTimer = 0;
					if (UnitManger.instance.CheckUnitNumber() < MaxUnit) {
						BulletSystem.CreateBullet(thisUnit, BulletType.BulletSuikaFog, thisUnit.attachPoints.chest.position, Quaternion.Euler(UnityEngine.Random.Range(-10f, -40f), UnityEngine.Random.Range(0, 360), 0), true, true);
					}
				}
			} else if (!fogFlag2) {
				fogFlag2 = true;
				thisUnit.armorType = ArmorType.NORMAL;
				thisUnit.thisRigidbody.velocity = Vector3.zero;
				// Plays the Spell animation again from 60 percent of its length as the boss
				// reappears.
				animator.CrossFade("Spell", 0.1f, 0, 0.6f);
				thisUnit.thisRigidbody.isKinematic = true;
				for (int i = 0; i < fogUnitRenderList.Length; ++i) {
					fogUnitRenderList[i].enabled = true;
				}
			}
			return true;
		};

		// Repeats the restore steps of the reappear branch, so the boss always ends visible,
		// vulnerable, still and kinematic.
		onSpellExit = delegate {
			fogParticles.Stop();
			thisUnit.armorType = ArmorType.NORMAL;
			thisUnit.thisRigidbody.velocity = Vector3.zero;
			if (enlarged) {
				animator.CrossFade("Idle_Giant", 0.1f);
			} else {
				animator.CrossFade("Idle", 0.1f);
			}
			thisUnit.thisRigidbody.isKinematic = true;
			for (int i = 0; i < fogUnitRenderList.Length; ++i) {
				fogUnitRenderList[i].enabled = true;
			}
		};
	}

	/// <summary>
	/// Grows the boss to three times its size; enlarged is set at entry, so later animations switch
	/// to their giant versions straight away.
	/// </summary>
	void Enlarge() {
		spellTimer = 0;
		spellPrepTime = enlargePrepTime;
		spellExitTime = enlargeExitTime;
		isSpellEnter = true;

		onSpellEnter = delegate {
			animator.CrossFade("Enlarge", 0.1f, 0, 0);
			thisUnit.armorType = ArmorType.INVULNERABLE;
			enlarged = true;
		};

		onSpellPrep = delegate {
			// Faces world -Z, not the player.
			Quaternion targetRot = Quaternion.LookRotation(-Vector3.forward, Vector3.up);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRot, rotateSpeed * Time.deltaTime);
			// Runs on every prep frame, so each frame of the 0.2 s prep makes a new gather effect.
			gatherEffect = EffectSystem.CreateEffect(EffectType.SuikaGather, thisUnit.attachPoints.chest.position, Quaternion.identity).GetComponent<Effect>();
			gatherEffect.attachToTarget = thisUnit.attachPoints.chest;
		};

		onSpellStay = delegate {
			if (spellTimer < enlargePrepTime + enlargeChangeTime) {
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(-Vector3.forward, Vector3.up), rotateSpeed * Time.deltaTime);
				Vector3 baseVector = new Vector3(1, 1, 1);
				// Factor runs from 1 to 3 over 1.8 s after prep: at t = 1.1 s it is 1 + 2 x (0.9 /
				// 1.8) = 2.
				transform.localScale = baseVector * Mathf.Lerp(1.0f, enlargeFinalSize, (spellTimer - spellPrepTime) / enlargeChangeTime);
			} else {
				Vector3 baseVector = new Vector3(1, 1, 1);
				transform.localScale = baseVector * enlargeFinalSize;
			}
			return true;
		};
		onSpellExit = delegate {
			thisUnit.armorType = ArmorType.NORMAL;
			if(enlarged){
				animator.CrossFade("Idle_Giant", 0.1f);
			}else{
				animator.CrossFade("Idle", 0.1f);
			}
			// ChangeSpell already moved the pointer to 1; after removing Enlarge, Stomp sits at
			// index 0, so the reset keeps it from being skipped. No later copy of the list is
			// made, so Enlarge runs once.
			loopList.Remove(SpellName.Enlarge);
			loopListPtr = 0;
		};
	}

	/// <summary>
	/// One strike on the first stay frame after 1 s of turning toward the player, then nothing
	/// until exit at 2.5 s.
	/// </summary>
	void Stomp() {
		spellTimer = 0;
		spellPrepTime = stompPrepTime;
		spellExitTime = stompExitTime;
		isSpellEnter = true;

		onSpellEnter = delegate {
			animator.CrossFade("Stomp_Giant", 0.1f, 0, 0);
			stompFlag = false;
		};

		onSpellPrep = delegate {
			Vector3 tempDir = target.transform.position - transform.position;
			tempDir.y = 0;
			Quaternion rot = Quaternion.LookRotation(tempDir, Vector3.up);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, rotateSpeed * Time.deltaTime);
		};

		onSpellStay = delegate {
			if (!stompFlag) {
				stompFlag = true;
				// The centre sits stompRadius / 2.5 = 2 units in front of the boss; the zero
				// direction makes AOEDamage push each unit straight away from it.
				Vector3 aoePos = transform.position + transform.forward * stompRadius / 2.5f;
				AOEDamage(aoePos, stompRadius, stompStunTime, stompKnockBackTime, stompKnockBackSpeed, DamageType.Melee, stompDamage, Vector3.zero);
				EffectSystem.CreateEffect(EffectType.UtsuhoBombExp, aoePos, Quaternion.identity);
				CameraSystem.instance.StartCameraShock();
				if (UnitManger.instance.CheckUnitNumber() < MaxUnit)
				{
					// stompChildCount is a float, so the yaw slices are worked out in floats: 0 to
					// 120, 120 to 240 and 240 to 360 with 3 children.
					for (int i = 0; i < stompChildCount; ++i)
				{
						BulletSystem.CreateBullet(thisUnit, BulletType.BulletSuikaFog, aoePos + new Vector3(0, 1, 0), Quaternion.Euler(UnityEngine.Random.Range(stompEulerAngleXRandomMin, stompEulerAngleXRandomMax), UnityEngine.Random.Range(i * 360 / stompChildCount, (i + 1) * 360 / stompChildCount), 0), true);
					}
				}
				for (int i = 0; i < stompRockNumber; ++i) {
					// 12 rocks at random points within 12 units, spawned 8 to 11 units up and sent
					// straight down at 12 units/s.
					Vector2 randomPos = UnityEngine.Random.insideUnitCircle * stompRockRandomRadius;
					Bullet temp = BulletSystem.CreateBullet(thisUnit, BulletType.BulletSuikaRockLarge, transform.position + new Vector3(randomPos.x, UnityEngine.Random.Range(8, 12), randomPos.y), Quaternion.LookRotation(Vector3.down), true);
					temp.GetComponent<Rigidbody>().velocity = temp.transform.forward * 12.0f;
				}
			}
			return true;
		};
		onSpellExit = delegate {
			if (enlarged) {
				animator.CrossFade("Idle_Giant", 0.1f);
			}else {
				animator.CrossFade("Idle", 0.1f);
			}

		};
	}

	/// <summary>
	/// After 1 s of prep the boss holds its facing and fires a four-way cross a little over every
	/// 0.1 s, spinning the cross at 80 degrees per second.
	/// </summary>
	void CircleShot() {
		spellTimer = 0;
		spellPrepTime = circleShotPrepTime;
		spellExitTime = circleShotExitTime;
		isSpellEnter = true;

		onSpellEnter = delegate {
			circleShotTimer = 0;
		};
		onSpellPrep = delegate {
			Vector3 tempDir = target.transform.position - transform.position;
			tempDir.y = 0;
			Quaternion rot = Quaternion.LookRotation(tempDir, Vector3.up);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, rotateSpeed * Time.deltaTime);
		};
		onSpellStay = delegate {
			animator.CrossFade("Gather", 0.1f);
			circleShotTimer += Time.deltaTime;
			if (circleShotTimer > circleShotInterval) {
				// At t = 2 s the cross is turned (2 - 1) x 80 = 80 degrees, and the four shots
				// leave at 0, 90, 180 and 270 degrees from there.
				Quaternion rot = transform.rotation * Quaternion.AngleAxis((spellTimer - circleShotPrepTime) * circleShotAngularSpeed, Vector3.up);
				MultiShotBoss(BulletType.BulletSuikaCircle, EffectType.SunFlowerFairyBulletFire, rot, 0, 4, 90, thisUnit.attachPoints.rightWeapon.position, circleShotDamage, DamageType.Ranged, 500);
				circleShotTimer = 0;
			}
			return true;
		};

		onSpellExit = delegate {
			if (enlarged) {
				animator.CrossFade("Idle_Giant", 0.1f);
			}else {
				animator.CrossFade("Idle", 0.1f);
			}
			};
	}

	/// <summary>
	/// Each shot is yawed by startAngle + angle x i about the up axis in shootRot's own frame.
	/// EffectType.count means no muzzle effect, and a given targetTransform needs a
	/// BulletStraightTrace on the bullet.
	/// </summary>
	void MultiShotBoss(BulletType bulletType, EffectType fireEffect, Quaternion shootRot, float startAngle, int shotNumber, float angle, Vector3 pos, float damageValue, DamageType damageType, float damageForce, Transform targetTransform = null) {
		for (int i = 0; i < shotNumber; i++) {
			Quaternion bulletRot = shootRot * Quaternion.Euler(Vector3.up * (startAngle + angle * i));
			if (fireEffect != EffectType.count) {
				EffectSystem.CreateEffect(fireEffect, pos, bulletRot);
			}
			Bullet bulletTemp = BulletSystem.CreateBullet(thisUnit, bulletType, pos, bulletRot, true);
			bulletTemp.SetBulletDamage(damageValue, damageType, damageForce);
			if (targetTransform) {
				bulletTemp.GetComponent<BulletStraightTrace>().target = targetTransform;
			}
		}
	}


	/// <summary>
	/// For each enemy of this unit inside the sphere it applies a stun if stunTime &gt; 0 and a
	/// knockback if knockBackTime &gt; 0. It then deals damage with force 500 from the centre and
	/// ties a hit effect to the unit's chest.
	/// </summary>
	void AOEDamage(Vector3 center, float radius, float stunTime, float knockBackTime, float knockBackSpeed, DamageType damageType, float damageValue, Vector3 knockBackDir) {
		var tempList = DamageSystem.GetEnemyUnitsInSphere(thisUnit, center, radius);
		for (int i = 0; i < tempList.Count; i++) {
			UnitStatus tempStatus = null;
			if (stunTime > 0) {
				tempStatus = new StunStatus(tempList[i], stunTime, thisUnit);
				tempList[i].AddStatus(tempStatus);
			}
			if (knockBackTime > 0) {
				Vector3 dir = knockBackDir;
				// A zero knockBackDir means a flat outward push from the centre; a unit exactly at
				// the centre gets a zero direction, since normalizing a zero vector leaves it
				// zero.
				if(dir == Vector3.zero){
					dir = tempList[i].transform.position - center;
					dir.y = 0;
					dir.Normalize();
				}
				tempStatus = new KnockbackStatus(tempList[i], knockBackSpeed, 5.0f, dir, knockBackTime, thisUnit);
				tempList[i].AddStatus(tempStatus);
			}
			DamageSystem.UnitDamageTarget(thisUnit, tempList[i], damageType, damageValue, 500f, center, Vector3.zero, 0.0f, true, true);
			Effect tempEffect = EffectSystem.CreateEffect(EffectType.HitLarge, tempList[i].attachPoints.chest.position, Quaternion.identity).GetComponent<Effect>();
			tempEffect.attachToTarget = tempList[i].attachPoints.chest;
		}
	}


}
