/*
 * Tracks a unit's health (Hp) and shield (Dp), recovers them each physics step, and runs a small
 * ALIVE/DEATH/PAUSE state machine whose transitions clear or reactivate the UnitStatusManager.
 * HpDecrease and DpDecrease return the part of an amount they could not absorb, and the recharge
 * timers can be reset to delay recovery. Kill hands the body to a UnitDeath component when one is
 * present, and Rebirth restores both pools. The class also answers faction questions with IsEnemy
 * and IsAlliance, snaps the unit to ground with a raycast, searches nearby units, and forwards
 * events to the AI, player and status components.
 */
using UnityEngine;
using Random = UnityEngine.Random;


[RequireComponent(typeof(UnitAttachPoints))]
[RequireComponent(typeof(UnitStatusManager))]
public class Unit : MonoBehaviour
{
    [HideInInspector]
    public UnitAttachPoints attachPoints;
    
    [HideInInspector]
    public Collider thisCollider;
    [HideInInspector]
    public Rigidbody thisRigidbody;
    
    [Header("===单位生命值设置===")]
    public float maxHp = 45f;
    /// <summary>
    /// hpRechargeTime is the delay loaded by ResetHpRechargeTimer. Once it has counted below zero,
    /// Hp refills at hpRechargeSpeed per second instead of hpRegenerationSpeed.
    /// </summary>
    public float hpRechargeSpeed = 9f;
    public float hpRechargeTime = 10f;
    public float minmalHpImpactEffectInterval = 0.1f;

    /// <summary>
    /// Per-second trickle applied while the recharge delay is still running, and only while Hp is
    /// above zero.
    /// </summary>
    public float hpRegenerationSpeed;
    
    private float currentHp;
    private float hpRechargeTimer;

    // 是否正在回复Hp，用于检测是否应开始播放回复HP的动画
    public bool hpRecharging;
    
    public EffectType hpImpactEffect;

    /// <summary>
    /// Counted down every ALIVE fixed step in AliveFixedUpdate; this class never sets it back up.
    /// </summary>
    [HideInInspector]
    public float minmalHpImpactEffectIntervalTimer;
    
    [Header("===单位护盾设置===")]
    public float maxDp = 70f;
    public float dpRechargeSpeed = 40f;
    /// <summary>
    /// Delay loaded by ResetDpRechargeTimer through DpRecoveryTime. After it runs out, Dp refills
    /// at dpRechargeSpeed per second; before that it refills at dpRegenerationSpeed, and only while
    /// Dp is above zero.
    /// </summary>
    public float dpRechargeTime = 5f;
    public float dpRegenerationSpeed;
    public EffectType dpImpactEffectSmall = EffectType.ShieldImpactSmall;
    public EffectType dpImpactEffectLarge = EffectType.ShieldImpactLarge;
    public float minmalDpImpactEffectInterval = 0.1f;
    
    private float currentDp;
    private float dpRechargeTimer;
    
    // 是否正在回复Dp，用于检测是否应开始播放回复Dp的动画
    public bool dpRecharging;

    [HideInInspector]
    public float minmalDpImpactEffectIntervalTimer;

    [Header("===伤害减免设置(%)===")]
    public float meleeDamageReduce;
    public float rangedDamagedReduce;
    public float explosiveDamageReduce;
    
    [Header("===单位属性设置===")]
    public UnitType unitType;
    public ArmorType armorType;
    public UnitForce unitForce;
    /// <summary>
    /// Holds the armor type from before a Pause event so that Unpause can put it back.
    /// </summary>
    private ArmorType armorTypeSaved;

    [Header("===单位额外设置===")]
    public bool enableKeepOnGround = true;
    /// <summary>
    /// Lets other code suspend ground snapping without touching the enableKeepOnGround setting.
    /// FixedUpdate snaps only when that setting is true and this flag is false.
    /// </summary>
    public bool tempDisableKeepOnGround;
    public float unitDamageModifier = 1.0f;

    // actions
    public OnUnitDamaged onUnitDamaged;
    
    // recording
    [HideInInspector]
    public Unit lastAttacker;
    [HideInInspector]
    public Unit killer;
    
    /// <summary>
    /// Layer mask used by IsInUnitLayer and by both overlap searches; only colliders on these
    /// layers are considered units.
    /// </summary>
    public static LayerMask UnitLayerMask = 0xf00;
    
    private UnitState currentUnitState;
    private UnitStatusManager statusManager;

    #region Properties

    /// <summary>
    /// Converts the object's layer index to its bit and tests that bit against UnitLayerMask. For
    /// example, layer 9 gives 1 &lt;&lt; 9 = 512, which passes only if that bit is set in the mask.
    /// </summary>
    public static bool IsInUnitLayer(GameObject obj)
    {
        return ((1 << obj.layer) & UnitLayerMask.value) != 0;
    }

    public float MaxDp { get { return maxDp; } }
    public float DpRegen { get { return dpRegenerationSpeed; }}
    public float DpRecharge { get { return dpRechargeSpeed; }}
    public float DpRecoveryTime { get { return dpRechargeTime; }}
    public float UnitDamageModifier { get { return unitDamageModifier; }}

    #endregion

    // Unit State
    public UnitState GetCurrUnitState()
    {
        return currentUnitState;
    }

    /// <summary>
    /// Looked up on first use and then cached; RequireComponent keeps the component on the same
    /// object.
    /// </summary>
    public UnitStatusManager StatusManager
    {
        get {
            if (statusManager == null)
            {
                statusManager = GetComponent<UnitStatusManager>();
            }
            return statusManager;
        }
    }

    public void AddStatus(UnitStatus status)
    {
        // STATIC units never receive statuses; the call is silently ignored for them.
        if (unitType != UnitType.STATIC)
        {
            StatusManager.AddStatus(status);
        }
    }

    public bool IsUnderEffectOf(UnitStatusAttrib attrib)
    {
        return StatusManager.HasStatus(attrib);
    }

    public bool IsImmuneTo(UnitStatusAttrib attrib)
    {
        return StatusManager.IsImmune(attrib);
    }

    /// <summary>
    /// Makes sure a material manager matching the unit type is present, adding one only when it is
    /// missing. PLAYER units get PlayerMaterialManager, AI and STATIC units get
    /// UnitMaterialManager, and other types get none.
    /// </summary>
    private void InitializeMaterialManager()
    {
        switch (unitType)
        {
            case UnitType.PLAYER:
                {
                    if (GetComponent<PlayerMaterialManager>() == null)
                    {
                        gameObject.AddComponent<PlayerMaterialManager>();
                    }
                }
                break;

            case UnitType.AI:
                {
                    if (GetComponent<UnitMaterialManager>() == null)
                    {
                        gameObject.AddComponent<UnitMaterialManager>();
                    }
                }
                break;
            
            case UnitType.STATIC:
                {
                    if (GetComponent<UnitMaterialManager>() == null)
                    {
                        gameObject.AddComponent<UnitMaterialManager>();
                    }
                }
                break;

            default:
                break;
        }
    }

    private void Awake()
    {
        attachPoints = GetComponent<UnitAttachPoints>();

        thisCollider = GetComponent<Collider>();
        thisRigidbody = GetComponent<Rigidbody>();

        // The maxima are clamped before both pools are filled, so maxHp is at least 1 (keeping
        // GetHpPercent's divisor nonzero) and maxDp is not negative.
        if (maxHp <= 0)
        {
            maxHp = 1;
        }

        if (maxDp < 0)
        {
            maxDp = 0;
        }

        currentHp = maxHp;
        currentDp = MaxDp;

        // Goes through StateSwitch, so the exit handler for the field's initial value runs before
        // ALIVE's enter handler.
        StateSwitch(UnitState.ALIVE);
        
        InitializeMaterialManager();

        // Add to Unit Manager
        UnitManger.instance.AddToUnitList(this);
    }

    private void OnDestroy()
    {
        // Removal is skipped when the manager instance is gone or destroyed, which Unity's object
        // null check reports as false.
        if (UnitManger.instance)
        {
            UnitManger.instance.RemoveFromUnitList(this);
        }
    }

    private void FixedUpdate()
    {
        // Ground snapping runs in every state, including DEATH and PAUSE; only recovery depends on
        // being ALIVE.
        if (enableKeepOnGround && !tempDisableKeepOnGround)
        {
            KeepOnGround();
        }

        switch (currentUnitState)
        {
            case UnitState.ALIVE:
                AliveFixedUpdate();
                break;

            case UnitState.DEATH:
                break;

            case UnitState.PAUSE:
                break;

            default:
                Debug.Log("currentUnitState: Unit State Error");
                break;
        }
    }
    
    private UnitState GetUnitState()
    {
        return currentUnitState;
    }
    
    /// <summary>
    /// Exit runs against the old state before the field changes, and enter runs against the new
    /// one. So ALIVE→DEATH calls DeathEnter, and DEATH→ALIVE calls DeathExit and then nothing.
    /// </summary>
    private void StateSwitch(UnitState newUnitState)
    {
        StateExit(currentUnitState);
        currentUnitState = newUnitState;
        StateEnter(newUnitState);
    }

    private void StateEnter(UnitState stateToEnter)
    {
        switch (stateToEnter)
        {
            case UnitState.ALIVE:
                break;

            case UnitState.DEATH:
                DeathEnter();
                break;

            case UnitState.PAUSE:
                break;

            default:
                Debug.Log("stateToEnter: Unit State Error");
                break;
        }
    }

    private void StateExit(UnitState stateToExit)
    {
        switch (stateToExit)
        {
            case UnitState.ALIVE:
                break;

            case UnitState.DEATH:
                DeathExit();
                break;

            case UnitState.PAUSE:
                break;

            default:
                Debug.Log("stateToExit: Unit State Error");
                break;
        }
    }
    
    /// <summary>
    /// Both recharge timers and both impact-effect timers drop by one fixed step on each call and
    /// keep going below zero. Once a recharge timer passes zero, the full recharge speed applies.
    /// Before that only the slower regeneration applies, and only if the pool is not empty, so an
    /// emptied pool stays empty until the delay ends.
    /// </summary>
    private void AliveFixedUpdate()
    {
        hpRechargeTimer -= Time.fixedDeltaTime;
        dpRechargeTimer -= Time.fixedDeltaTime;

        minmalHpImpactEffectIntervalTimer -= Time.fixedDeltaTime;
        minmalDpImpactEffectIntervalTimer -= Time.fixedDeltaTime;

        if (hpRechargeTimer < 0)
        {
            // HpIncrease returns the overflow, so hpRecharging stays true while the step still
            // fits under maxHp and turns false on a step that overshoots. For example, with maxHp
            // 45 and Hp 44.9, a step of 9 × 0.02 = 0.18 overflows by 0.08 and sets the flag false.
            if (HpIncrease(hpRechargeSpeed * Time.fixedDeltaTime) <= 0)
            {
                hpRecharging = true;
            }
            else
            {
                hpRecharging = false;
            }
        }
        else
        {
            hpRecharging = false;

            // Regeneration is skipped at zero Hp, so a unit at 0 Hp gains nothing until the
            // recharge delay expires.
            if (GetHp() > 0)
            {
                HpIncrease(hpRegenerationSpeed * Time.fixedDeltaTime);
            }
            
        }

        if (dpRechargeTimer < 0)
        {
            // Same rule as Hp: dpRecharging is true while the refill still fits under MaxDp, and
            // false once a step overflows, which includes every step taken while the pool is
            // already full.
            if (DpIncrease(DpRecharge * Time.fixedDeltaTime) <= 0)
            {
                dpRecharging = true;
            }
            else
            {
                dpRecharging = false;
            }
        }
        else
        {
            dpRecharging = false;

            if (GetDp() > 0)
            {
                DpIncrease(DpRegen * Time.fixedDeltaTime);
            }
            
        }
    }

    /// <summary>
    /// Clears every status and deactivates the status manager, so a dead unit carries no effects.
    /// DeathExit reactivates the manager but restores none of the removed statuses.
    /// </summary>
    private void DeathEnter()
    {
        StatusManager.RemoveAll();
        StatusManager.SetActive(false);
    }

    private void DeathExit()
    {
        StatusManager.SetActive(true);
    }

    /* Hp */

    public void SetHp(float value)
    {
        // Clamped to the range [0, maxHp]; unlike HpIncrease and HpDecrease, this sets the value
        // directly and reports nothing.
        currentHp = Mathf.Clamp(value, 0.0f, maxHp);
    }

    public void SetHpPercent(float percent)
    {
        // The percent is a fraction, not 0–100: 0.5 on a maxHp of 45 gives 22.5 Hp, and 1.5 is
        // clamped to 1.
        percent = Mathf.Clamp(percent, 0.0f, 1.0f);
        currentHp = maxHp * percent;
    }

    public float GetHp()
    {
        return currentHp;
    }

    public float GetHpPercent()
    {
        // Returns a fraction of maxHp, for example 22.5 / 45 = 0.5.
        return currentHp / maxHp;
    }

    public float HpIncrease(float amount)
    {
        // return value = 缺少的 HpPoint

        float overflow = 0;
        
        // Adds the amount, clamps at maxHp and returns how much did not fit. At 40 of 45, adding 8
        // leaves 45 and returns 3; the return is 0 whenever the result stays at or below maxHp.
        currentHp += amount;
        if (currentHp > maxHp)
        {
            overflow = currentHp - maxHp;
            currentHp = maxHp;
        }

        return overflow;
    }

    public float HpDecrease(float amount, out float valueChanged)
    {
        // return value = 未能抵消的伤害值

        float remainingValue;

        // Absorbs as much of the amount as Hp allows and returns the rest, with valueChanged
        // giving what was actually taken. Hp 10 against 25 leaves Hp 0, returns 15 and sets
        // valueChanged to 10; Hp 30 against 25 leaves Hp 5, returns 0 and sets valueChanged to 25.
        if (currentHp >= amount)
        {
            currentHp -= amount;
            remainingValue = 0;
        }
        else
        {
            remainingValue = amount - currentHp;
            currentHp = 0;
        }
        
        valueChanged = amount - remainingValue;
        return remainingValue;
    }

    /* Dp */

    public void SetDp(float value)
    {
        // Same clamp as SetHp, with MaxDp as the upper bound.
        currentDp = Mathf.Clamp(value, 0.0f, MaxDp);
    }

    public void SetDpPercent(float percent)
    {
        percent = Mathf.Clamp(percent, 0.0f, 1.0f);
        currentDp = MaxDp * percent;
    }

    public float GetDp()
    {
        return currentDp;
    }

    public float GetDpPercent()
    {
        return currentDp / MaxDp;
    }

    public float DpIncrease(float amount)
    {
        // return value = 缺少的 DpPoint

        float overflow = 0;

        // Mirrors HpIncrease against MaxDp; AliveFixedUpdate uses the returned overflow to decide
        // dpRecharging.
        currentDp += amount;
        if (currentDp > MaxDp)
        {
            overflow = currentDp - MaxDp;
            currentDp = MaxDp;
        }

        return overflow;
    }

    public float DpDecrease(float amount, out float valueChanged)
    {
        // return value = 未能抵消的伤害值

        float remainingValue;

        // Mirrors HpDecrease. For example, Dp 20 against 50 damage empties the shield, returns 30
        // and reports 20 taken.
        if (currentDp >= amount)
        {
            currentDp -= amount;
            remainingValue = 0;
        }
        else
        {
            remainingValue = amount - currentDp;
            currentDp = 0;
        }

        valueChanged = amount - remainingValue;
        return remainingValue;
    }

    public void ResetHpRechargeTimer()
    {
        // Restarts the full hpRechargeTime delay; AliveFixedUpdate switches to the faster recharge
        // only after the timer has counted back below zero.
        hpRechargeTimer = hpRechargeTime;
    }

    public void ResetDpRechargeTimer()
    {
        dpRechargeTimer = DpRecoveryTime;
    }

    // unit death

    public void Kill(Unit inKiller, float damageForce, Vector3 damagePosition, Vector3 damageDir, float explosiveRadius)
    {
        // Runs only once per life: a unit already in DEATH ignores further calls, so the first
        // killer is the one recorded. The state switch happens before UnitDeath.Death, so statuses
        // are already cleared when the death sequence starts. Without a UnitDeath component the
        // object is destroyed outright and the force arguments go unused.
        if (currentUnitState != UnitState.DEATH)
        {
            killer = inKiller;
            StateSwitch(UnitState.DEATH);
            
            UnitDeath unitDeath = GetComponent<UnitDeath>();
            if (unitDeath)
            {
                unitDeath.Death(damageForce, damagePosition, damageDir, explosiveRadius);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Refills both pools before switching back to ALIVE, and leaving DEATH reactivates the status
    /// manager through DeathExit. The recharge timers keep whatever values they had.
    /// </summary>
    public void Rebirth()
    {
        currentHp = maxHp;
        currentDp = MaxDp;

        StateSwitch(UnitState.ALIVE);
    }

    /// <summary>
    /// A unit counts as alive only while Hp is above zero and its state is not DEATH. So a unit at
    /// 0 Hp that has not yet been killed already reads as not alive.
    /// </summary>
    public bool isAlive
    {
        get {
            if (currentHp > 0 && currentUnitState != UnitState.DEATH)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    // 敌对关系
    public bool IsEnemy(Unit otherUnit)
    {
        // Hostility table: CREEP is hostile to PLAYER and NEUTRAL, while PLAYER and NEUTRAL are
        // each hostile only to CREEP. Any force outside these three, on either side, falls through
        // to the log and returns false.
        switch (unitForce)
        {
            case UnitForce.CREEP:   // 小怪
                {
                    switch (otherUnit.unitForce)
                    {
                        case UnitForce.CREEP:   // 小怪
                            return false;
                        
                        case UnitForce.PLAYER:  // 玩家
                            return true;
                        
                        case UnitForce.NEUTRAL: // 野怪
                            return true;

                        default:
                            break;
                    }
                }
                break;

            case UnitForce.PLAYER:  // 玩家
                {
                    switch (otherUnit.unitForce)
                    {
                        case UnitForce.CREEP:   // 小怪
                            return true;
                        
                        case UnitForce.PLAYER:  // 玩家
                            return false;
                        
                        case UnitForce.NEUTRAL: // 野怪
                            return false;

                        default:
                            break;
                    }
                }
                break;

            case UnitForce.NEUTRAL: // 野怪
                {
                    switch (otherUnit.unitForce)
                    {
                        case UnitForce.CREEP:   // 小怪
                            return true;
                        
                        case UnitForce.PLAYER:  // 玩家
                            return false;
                        
                        case UnitForce.NEUTRAL: // 野怪
                            return false;

                        default:
                            break;
                    }
                }
                break;

            default:
                break;
        }

        Debug.Log("unitForce Error");
        return false;
    }

    // 友好关系
    public bool IsAlliance(Unit otherUnit)
    {
        // For the three known forces this is the exact complement of IsEnemy: CREEP allies only
        // with CREEP, while PLAYER and NEUTRAL ally with each other and with themselves. Unknown
        // forces also return false here, so such a unit is neither enemy nor ally.
        switch (unitForce)
        {
            case UnitForce.CREEP:   // 小怪
                {
                    switch (otherUnit.unitForce)
                    {
                        case UnitForce.CREEP:   // 小怪
                            return true;
                        
                        case UnitForce.PLAYER:  // 玩家
                            return false;
                        
                        case UnitForce.NEUTRAL: // 野怪
                            return false;

                        default:
                            break;
                    }
                }
                break;

            case UnitForce.PLAYER:  // 玩家
                {
                    switch (otherUnit.unitForce)
                    {
                        case UnitForce.CREEP:   // 小怪
                            return false;
                        
                        case UnitForce.PLAYER:  // 玩家
                            return true;
                        
                        case UnitForce.NEUTRAL: // 野怪
                            return true;

                        default:
                            break;
                    }
                }
                break;

            case UnitForce.NEUTRAL: // 野怪
                {
                    switch (otherUnit.unitForce)
                    {
                        case UnitForce.CREEP:   // 小怪
                            return false;
                        
                        case UnitForce.PLAYER:  // 玩家
                            return true;
                        
                        case UnitForce.NEUTRAL: // 野怪
                            return true;

                        default:
                            break;
                    }
                }
                break;

            default:
                break;
        }

        Debug.Log("unitForce Error");
        return false;
    }

    // keep on ground
    public void KeepOnGround(float raycastTestOffset = 1.0f)
    {
        RaycastHit hit;
        // Only colliders on the single layer selected by this bit count as ground for the snap.
        int layerMask = 1 << 28;

        // The ray starts raycastTestOffset above the unit and has unlimited length, so ground up
        // to that height above the feet, or at any depth below, is found. With no hit the position
        // is left untouched, and only y ever changes.
        if (Physics.Raycast(transform.position + new Vector3(0, raycastTestOffset, 0), Vector3.down, out hit, Mathf.Infinity, layerMask))
        {
            Vector3 pos = transform.position;
            pos.y = hit.point.y;
            transform.position = pos;
        }
    }

    // find unit in area
    public Unit FindClosestEnemyInRange(float range)
    {
        // The radius grows by this unit's own horizontal bound; for example, a range of 5 with a
        // bound of 0.5 searches 5.5.
        Collider[] results = Physics.OverlapSphere(transform.position, range + GetBound(), UnitLayerMask);

        // search all colliders
        float minSqrDist = Mathf.Infinity;
        Unit ret = null;

        for (int i = 0; i < results.Length; i++)
        {
            Unit targetUnit = results[i].GetComponent<Unit>();
            // The unit's own collider can be returned by the overlap, but IsEnemy is false for a
            // unit's own force, so the unit drops out without an explicit self check.
            if (targetUnit.isAlive && IsEnemy(targetUnit))
            {
                float dist = UtilityFunctions.SqrDist2D(transform.position, targetUnit.transform.position);
                // The strict comparison keeps the earlier collider when two distances tie, and
                // null is returned when no candidate passes.
                if (minSqrDist > dist)
                {
                    minSqrDist = dist;
                    ret = targetUnit;
                }
            }
        }

        return ret;
    }

    public Unit FindClosestUnitInRange(float range)
    {
        Collider[] results = Physics.OverlapSphere(transform.position, range + GetBound(), UnitLayerMask);

        // search all colliders
        float minSqrDist = Mathf.Infinity;
        Unit ret = null;

        for (int i = 0; i < results.Length; i++)
        {
            Unit targetUnit = results[i].GetComponent<Unit>();

            // Unlike the enemy search, any live unit other than this one qualifies, allies
            // included.
            if (targetUnit != this && targetUnit.isAlive)
            {
                float dist = UtilityFunctions.SqrDist2D(transform.position, targetUnit.transform.position);
                if (minSqrDist > dist)
                {
                    minSqrDist = dist;
                    ret = targetUnit;
                }
            }
        }

        return ret;
    }

    // misc
    public float GetBound()
    {
        if (thisCollider)
        {
            // Uses the larger horizontal half-extent of the collider's world-space bounds, so
            // extents (0.4, 1, 0.6) give 0.6. Without a collider the searches use the bare range.
            return Mathf.Max(thisCollider.bounds.extents.x, thisCollider.bounds.extents.z);
        }
        else
        {
            return 0.0f;
        }
    }

    public void HandleEvent(UnitEventType type, params object[] args)
    {
        // handle event
        switch(type)
        {
            case UnitEventType.Pause:
                {
                    // Pause stores the current armor and makes the unit INVULNERABLE; Unpause
                    // writes the stored value back.
                    armorTypeSaved = armorType;
                    armorType = ArmorType.INVULNERABLE;
                }
                break;

            case UnitEventType.Unpause:
                {
                    armorType = armorTypeSaved;
                }
                break;

            default:
                break;
        }

        // STATIC units forward the event to neither AI nor player components, while AI and PLAYER
        // units expect the matching component on the same object.
        switch (unitType)
        {
            case UnitType.AI :
                {
                    GetComponent<AIAgent>().HandleEvent(type, args);
                }
                break;

            case UnitType.PLAYER :
                {
                    GetComponent<PlayerSystem>().HandleEvent(type, args);
                }
                break;
        }

        // The status manager receives every event last, after the armor and the AI or player
        // component have been updated.
        if (StatusManager)
        {
            StatusManager.HandleEvent(type, args);
        }
    }
}
