/*
 * Drives a player character through a state machine whose states are listed in PlayerState. Update
 * reads input each frame and picks one target state. FixedUpdate runs the current state's physics
 * step and blends the upper-body animator layer. Every transition goes through StateSwitch, which
 * runs the old state's exit step and then the new state's enter step. Enter steps rewrite the
 * seven *Enabled flags that Update reads, so a state decides which inputs may interrupt it.
 * Movement steers the parent Unit's rigidbody velocity toward moveDirectionXZ, and rotation eases
 * toward targetRotation.
 */
using UnityEngine;

[RequireComponent(typeof(UnitAttachPoints))]
[RequireComponent(typeof(Animator))]
public class CharacterSystem : MonoBehaviour
{
    /// <summary>
    /// Each named state has a case in StateEnter, StateExit and FixedUpdate; any other value, such
    /// as count, reaches their default branch and only logs.
    /// </summary>
    public enum PlayerState
    {
        STAY_MOVE = 0,
        AIM_MOVE = 1,
        DASH = 2,
        MEELE = 3,
        BOMB = 4,
        SWITCH = 5,
        DEATH = 6,
        STUNNED = 7,
        MOVIE = 8,
        count
    }

    //获取程序模块
    PlayerSystem playerSystem;
    /// <summary>
    /// Parent Unit whose rigidbody velocity MoveCharacter steers and whose transform
    /// RotateCharacter writes.
    /// </summary>
    Unit playerUnit;
    /// <summary>
    /// Supplies the canDash check Update uses before dashing, and is told through UseDash when a
    /// dash starts.
    /// </summary>
    PlayerActionBar playerAction;

    Animator thisAnimator;
    // Cache Plane to detect mouse intersections
    Plane plane;
    /// <summary>
    /// Found on this same GameObject in Awake. thisDash is optional and is checked for null; the
    /// weapon, melee and bomb components are called directly by their states, so they must exist
    /// before those states are entered.
    /// </summary>
    [HideInInspector] public IWeaponBase thisWeapon;
    [HideInInspector] public IBombBase thisBomb;
    [HideInInspector] public IMeleeBase thisMelee;
    [HideInInspector] public IDashBase thisDash;
    [HideInInspector] public UnitAttachPoints attachPoints;

    /// <summary>
    /// Input gates read by Update. Every enter step except BombEnter's early return rewrites all
    /// seven. For example, MeeleEnter leaves only DashEnabled true, so a dash can cut a melee short
    /// but no other input can.
    /// </summary>
    private bool DashEnabled = true;
    private bool MeleeEnabled = true;
    private bool ActionEnabled = true;
    private bool SwitchEnabled = true;
    /// <summary>
    /// Gates the bomb release into BOMB. Only AimMoveEnter sets it true, so releasing the bomb
    /// button throws only after holding it has put the player into AIM_MOVE.
    /// </summary>
    private bool BombUpEnabled = true;
    private bool BombEnabled = true;
    private bool FireEnabled = true;

    [Header("===移动速度配置===")]
    public float moveAcceleration = 10.0f;
    public float fastMoveSpeed = 5.0f;
    public float fastAngularSpeed = 800.0f;
    public float slowMoveSpeed = 2.5f;
    public float slowAngularSpeed = 800.0f;
    /// <summary>
    /// Set by the enter steps: fast for STAY_MOVE, slow for AIM_MOVE, MEELE and BOMB. Read by those
    /// states' fixed updates.
    /// </summary>
    private float currentMoveSpeed;
    private float currentAngularSpeed;
    /// <summary>
    /// Rotation that RotateCharacter eases toward on each physics step. FaceMoveDirection or Aiming
    /// writes it, and it keeps its last value when neither has new input.
    /// </summary>
    public Quaternion targetRotation;
    private Vector3 moveDirectionXZ;
    /// <summary>
    /// Must be set before Awake runs, since only then are the dash collider and rigidbody fetched.
    /// The dash steps read it to choose root-motion movement over MoveCharacter.
    /// </summary>
    public bool useRootMotion;
    
    [Header("===Dash相关配置===")]
    public float dashCost = 1.0f;
    /// <summary>
    /// Per-step multiplier on the stored dash velocity: with 0.9, a velocity of 10 becomes 9, 8.1,
    /// then 7.29 over three steps.
    /// </summary>
    public float rootMotionSpeedDecreaseScale = 0.9f;
    public float dashMoveSpeed = 8.0f;
    public float dashAngularSpeed = 800.0f;
    public float dashTime = 0.3f;
    /// <summary>
    /// Counts down from dashTime during DASH; the dash ends once it drops below zero.
    /// </summary>
    private float dashTimer = 0.0f;
    /// <summary>
    /// EffectType.count means no dash effect is spawned.
    /// </summary>
    public EffectType dashEffectType = EffectType.DashEffect;
    public float dashEffectSmoothStopTime = 0.3f;
    private Effect dashEffect;
    private Collider rootMotionDashCollider;
    private Rigidbody rootMotionDashRigidbody;
    /// <summary>
    /// Unit velocity captured when a root-motion dash starts, then decayed on every step.
    /// </summary>
    private Vector3 rootMotionDashStartVelocity;
    [Header("===Melee相关配置===")]
    public float meleeTime = 1.0f;
    private float meleeTimer = 0.0f;
    [Header("===Bomb相关配置===")]
    public float bombTime = 1.0f;
    private float bombTimer = 0.0f;
    [Header("===Switch相关配置===")]
    public float switchTime = 0.5f;
    private float switchTimer = 0.0f;
    [Header("===动画相关配置===")]
    public float crossFadeTime = 0.25f;
    /// <summary>
    /// Lerp rate for the upper-body layer weight and the VelX/VelZ floats. At 20 with a 0.02 s
    /// fixed step, t is 0.4, so each step closes 40% of the remaining gap.
    /// </summary>
    public float aimMoveSmoothness = 20.0f;
    /// <summary>
    /// Animator layer indices: 0 by default for the lower body and 1 for the upper body, whose
    /// weight FixedUpdate blends.
    /// </summary>
    private int layerLowerBody;
    private int layerUpperBody = 1;

    public float FastMoveSpeed
    {
        get { return fastMoveSpeed; }
    }

    public float SlowMoveSpeed
    {
        get { return slowMoveSpeed; }
    }

    /// <summary>
    /// Target of the upper-body blend in FixedUpdate: true fades the weight toward 1, false toward
    /// 0.
    /// </summary>
    private bool enableUpperBodyLayer = false;

    /// <summary>
    /// Its serialized value is the starting state, which Awake enters. After that, only StateSwitch
    /// should change it, so that exit and enter steps run.
    /// </summary>
    public PlayerState currentPlayerState = PlayerState.STAY_MOVE;

    /// <summary>
    /// Precomputed animator hashes. Fire, Aim, Move and the other action names are states passed to
    /// CrossFadeInFixedTime, while VelX, VelZ and Velocity are float parameters.
    /// </summary>
    int hashFire = Animator.StringToHash("Fire");
    int hashAim = Animator.StringToHash("Aim");
    int hashMove = Animator.StringToHash("Move");
    int hashVelX = Animator.StringToHash("VelX");
    int hashVelZ = Animator.StringToHash("VelZ");
    int hashVelocity = Animator.StringToHash("Velocity");
    int hashDash = Animator.StringToHash("Dash");
    int hashMeele = Animator.StringToHash("Melee");
    int hashBomb = Animator.StringToHash("Bomb");
    int hashSwitch = Animator.StringToHash("Switch");
    int hashDeath = Animator.StringToHash("Death");
    int hashHit = Animator.StringToHash("Hit");

    /// <summary>
    /// Once in DEATH, Update ignores input and StunPlayer does nothing, so only MoviePlayer can
    /// change the state again.
    /// </summary>
    public void PlayerDeath()
    {
        StateSwitch(PlayerState.DEATH);
    }

    public void StunPlayer(bool isStun)
    {
        // A stun or unstun is ignored during a cutscene or after death, so it cannot break the
        // player out of the MOVIE or DEATH state.
        if (currentPlayerState != PlayerState.MOVIE && currentPlayerState != PlayerState.DEATH)
        {
            if (isStun == true)
            {
                StateSwitch(PlayerState.STUNNED);
            }
            else
            {
                StateSwitch(PlayerState.STAY_MOVE);
            }
        }
    }

    /// <summary>
    /// Unlike StunPlayer it has no guard, so it can also leave DEATH or STUNNED. Ending a movie
    /// always returns to STAY_MOVE.
    /// </summary>
    public void MoviePlayer(bool isMovie)
    {
        if (isMovie == true)
        {
            StateSwitch(PlayerState.MOVIE);
        }
        else
        {
            StateSwitch(PlayerState.STAY_MOVE);
        }
    }

    /// <summary>
    /// Fetches parent systems and sibling components, then runs the initial state's enter step
    /// directly, without an exit. This sets the gates and speeds before the first Update.
    /// </summary>
    void Awake()
    {
        //获取程序模块
        playerSystem = GetComponentInParent<PlayerSystem>();
        playerUnit = GetComponentInParent<Unit>();
        playerAction = GetComponentInParent<PlayerActionBar>();

        // Cache components and variables
        thisAnimator = GetComponent<Animator>();
        // Its height is reset in Aiming before every raycast, so the 0 here is only a starting
        // value.
        plane = new Plane(Vector3.down, 0.0f);
        thisWeapon = GetComponent<IWeaponBase>();
        thisBomb = GetComponent<IBombBase>();
        thisMelee = GetComponent<IMeleeBase>();
        thisDash = GetComponent<IDashBase>();
        attachPoints = GetComponent<UnitAttachPoints>();
        if (useRootMotion)
        {
            rootMotionDashCollider = GetComponent<Collider>();
            rootMotionDashRigidbody = GetComponent<Rigidbody>();
        }
        StateEnter(currentPlayerState);
    }

    /// <summary>
    /// Picks at most one new state per frame. A held Fire or Bomb sets the first choice, and the
    /// edge-triggered inputs then overwrite it in the order dash, melee, bomb release, switch.
    /// Action runs only when none of those matched. A switch happens only when the result differs
    /// from the current state, so holding Fire in AIM_MOVE does not re-run AimMoveEnter.
    /// </summary>
    void Update()
    {
        PlayerInputs inputs = PlayerInputsManager.instance.playerInputs;
        if (playerSystem.enableControl == true && currentPlayerState != PlayerState.DEATH)
        {
            PlayerState stateToSwitch = currentPlayerState;
            // Held Fire takes priority over held Bomb. Both lead to AIM_MOVE, and the device that
            // pressed sets isUsingJoystick, which decides how Aiming steers.
            if ((inputs.Fire.IsPressed == true || inputs.FireJoystick.IsPressed == true) 
                && FireEnabled == true 
                && playerSystem.enableFire == true)
            {
                // FireMode
                if (inputs.FireJoystick.IsPressed == true)
                {
                    PlayerInputsManager.instance.isUsingJoystick = true;
                }
                else
                {
                    PlayerInputsManager.instance.isUsingJoystick = false;
                }
                stateToSwitch = PlayerState.AIM_MOVE;
            }
            else if ((inputs.Bomb.IsPressed == true || inputs.BombJoystick.IsPressed == true) 
                && BombEnabled == true 
                && playerSystem.enableBomb == true)
            {
                // BombMode
                if (inputs.BombJoystick.IsPressed == true)
                {
                    PlayerInputsManager.instance.isUsingJoystick = true;
                }
                else
                {
                    PlayerInputsManager.instance.isUsingJoystick = false;
                }
                stateToSwitch = PlayerState.AIM_MOVE;
            }
            else if (currentPlayerState == PlayerState.AIM_MOVE)
            {
                // StayMode
                stateToSwitch = PlayerState.STAY_MOVE;
            }
            // If Dash was pressed but playerAction.canDash is false, this branch still matches, so
            // melee, bomb release, switch and action are not checked that frame.
            if (inputs.Dash.WasPressed == true && DashEnabled == true) 
            {
                // Dash
                if (playerAction.canDash == true)
                {
                    stateToSwitch = PlayerState.DASH;
                }
            }
            else if (inputs.Melee.WasPressed == true  && MeleeEnabled == true && playerSystem.enableMelee == true)
            {
                stateToSwitch = PlayerState.MEELE;
            }
            else if ((inputs.Bomb.WasReleased == true || inputs.BombJoystick.WasReleased == true)
                && BombUpEnabled == true)
            {
                // Bomb
                if (inputs.BombJoystick.WasReleased == true)
                {
                    PlayerInputsManager.instance.isUsingJoystick = true;
                }
                else
                {
                    PlayerInputsManager.instance.isUsingJoystick = false;
                }
                stateToSwitch = PlayerState.BOMB;
            }
            else if (inputs.Switch.WasPressed == true && SwitchEnabled == true && playerSystem.enableSwitch == true)
            {
                stateToSwitch = PlayerState.SWITCH;
            }
            else if (inputs.Action.WasPressed == true && ActionEnabled == true)
            {
                Action();
            }
            if (currentPlayerState != stateToSwitch)
            {
                StateSwitch(stateToSwitch);
            }
        }
    }

    /// <summary>
    /// Runs the current state's physics step, then eases the upper-body layer weight. DEATH and
    /// STUNNED apply no steering here.
    /// </summary>
    void FixedUpdate()
    {
        switch (currentPlayerState)
        {
            case PlayerState.STAY_MOVE: StayMoveFixedUpdate(); break;
            case PlayerState.AIM_MOVE: AimMoveFixedUpdate(); break;
            case PlayerState.DASH: DashFixedUpdate(); break;
            case PlayerState.MEELE: MeeleFixedUpdate(); break;
            case PlayerState.BOMB: BombFixedUpdate(); break;
            case PlayerState.SWITCH: SwitchFixedUpdate(); break;
            case PlayerState.DEATH: break;
            case PlayerState.STUNNED: break;
            case PlayerState.MOVIE: MovieFixedUpdate(); break;
            default: Debug.Log("stateToUpdate: Player State Error"); break;
        }
        // Adjust blend of upper body layer
        if (enableUpperBodyLayer == true)
        {
            thisAnimator.SetLayerWeight(layerUpperBody, Mathf.Lerp(thisAnimator.GetLayerWeight(layerUpperBody), 1.0f, aimMoveSmoothness * Time.fixedDeltaTime));
        }
        else
        {
            thisAnimator.SetLayerWeight(layerUpperBody, Mathf.Lerp(thisAnimator.GetLayerWeight(layerUpperBody), 0.0f, aimMoveSmoothness * Time.fixedDeltaTime));
        }
    }

    /// <summary>
    /// Exit runs before the field changes and enter runs after it. An enter step may itself call
    /// StateSwitch: BombEnter with no bombs runs BombExit and StayMoveEnter before the outer call
    /// returns.
    /// </summary>
    void StateSwitch(PlayerState newPlayerState)
    {
        StateExit(currentPlayerState);
        currentPlayerState = newPlayerState;
        StateEnter(newPlayerState);
    }

    void StateEnter(PlayerState stateToEnter)
    {
        switch (stateToEnter)
        {
            case PlayerState.STAY_MOVE: StayMoveEnter(); break;
            case PlayerState.AIM_MOVE: AimMoveEnter(); break;
            case PlayerState.DASH: DashEnter(); break;
            case PlayerState.MEELE: MeeleEnter(); break;
            case PlayerState.BOMB: BombEnter(); break;
            case PlayerState.SWITCH: SwitchEnter(); break;
            case PlayerState.DEATH: DeathEnter(); break;
            case PlayerState.STUNNED: StunnedEnter(); break;
            case PlayerState.MOVIE: MovieEnter(); break;
            default: Debug.Log("stateToEnter: Player State Error"); break;
        }
    }
    /// <summary>
    /// Only AIM_MOVE, DASH, MEELE and BOMB have an exit step.
    /// </summary>
    void StateExit(PlayerState stateToExit)
    {
        switch (stateToExit)
        {
            case PlayerState.STAY_MOVE: break;
            case PlayerState.AIM_MOVE: AimMoveExit(); break;
            case PlayerState.DASH: DashExit(); break;
            case PlayerState.MEELE: MeeleExit(); break;
            case PlayerState.BOMB: BombExit(); break;
            case PlayerState.SWITCH: break;
            case PlayerState.DEATH: break;
            case PlayerState.STUNNED: break;
            case PlayerState.MOVIE: break;
            default: Debug.Log("stateToExit: Player State Error"); break;
        }
    }

    /// <summary>
    /// Free movement: every gate is open except bomb release, speed is fast, and the upper body
    /// fades out.
    /// </summary>
    void StayMoveEnter()
    {
        DashEnabled = true;
        MeleeEnabled = true;
        ActionEnabled = true;
        SwitchEnabled = true;
        BombUpEnabled = false;
        BombEnabled = true;
        FireEnabled = true;
        currentMoveSpeed = FastMoveSpeed;
        currentAngularSpeed = fastAngularSpeed;
        thisAnimator.CrossFadeInFixedTime(hashMove, crossFadeTime, layerLowerBody);
        enableUpperBodyLayer = false;
    }
    /// <summary>
    /// The input is read first, so that facing and velocity both use this step's direction.
    /// </summary>
    void StayMoveFixedUpdate()
    {
        GetMoveDirectionXZFromInput();
        FaceMoveDirection();
        MoveCharacter(currentMoveSpeed);
        RotateCharacter(currentAngularSpeed);
    }

    /// <summary>
    /// Moves at the slow speed and starts the Aim pose on the upper layer, fading that layer in.
    /// </summary>
    void AimMoveEnter()
    {
        DashEnabled = true;
        MeleeEnabled = true;
        ActionEnabled = true;
        SwitchEnabled = true;
        BombUpEnabled = true;
        BombEnabled = true;
        FireEnabled = true;
        currentMoveSpeed = SlowMoveSpeed;
        currentAngularSpeed = slowAngularSpeed;
        thisAnimator.CrossFadeInFixedTime(hashMove, crossFadeTime, layerLowerBody);
        thisAnimator.CrossFadeInFixedTime(hashAim, crossFadeTime, layerUpperBody);
        enableUpperBodyLayer = true;
    }
    /// <summary>
    /// Facing follows Aiming rather than the move direction, so the character can strafe. While
    /// Fire is held, Fire() is called every step and the Fire animation is triggered only when it
    /// returns true. On release, Cease() returning true brings back the Aim pose.
    /// </summary>
    void AimMoveFixedUpdate()
    {
        PlayerInputs inputs = PlayerInputsManager.instance.playerInputs;
        GetMoveDirectionXZFromInput();
        Aiming();
        MoveCharacter(currentMoveSpeed);
        RotateCharacter(currentAngularSpeed);
        if (inputs.Fire.IsPressed == true || inputs.FireJoystick.IsPressed == true)
        {
            // Attack
            if (thisWeapon.Fire() == true)
            {
                thisAnimator.CrossFadeInFixedTime(hashFire, crossFadeTime, layerUpperBody);
            }
        }
        else
        {
            if (thisWeapon.Cease() == true)
            {
                thisAnimator.CrossFadeInFixedTime(hashAim, crossFadeTime, layerUpperBody);
            }
        }
    }
    /// <summary>
    /// Stops firing when aiming ends, for example when a dash starts while Fire is still held.
    /// </summary>
    void AimMoveExit()
    {
        if (thisWeapon.Cease() == true)
        {
            thisAnimator.CrossFadeInFixedTime(hashAim, crossFadeTime, layerUpperBody);
        }
    }

    /// <summary>
    /// Closes every gate, so Update cannot leave DASH; only the timer in DashFixedUpdate or the
    /// external death, stun and movie calls can.
    /// </summary>
    void DashEnter()
    {
        DashEnabled = false;
        MeleeEnabled = false;
        ActionEnabled = false;
        SwitchEnabled = false;
        BombUpEnabled = false;
        BombEnabled = false;
        FireEnabled = false;
        dashTimer = dashTime;
        playerAction.UseDash();
        GetMoveDirectionXZFromInput();
        // With no move input, the dash goes straight ahead along the current facing.
        if (moveDirectionXZ == Vector3.zero)
        {
            moveDirectionXZ = transform.forward;
        }
        thisAnimator.CrossFadeInFixedTime(hashDash, crossFadeTime, layerLowerBody);
        enableUpperBodyLayer = false;
        if (useRootMotion)
        {
            // Enable root motion
            thisAnimator.applyRootMotion = true;
            rootMotionDashCollider.enabled = true;
            rootMotionDashRigidbody.isKinematic = false;
            // DashFixedUpdate decays and applies this stored velocity instead of calling
            // MoveCharacter.
            rootMotionDashStartVelocity = playerUnit.thisRigidbody.velocity;
        }
        if (dashEffectType != EffectType.count)
        {
            // Spawned at the chest, facing the dash direction, and then set to follow the chest.
            dashEffect = EffectSystem.CreateEffect(dashEffectType, playerUnit.attachPoints.chest.position, Quaternion.LookRotation(moveDirectionXZ)).GetComponent<Effect>();
            dashEffect.attachToTarget = playerUnit.attachPoints.chest;
        }
        if (thisDash != null)
        {
            thisDash.Init();
        }
    }
    /// <summary>
    /// With dashTime 0.3 and a 0.02 s step, the timer falls below zero after about 15 or 16 steps,
    /// depending on float rounding.
    /// </summary>
    void DashFixedUpdate()
    {
        FaceMoveDirection();
        if (useRootMotion == false)
        {
            MoveCharacter(dashMoveSpeed);
        }
        else
        {
            // RootMotion
            // Apply extrapolated root velocity
            rootMotionDashStartVelocity *= rootMotionSpeedDecreaseScale;
            // Moves this object by the decayed velocity, copies its world position onto the unit,
            // then resets the local offset.
            this.transform.position += rootMotionDashStartVelocity * Time.fixedDeltaTime;
            playerUnit.transform.position = this.transform.position;
            // Zero out this object movement since the
            // player unit object tracks this object
            this.transform.localPosition = Vector3.zero;
        }
        RotateCharacter(dashAngularSpeed);
        dashTimer -= Time.fixedDeltaTime;
        // When the time is up the state switches and DashExit calls thisDash.End(), so Dash() is
        // not run again on the ended dash.
        if (dashTimer < 0.0f)
        {
            StateSwitch(PlayerState.STAY_MOVE);
        }
        else if (thisDash != null)
        {
            thisDash.Dash();
        }
    }
    /// <summary>
    /// Puts the root-motion collider and rigidbody back to their non-dash settings and fades the
    /// effect out over dashEffectSmoothStopTime.
    /// </summary>
    void DashExit()
    {
        if (useRootMotion == true)
        {
            // RootMotion Disable
            thisAnimator.applyRootMotion = false;
            rootMotionDashCollider.enabled = false;
            rootMotionDashRigidbody.isKinematic = true;
        }
        // Stop dash effect
        if (dashEffect)
        {
            dashEffect.StopSmoothly(dashEffectSmoothStopTime);
        }
        if (thisDash != null)
        {
            thisDash.End();
        }
    }

    /// <summary>
    /// Only Dash stays enabled; if a dash cuts the attack short, MeeleExit then calls Cease.
    /// </summary>
    void MeeleEnter()
    {
        DashEnabled = true;
        MeleeEnabled = false;
        ActionEnabled = false;
        SwitchEnabled = false;
        BombUpEnabled = false;
        BombEnabled = false;
        FireEnabled = false;
        meleeTimer = meleeTime;
        currentMoveSpeed = SlowMoveSpeed;
        currentAngularSpeed = slowAngularSpeed;
        thisAnimator.CrossFadeInFixedTime(hashMeele, crossFadeTime, layerLowerBody);
        thisAnimator.CrossFadeInFixedTime(hashMeele, crossFadeTime, layerUpperBody);
        enableUpperBodyLayer = true;
        thisMelee.Init();
    }
    /// <summary>
    /// While either aim button is held, the attack faces the aim point; otherwise it faces the move
    /// direction. Fire() is called every step until meleeTimer runs out.
    /// </summary>
    void MeeleFixedUpdate()
    {
        PlayerInputs inputs = PlayerInputsManager.instance.playerInputs;
        GetMoveDirectionXZFromInput();
        if (inputs.Fire.IsPressed == true 
            || inputs.FireJoystick.IsPressed == true 
            || inputs.Bomb.IsPressed == true 
            || inputs.BombJoystick.IsPressed == true)
        {
            Aiming();
        }
        else
        {
            FaceMoveDirection();
        }
        MoveCharacter(currentMoveSpeed);
        RotateCharacter(currentAngularSpeed);
        thisMelee.Fire();
        meleeTimer -= Time.fixedDeltaTime;
        if (meleeTimer < 0.0f)
        {
            StateSwitch(PlayerState.STAY_MOVE);
        }
    }
    void MeeleExit()
    {
        thisMelee.Cease();
    }

    /// <summary>
    /// With no bomb left, it switches straight back to STAY_MOVE and returns before any gate or
    /// animation is set.
    /// </summary>
    void BombEnter()
    {
        if (playerSystem.currentBomb < 1)
        {
            StateSwitch(PlayerState.STAY_MOVE);
            return;
        }
        DashEnabled = true;
        MeleeEnabled = false;
        ActionEnabled = false;
        SwitchEnabled = false;
        BombUpEnabled = false;
        BombEnabled = false;
        FireEnabled = false;
        bombTimer = bombTime;
        currentMoveSpeed = SlowMoveSpeed;
        currentAngularSpeed = slowAngularSpeed;
        thisAnimator.CrossFadeInFixedTime(hashBomb, crossFadeTime, layerLowerBody);
        thisAnimator.CrossFadeInFixedTime(hashBomb, crossFadeTime, layerUpperBody);
        enableUpperBodyLayer = true;
    }
    /// <summary>
    /// Calls thisBomb.Fire() every step for bombTime. Neither Aiming nor FaceMoveDirection runs
    /// here, so facing stays at the last targetRotation.
    /// </summary>
    void BombFixedUpdate()
    {
        GetMoveDirectionXZFromInput();
        MoveCharacter(currentMoveSpeed);
        RotateCharacter(currentAngularSpeed);
        thisBomb.Fire();
        bombTimer -= Time.fixedDeltaTime;
        if (bombTimer < 0.0f)
        {
            StateSwitch(PlayerState.STAY_MOVE);
        }
    }
    void BombExit()
    {
        thisBomb.Cease();
    }

    /// <summary>
    /// Closes every gate, so the switch animation plays out for switchTime.
    /// </summary>
    void SwitchEnter()
    {
        DashEnabled = false;
        MeleeEnabled = false;
        ActionEnabled = false;
        SwitchEnabled = false;
        BombUpEnabled = false;
        BombEnabled = false;
        FireEnabled = false;
        switchTimer = switchTime;
        thisAnimator.CrossFadeInFixedTime(hashSwitch, crossFadeTime, layerLowerBody);
        enableUpperBodyLayer = false;
    }
    /// <summary>
    /// MoveCharacter(0) eases horizontal velocity toward zero while keeping vertical velocity. When
    /// the timer expires, this character is set back to STAY_MOVE first and
    /// playerSystem.SwitchCharacter is called after.
    /// </summary>
    void SwitchFixedUpdate()
    {
        MoveCharacter(0.0f);
        switchTimer -= Time.fixedDeltaTime;
        if (switchTimer < 0.0f)
        {
            StateSwitch(PlayerState.STAY_MOVE);
            playerSystem.SwitchCharacter();
        }
    }

    /// <summary>
    /// Closes every gate; Update also skips input entirely while in DEATH.
    /// </summary>
    void DeathEnter()
    {
        DashEnabled = false;
        MeleeEnabled = false;
        ActionEnabled = false;
        SwitchEnabled = false;
        BombUpEnabled = false;
        BombEnabled = false;
        FireEnabled = false;
        thisAnimator.CrossFadeInFixedTime(hashDeath, crossFadeTime, layerLowerBody);
        enableUpperBodyLayer = false;
    }

    void StunnedEnter()
    {
        DashEnabled = false;
        MeleeEnabled = false;
        ActionEnabled = false;
        SwitchEnabled = false;
        BombUpEnabled = false;
        BombEnabled = false;
        FireEnabled = false;
        thisAnimator.CrossFadeInFixedTime(hashHit, crossFadeTime, layerLowerBody);
        enableUpperBodyLayer = false;
        // Freeze player
        Vector3 v = playerUnit.thisRigidbody.velocity;
        v.x = 0;
        v.z = 0;
        playerUnit.thisRigidbody.velocity = v;
    }

    void MovieEnter()
    {
        DashEnabled = false;
        MeleeEnabled = false;
        ActionEnabled = false;
        SwitchEnabled = false;
        BombUpEnabled = false;
        BombEnabled = false;
        FireEnabled = false;
        // A dead unit keeps its death animation; only a living one returns to the Move pose.
        if (playerUnit.isAlive == true)
        {
            thisAnimator.CrossFadeInFixedTime(hashMove, crossFadeTime, layerLowerBody);
            enableUpperBodyLayer = false;
        }
    }
    void MovieFixedUpdate()
    {
        if (playerUnit.isAlive == true)
        {
            // Eases a living unit's horizontal velocity toward zero on every step.
            MoveCharacter(0);
        }
    }

    /// <summary>
    /// 玩家互动
    /// </summary>
    void Action()
    {
        // Checked in priority order: a pending mission action, then a ready transport lake, then
        // an item pickup. The lake is read only if its instance exists.
        bool isLakeReadyToUse = false;
        if (TransportLake.instance)
        {
            isLakeReadyToUse = TransportLake.instance.isLakeReadyToUse;
        }
        if (MissionSystem.instance().needAction == true)
        {
            MissionSystem.instance().checkAction = true;
        }
        else if (isLakeReadyToUse == true)
        {
            TransportLake.instance.UseLake();
        }
        else
        {
            playerSystem.PickUpItem();
        }
    }

    /// <summary>
    /// 控制角色移动
    /// </summary>
    void MoveCharacter(float moveSpeed)
    {
        // Update animator with current velocity and speed multiplier
        thisAnimator.SetFloat(hashVelocity, playerUnit.thisRigidbody.velocity.magnitude);
        // Local-space velocity feeds the VelX/VelZ blend floats, each eased by aimMoveSmoothness;
        // y is dropped so falling does not change them.
        Vector3 localVelocity = transform.InverseTransformDirection(playerUnit.thisRigidbody.velocity);
        localVelocity.y = 0;
        float velX = thisAnimator.GetFloat(hashVelX);
        velX = Mathf.Lerp(velX, localVelocity.x, Time.fixedDeltaTime * aimMoveSmoothness);
        thisAnimator.SetFloat(hashVelX, velX);
        float velZ = thisAnimator.GetFloat(hashVelZ);
        velZ = Mathf.Lerp(velZ, localVelocity.z, Time.fixedDeltaTime * aimMoveSmoothness);
        thisAnimator.SetFloat(hashVelZ, velZ);
        // Update player velocity and rotation
        Vector3 targetVelocity = moveDirectionXZ * moveSpeed;
        // Keeps the rigidbody's vertical speed, so only x and z are steered.
        targetVelocity.y = playerUnit.thisRigidbody.velocity.y;
        // With moveAcceleration 10 and a 0.02 s step, t is 0.2, so each step closes 20% of the
        // gap. From 0 toward 5, the speed goes 1, then 1.8, then 2.44.
        playerUnit.thisRigidbody.velocity = Vector3.Lerp(playerUnit.thisRigidbody.velocity, targetVelocity, Time.fixedDeltaTime * moveAcceleration);
    }

    /// <summary>
    /// Turns at most fixedDeltaTime times angularSpeed degrees per step, which is 16 degrees for
    /// 800 at 0.02 s. The start is this object's rotation, and the result is written to the unit's
    /// transform.
    /// </summary>
    void RotateCharacter(float angularSpeed)
    {
        // Rotate towards target rotation
        playerUnit.transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, Time.fixedDeltaTime * angularSpeed);
    }

    /// <summary>
    /// Maps the 2D move input onto the ground relative to the main camera. Camera right and forward
    /// are flattened so camera pitch does not shrink movement. The sum is normalized, so diagonal
    /// input (1,1) gives length 1 rather than about 1.41, and zero input stays zero. With control
    /// disabled the direction is cleared, so movement eases to a stop.
    /// </summary>
    void GetMoveDirectionXZFromInput()
    {
        if (playerSystem.enableControl == true)
        {
            PlayerInputs inputs = PlayerInputsManager.instance.playerInputs;
            float horizontal = inputs.Move.X;
            float vertical = inputs.Move.Y;

            Vector3 right = Camera.main.transform.right;
            right.y = 0.0f;
            right.Normalize();
            right *= horizontal;

            Vector3 forward = Camera.main.transform.forward;
            forward.y = 0.0f;
            forward.Normalize();
            forward *= vertical;

            Vector3 direction = right + forward;
            direction.Normalize();
            moveDirectionXZ = direction;
        }
        else
        {
            moveDirectionXZ = Vector3.zero;
        }
    }

    public void FaceMoveDirection()
    {
        // Without input, the previous targetRotation is kept, so the character holds its last
        // facing.
        if (moveDirectionXZ != Vector3.zero)
        {
            targetRotation = Quaternion.LookRotation(moveDirectionXZ);
        }
    }

    /// <summary>
    /// Mouse aiming raycasts the cursor onto a horizontal plane; joystick aiming turns by the stick
    /// angle.
    /// </summary>
    public void Aiming()
    {
        PlayerInputs inputs = PlayerInputsManager.instance.playerInputs;
        if (PlayerInputsManager.instance.isUsingJoystick == false)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Vector3 pointToLook = Vector3.zero;
            float rayDistance = 0.0f;
            // Match plane height to shoot height
            plane.distance = playerUnit.attachPoints.shootPoint.position.y;
            if (plane.Raycast(ray, out rayDistance) == true)
            {
                pointToLook = ray.GetPoint(rayDistance);
                // Match look height with unit height
                pointToLook.y = transform.position.y;
                Vector3 targetDirection = pointToLook - transform.position;
                targetDirection.y = 0;
                targetRotation = Quaternion.LookRotation(targetDirection);
            }
            else
            {
                Debug.Log("Aiming(): Plane was not hit ");
            }
        }
        else
        {
            // Turn player to joystick direction relative to camera
            if (inputs.Aim.X == 0 && inputs.Aim.Y == 0)
            {
                // No input
                targetRotation = transform.rotation;
            }
            else
            {
                // Adds the camera's yaw to the stick angle, so stick directions are relative to
                // the view.
                targetRotation = Quaternion.Euler(0, inputs.Aim.Angle + Camera.main.transform.rotation.eulerAngles.y, 0);
            }
        }
    }
}
