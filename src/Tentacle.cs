/*
 * A state machine for a tentacle, driven by the player's horizontal distance. In Hide it sinks
 * toward hidePosition until the player comes within showRadius; Showing raises it back over
 * showingTime. Idle attacks when the player enters attackRadius and hides when the player leaves
 * hideRaidus. Attack restarts every attackInterval while the player stays in range. Trigger
 * children send their contacts to HitEffect, which applies stun, knockback and damage at most once
 * per attack. SwitchStatus resets the shared timer and sets the collider, the splash effect and
 * the animation for each state.
 */
using UnityEngine;
using System.Collections;

//水面的触手 由水晶王控制
public class Tentacle : MonoBehaviour
{

    [Header("=== 关闭的碰撞体(可以为null) ===")]
    public Collider ignoreCollider;


    public enum TentacleStatus
    {
        Hide,
        Showing,
        Idle,
        Attack
    }

    private Unit thisUnit;
    private Collider thisCollider;
    private Animator anim;
    /// <summary>
    /// timer holds the seconds since the last SwitchStatus; Update uses it for every state and
    /// HitEffect uses it for the hit window.
    /// </summary>
    private float timer;

    public DamageType damageType;
    /// <summary>
    /// 伤害大小
    /// </summary>
    [Header("=== 伤害效果 ===")]
    public float damageValue = 50.0f;
    /// <summary>
    /// 伤害击飞力
    /// </summary>
    public float damageForce = 1200.0f;
    /// <summary>
    /// 伤害眩晕时间
    /// </summary>
    public float stunTime = 0.3f;


    /// <summary>
    /// 击退时间
    /// </summary>
    public float knockBackTime = 0.3f;

    /// <summary>
    /// 击退水平分速度
    /// </summary>
    public float knockBackSpeed = 5.0f;

    /// <summary>
    /// 击退垂直分速度
    /// </summary>
    public float knockBackUpSpeed;

    [Header("=== 行为相关 ===")]
    public float showingTime = 0.5f;
    /// <summary>
    /// All radii are compared against squared 2D distances, with each radius squared.
    /// </summary>
    public float showRadius = 6.0f;
    public float attackTime = 0.3f;
    public float attackRadius = 6.5f;
    public float attackInterval = 3.0f;
    public float hideRaidus = 8.0f;
    /// <summary>
    /// hidePosition is an offset until Awake adds the start position. Example: a tentacle placed at
    /// (3,0,5) hides at (3,-10,5).
    /// </summary>
    public Vector3 hidePosition = new Vector3(0, -10, 0);

    /// <summary>
    /// 攻击时显示的伤害碰撞体
    /// </summary>
    public GameObject[] triggerList;

    /// <summary>
    /// hasDamaged is cleared each time Attack is entered, which limits each swing to one hit.
    /// </summary>
    bool hasDamaged;

    private Vector3 showPosition;

    /// <summary>
    /// The state starts as Hide, the first enum value, so the first frames lerp the tentacle from
    /// its placed position down to hidePosition.
    /// </summary>
    private TentacleStatus tentacleStatus;



    void Awake()
    {
        for (int i = 0; i < triggerList.Length; i++)
        {
            // Each trigger child reports to HitEffect, and += keeps any other handlers on the
            // listener.
            ColliderListener.Get(triggerList[i]).onTriggerEnter += this.HitEffect;
        }

        thisUnit = GetComponent<Unit>();
        thisCollider = GetComponent<Collider>();
        anim = GetComponent<Animator>();

        showPosition = transform.position;
        hidePosition += transform.position;

        // The body collider stays off until the tentacle reaches Idle or Attack.
        thisCollider.enabled = false;

        anim.CrossFade("Idle", 0.1f, 0);
    }

    void SwitchStatus(TentacleStatus newStatus)
    {
        timer = 0.0f;
        tentacleStatus = newStatus;

        Vector3 sparkPos = transform.position;
        // The splash is placed at y = -0.5 below the tentacle, whatever its current height.
        sparkPos.y = -0.5f;

        switch (newStatus)
        {
            case TentacleStatus.Hide:

                thisCollider.enabled = false;
                EffectSystem.CreateEffect(EffectType.WaterSpark, sparkPos, Quaternion.LookRotation(Vector3.up));
                anim.CrossFade("Idle", 0.1f, 0);
                break;
            case TentacleStatus.Showing:

                thisCollider.enabled = false;
                EffectSystem.CreateEffect(EffectType.WaterSpark, sparkPos, Quaternion.LookRotation(Vector3.up));
                anim.CrossFade("Idle", 0.1f, 0);
                break;
            case TentacleStatus.Idle:
                thisCollider.enabled = true;
                anim.CrossFade("Idle", 0.1f, 0);
                break;
            case TentacleStatus.Attack:

                // Clearing the flag here also applies when Attack restarts from Attack, so every
                // cycle can land one hit.
                hasDamaged = false;

                thisCollider.enabled = true;
                EffectSystem.CreateEffect(EffectType.WaterSpark, sparkPos, Quaternion.LookRotation(Vector3.up));
                anim.CrossFade("Attack", 0.1f, 0);
                break;
            default:
                break;
        }

    }


    void Update()
    {
        timer += Time.deltaTime;

        switch (tentacleStatus)
        {
            case TentacleStatus.Hide:
                // The lerp factor timer / showingTime grows from the current position each frame,
                // so the tentacle reaches the target once timer reaches showingTime. The show
                // check runs even while it is still sinking.
                transform.position = Vector3.Lerp(transform.position, hidePosition, timer / showingTime);
                // PlayerSystem.instance must exist, or this throws every frame.
                float hideDist = UtilityFunctions.SqrDist2D(transform.position, PlayerSystem.instance.thisUnit.transform.position);
                if (hideDist < showRadius * showRadius)
                {
                    SwitchStatus(TentacleStatus.Showing);
                }
                break;
            case TentacleStatus.Showing:
                transform.position = Vector3.Lerp(transform.position, showPosition, timer / showingTime);
                if (timer > showingTime)
                {
                    // The position is snapped exactly once timer passes showingTime, then the
                    // tentacle goes Idle.
                    transform.position = showPosition;
                    SwitchStatus(TentacleStatus.Idle);
                }
                break;
            case TentacleStatus.Idle:
                float idleDist = UtilityFunctions.SqrDist2D(transform.position, PlayerSystem.instance.thisUnit.transform.position);
                // The attack check comes before the hide check. With the defaults, a player 7
                // units away is outside 6.5 and inside 8, so the tentacle stays Idle. A player at
                // 5.9 triggers Showing, then Idle, then at once Attack.
                if (idleDist < attackRadius * attackRadius)
                {
                    SwitchStatus(TentacleStatus.Attack);
                }
                else
                if (idleDist > hideRaidus * hideRaidus)
                {
                    SwitchStatus(TentacleStatus.Hide);
                }
                break;
            case TentacleStatus.Attack:
                // Each attack lasts attackInterval (3 s by default), then restarts if the player
                // is still within attackRadius or falls back to Idle.
                if (timer > attackInterval)
                {
                    float attackDist = UtilityFunctions.SqrDist2D(transform.position, PlayerSystem.instance.thisUnit.transform.position);
                    if (attackDist < attackRadius * attackRadius)
                    {
                        SwitchStatus(TentacleStatus.Attack);
                    }
                    else
                    {
                        SwitchStatus(TentacleStatus.Idle);
                    }
                }
                break;
            default:
                break;
        }

    }

    void HitEffect(Collider other)
    {
        // Hits count only in the first attackTime seconds of an attack (0.3 of 3 s by default),
        // and only on the player's own GameObject.
        if (tentacleStatus == TentacleStatus.Attack && timer < attackTime && other.gameObject == PlayerSystem.instance.gameObject)
        {
            Unit hitTarget = other.gameObject.GetComponent<Unit>();
            if (hitTarget && !hasDamaged)
            {
                hasDamaged = true;

                //惊喜晕眩
                if (stunTime > 0)
                {
                    // The stun and the knockback are each applied only when their time is
                    // positive.
                    UnitStatus stun = new StunStatus(hitTarget, stunTime, null);
                    hitTarget.AddStatus(stun);
                }
                //击退
                if (knockBackTime > 0)
                {
                    // The knockback pushes along -transform.forward.
                    UnitStatus knockBack = new KnockbackStatus(hitTarget, knockBackSpeed, knockBackUpSpeed, -transform.forward, knockBackTime, null);
                    hitTarget.AddStatus(knockBack);
                }

                //基础伤害
                DamageSystem.UnitDamageTarget(thisUnit, hitTarget, damageType, damageValue, damageForce, thisUnit.attachPoints.shootPoint.position, transform.forward);

                // Collisions between ignoreCollider and the player's collider are turned off for
                // stunTime and restored by ResetCollider. The coroutine runs on hitTarget rather
                // than on this tentacle.
                if (ignoreCollider)
                {
                    Physics.IgnoreCollision(ignoreCollider, hitTarget.thisCollider);
                    hitTarget.StartCoroutine(ResetCollider(hitTarget.thisCollider, stunTime));
                }

            }
        }
    }

    IEnumerator ResetCollider(Collider col, float time)
    {
        yield return new WaitForSeconds(time);
        Physics.IgnoreCollision(ignoreCollider, col, false);
    }

    void OnDisable()
    {
        // This sets the state to Hide directly rather than through SwitchStatus, so the timer, the
        // collider and the animation are left as they were.
        tentacleStatus = TentacleStatus.Hide;
    }

}
