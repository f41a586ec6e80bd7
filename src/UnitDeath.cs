/*
 * Turns a unit's death into a body sequence. Death switches off the main collider, rigidbody
 * physics, navigation and chosen scripts; it then either hands the body to ragdoll pieces pushed
 * by the damage force or crossfades to a "Death" animation, and fires sounds, effects and item
 * drops. Start puts the ragdoll to sleep and disables the component, so Update runs only after
 * Death enables it. Update then dissolves the renderers after decayTime and destroys the object at
 * destroyTime.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitDeath : MonoBehaviour
{
    [Header("===单位组件设置===")]
    public bool useAnimDeath = false;
    public List<Renderer> rendererList;
    public List<Collider> ragdollColliderList; // ragdoll colliders
    public List<Rigidbody> ragdollRigidBodyList; // ragdoll rigidbodies
    public List<ParticleSystem> particleSystemToStopList;
    public List<ParticleSystem> particleSystemToRunList;
    public List<MonoBehaviour> scriptToStop;
    public List<MonoBehaviour> scriptToRun;
    
    [Header("===单位死亡效果设置===")]
    public List<AudioSource> deathSoundRandomList;        // sound

    public List<EffectType> deathEffectList;

    // custom effect
    public bool isCustomRagdollEffect;
    /// <summary>
    /// Upward modifier passed to AddExplosionForce when isCustomRagdollEffect is set; that
    /// explosion is centred on this object's position.
    /// </summary>
    public float customRagdollEffectUpModifier;

    [Header("===单位死亡时间===")]
    public float decayTime = 3f;          //how long dead body shows on screen
    public float destroyTime = 6f;        //destroy next object time
    public float dissolveSpeed = 0.8f;    //dissolve speed
    public float animDeathSmooth = 0.2f;       //animator crossfade transition 
    public float customRagdollEffectForce = 1000.0f; // custom ragdoll force

    protected Unit thisUnit;
    protected Animator thisAnimator;
    protected Collider thisCollider;
    protected Rigidbody thisRigidBody;
    protected NavMeshAgent thisNavMeshAgent;
    protected ItemDrop[] itemDropScript;
    private NavMeshObstacle thisObstacle;
    private SkillSet thisSkillSet;
    /// <summary>
    /// Seconds since Death; Start and Death both zero it, and Update adds frame time.
    /// </summary>
    protected float deathTimer;

    protected void Start()
    {
        // Stays disabled until Death, so the dissolve and destroy countdown never runs on a living
        // unit.
        enabled = false;
        deathTimer = 0;
        thisUnit = GetComponent<Unit>();
        thisAnimator = GetComponent<Animator>();
        thisCollider = GetComponent<Collider>();
        thisRigidBody = GetComponent<Rigidbody>();
        thisNavMeshAgent = GetComponent<NavMeshAgent>();
        thisObstacle = GetComponent<NavMeshObstacle>();
        thisSkillSet = GetComponent<SkillSet>();
        itemDropScript = GetComponents<ItemDrop>();

        for (int i = 0; i < ragdollColliderList.Count; ++i)
        {
            ragdollColliderList[i].enabled = false;
        }
        for (int i = 0; i < ragdollRigidBodyList.Count; ++i)
        {
            ragdollRigidBodyList[i].isKinematic = true;
        }
        // Alive settings: the "stop" systems run and the "run" systems stay stopped until Death
        // swaps them.
        for (int i = 0; i < particleSystemToStopList.Count; ++i)
        {
            particleSystemToStopList[i].Play();
        }
        for (int i = 0; i < particleSystemToRunList.Count; ++i)
        {
            particleSystemToRunList[i].Stop();
        }
    }

    protected void Update()
    {
        deathTimer += Time.deltaTime;

        //if time greater then decay time, it will start dissolve
        if (deathTimer >= decayTime)
        {
            for (int i = 0; i < rendererList.Count; ++i)
            {
                // Reading renderer.material gives each renderer its own material instance, so the
                // dissolve changes only this body. Each frame moves _Amount by dissolveSpeed ×
                // deltaTime of the remaining gap to 1, for example 0.8 × 0.02 = 1.6%, so the value
                // eases toward 1 without a fixed end time.
                float dissolve = rendererList[i].material.GetFloat("_Amount");
                dissolve = Mathf.Lerp(dissolve, 1, dissolveSpeed * Time.deltaTime);
                rendererList[i].material.SetFloat("_Amount", dissolve);
            }
        }

        // Destruction is checked after the dissolve step, so with the defaults the body dissolves
        // for 3 seconds before removal.
        if (deathTimer >= destroyTime)
        {
            Destroy(gameObject);
        }
    }

    public virtual void Death(float damageForce, Vector3 damagePosition, Vector3 damageDir, float explosiveRadius)
    {
        enabled = true;
        deathTimer = 0;

        if (thisSkillSet != null)
        {
            thisSkillSet.ForceStopAllSkills();
        }

        if (thisCollider != null)
        {
            // The main collider and rigidbody are turned off so the ragdoll parts, when used,
            // take over physics.
            thisCollider.enabled = false;
        }

        if (thisRigidBody != null)
        {
            thisRigidBody.isKinematic = true;
        }

        // The ragdoll takes over only when no death animation plays, so the two never pose the
        // same bones.
        if (!useAnimDeath)
        {
            for (int i = 0; i < ragdollColliderList.Count; i++)
            {
                ragdollColliderList[i].enabled = true;
            }

            for (int i = 0; i < ragdollRigidBodyList.Count; i++)
            {
                ragdollRigidBodyList[i].isKinematic = false;

                //Custom ragdoll effect if use
                if (isCustomRagdollEffect)
                {
                    ragdollRigidBodyList[i].AddExplosionForce(customRagdollEffectForce, transform.position, 0, customRagdollEffectUpModifier);
                }
                else    //use weapon impact force
                {
                    // A zero direction is treated as an explosion at damagePosition with
                    // explosiveRadius. Otherwise every ragdoll body gets the same directional push
                    // at that point.
                    if (damageDir == Vector3.zero)
                    {
                        ragdollRigidBodyList[i].AddExplosionForce(damageForce, damagePosition, explosiveRadius);
                    }
                    else
                    {
                        ragdollRigidBodyList[i].AddForceAtPosition(damageForce * damageDir.normalized, damagePosition);
                    }
                }
            }
        }

        if (thisAnimator != null)
        {
            //Activate rag doll
            if (!useAnimDeath)
            {
                thisAnimator.enabled = false;
            }
            //Crossfade to death animation
            else
            {
                thisAnimator.CrossFade("Death", animDeathSmooth);
            }
        }

        if (thisNavMeshAgent != null)
        {
            thisNavMeshAgent.enabled = false;
        }
        if (thisObstacle != null)
        {
            thisObstacle.enabled = false;
        }

        //Stop all particle system
        for (int i = 0; i < particleSystemToStopList.Count; i++)
        {
            particleSystemToStopList[i].Stop();
        }

        //Play all particle system
        for (int i = 0; i < particleSystemToRunList.Count; i++)
        {
            particleSystemToRunList[i].Play();
        }

        //Disable all script
        for (int i = 0; i < scriptToStop.Count; i++)
        {
            scriptToStop[i].enabled = false;
        }
        
        //Enable all script
        for (int i = 0; i < scriptToRun.Count; i++)
        {
            scriptToRun[i].enabled = true;
        }

        //play death sound if have any
        if (deathSoundRandomList.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so any index in the list
            // can be picked, and only one sound plays.
            AudioManager.instance.AudioPlay(gameObject, deathSoundRandomList[Random.Range(0, deathSoundRandomList.Count)]);
        }

        for (int i = 0; i < deathEffectList.Count; i++)
        {
            // Effects and drops use the chest attach point, so a unit with death effects or
            // ItemDrop components needs attachPoints.chest set.
            EffectSystem.CreateEffect(deathEffectList[i], thisUnit.attachPoints.chest.position, Quaternion.LookRotation(Vector3.up));
        }

        for (int i = 0; i < itemDropScript.Length; i++)
        {
            if (itemDropScript[i])
            {
                itemDropScript[i].DropItem(thisUnit.attachPoints.chest.position);
            }
        }
    }
}
