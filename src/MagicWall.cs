/*
 * Switches a wall that plays particles and blocks movement through a collider and an optional
 * NavMeshObstacle. Activate turns everything on at once and cancels a pending shutdown. Deactivate
 * stops the particles at once but keeps the collider and obstacle for delayTime seconds, then a
 * coroutine disables them. A collision with a layer-8 object spawns an impact effect. When
 * knock-off is enabled and the wall is active, a collision with the player also stuns, knocks back
 * and damages the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicWall : MonoBehaviour
{
    public ParticleSystem thisParticleSystem;
    [Header("===带有击退效果===")]
    public bool enableKnockOff = false;
    public float knockBackUpSpeed;
    //击飞伤害
    public float damageValue = 10f;
    public float damageForce = 500f;
    //击飞眩晕时间
    public float stunTime = 0.3f;
    //击飞击退时间
    public float knockBackTime = 0.3f;
    //击飞击退速度
    public float knockBackSpeed = 5f;
    //击飞后受击音效
    public AudioSource knockSound;

    /// <summary>
    /// Set by Activate and cleared by Deactivate, so a wall that is still solid during its shutdown
    /// delay no longer knocks anyone back.
    /// </summary>
    private bool knockOffFlag = true;
    
    [Header("===消失延迟===")]
    public float delayTime = 2f;

    
    private NavMeshObstacle thisObstacle;
    private Collider thisCollider;

    public bool activeWhenStart =true;

    private void Awake()
    {
        thisObstacle = GetComponent<NavMeshObstacle>();
        thisCollider = GetComponent<Collider>();
        //不在awake叫这个函数是因为stage初始化的时候会反复awake，会导致不正常
    }
    // Use this for initialization
    void Start()
    {
        if (activeWhenStart)
        {
            Activate();
        }
        else
        {
            Deactivate();
        }
    }

    void OnCollisionEnter(Collision other)
    {
        // Layer-8 objects are expected to carry a Unit with a chest attach point; the effect
        // height is read from it.
        if (other.gameObject.layer == 8)
        {
            //美化特效隔空问题
            Vector3 effectPoint = other.contacts[0].point;
            effectPoint.y = other.gameObject.GetComponent<Unit>().attachPoints.chest.position.y;

            GameObject effect = EffectSystem.CreateEffect(EffectType.MagicWallImpact, effectPoint, Quaternion.LookRotation(-other.contacts[0].normal));
            //enableKnockOff是activewhenstart=true的时候的能否击飞的变量，平时没用，搭配knockOffFlag使用
            if (enableKnockOff)
            {
                if (knockOffFlag)
                {
                    //如果撞到人，进行击飞这个人的操作
                    if (other.gameObject == PlayerSystem.instance.gameObject)
                    {
                        // The knock-off applies only when the colliding object is the player
                        // system's own object.
                        Unit unit=PlayerSystem.instance.thisUnit;
                        UnitStatus newStatus = null;
                        // A zero or negative time skips that status; the damage below is still
                        // applied.
                        if (stunTime > 0)
                        {
                            //新状态，眩晕
                            newStatus = new StunStatus(unit, stunTime);
                            unit.AddStatus(newStatus);
                        }

                        //击退状态
                        if (knockBackTime > 0)
                        {
                            // Pushes along the opposite of the first contact's normal, using the
                            // configured horizontal and upward speeds.
                            newStatus = new KnockbackStatus(unit, knockBackSpeed, knockBackUpSpeed, -other.contacts[0].normal, knockBackTime);
                            unit.AddStatus(newStatus);
                        }
                        //伤害状态
                        DamageSystem.UnitDamageTarget(null, unit, DamageType.Explosive, damageValue, damageForce, other.contacts[0].point, Vector3.zero, 0, true, true);
                        AudioManager.instance.AudioPlay(effect, knockSound);
                    }
                }
            }
        }
    }

    public void Activate()
    {
        // Cancels a pending DisableWall, so Deactivate followed quickly by Activate does not
        // switch the collider off later.
        StopAllCoroutines();
        thisParticleSystem.Play(true);
        if (thisObstacle)
            thisObstacle.enabled = true;
        thisCollider.enabled = true;
        knockOffFlag = true;
    }

    public void Deactivate()
    {
        thisParticleSystem.Stop(true);
        knockOffFlag = false;
        // Without the delay, the collider and obstacle would vanish while the particles are still
        // fading out.
        StartCoroutine(DisableWall(delayTime));
    }
    IEnumerator DisableWall(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        thisCollider.enabled = false;
        if (thisObstacle)
            thisObstacle.enabled = false;
    }
}
