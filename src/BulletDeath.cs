/*
 * Runs a bullet's sequence from hit to removal. Death takes the hit normal, spawns effects,
 * toggles the configured scripts, objects and particles, and enables this component's Update.
 * Update counts time since Death and stops Xffect emission one frame later. After decayTime it
 * calls Decay to hide parts and disable physics, and after destroyTime it deactivates the object
 * and calls Reset. Reset reverses the toggles so the same object can be activated again. The
 * component starts disabled, so Update runs only between Death and Destroy.
 */
using UnityEngine;
using Xft;

[RequireComponent(typeof(Bullet))]
public class BulletDeath : MonoBehaviour
{
    Rigidbody thisRigidBody;
    Collider thisCollider;
    bool decayed;
    [Header("===使用重力===")]
    public bool useGravity;
    [Header("===击中后子弹类型===")]
    public bool stopWhenHit;
    float deathTimer;
    [Header("===Death===")]
    public EffectType[] deathEffect;
    public GameObject[] deathGameObjectToDisable;
    public ParticleSystem[] deathParticleToStop;
    public XffectComponent[] deathXffectToStopEmit;
    public MonoBehaviour[] deathScriptToStop;
    public MonoBehaviour[] deathScriptToRun;
    public bool deathEffectFaceUp;
    bool deathXffectStopNextFrame;
    [Header("===Decay===")]
    public GameObject[] decayGameObjectToDisable;
    [Header("===时间设定===")]
    public float decayTime = 2;
    public float destroyTime = 5;

    void Awake()
    {
        this.enabled = false;
        thisRigidBody = GetComponent<Rigidbody>();
        thisCollider = GetComponent<Collider>();
    }

    // 0 --UseGravity--> Death -->  Decay  --> Destroy --> SelfDestroy
    void Update()
    {
        deathTimer += Time.deltaTime;
        // Death sets this flag, so the emission stop happens on the first Update after it and then
        // clears itself to run once.
        if (deathXffectStopNextFrame)
        {
            deathXffectStopNextFrame = false;
            for (int i = 0; i < deathXffectToStopEmit.Length; i++)
            {
                deathXffectToStopEmit[i].StopEmit();
            }
        }
        // The decayed flag makes Decay run once; with decayTime 2 and destroyTime 5, parts vanish
        // after 2 seconds and the object is deactivated after 5.
        if (deathTimer > decayTime && !decayed)
        {
            Decay();
        }
        if (deathTimer > destroyTime)
        {
            Destroy();
        }
    }

    public void Death(Vector3 CollisionNormal)
    {
        this.enabled = true;
        // Gravity is forced on here whatever useGravity says; Reset later restores the useGravity
        // value.
        thisRigidBody.useGravity = true;
        deathTimer = 0;
        decayed = false;
        for (int i = 0; i < deathEffect.Length; i++)
        {
            // Effects face straight up when deathEffectFaceUp is set, otherwise along the
            // collision normal passed in.
            if (deathEffectFaceUp)
            {
                EffectSystem.CreateEffect(deathEffect[i], transform.position, Quaternion.LookRotation(Vector3.up));
            }
            else
            {
                EffectSystem.CreateEffect(deathEffect[i], transform.position, Quaternion.LookRotation(CollisionNormal));
            }
        }

        for (int i = 0; i < deathScriptToStop.Length; i++)
        {
            deathScriptToStop[i].enabled = false;
        }
        for (int i = 0; i < deathScriptToRun.Length; i++)
        {
            deathScriptToRun[i].enabled = true;
        }
        for (int i = 0; i < deathGameObjectToDisable.Length; i++)
        {
            deathGameObjectToDisable[i].SetActive(false);
        }
        for (int i = 0; i < deathParticleToStop.Length; i++)
        {
            deathParticleToStop[i].Stop();
        }
        deathXffectStopNextFrame = true;
        // With stopWhenHit the bullet freezes at the hit point at once; otherwise it keeps moving
        // under gravity with its collider on until Decay.
        if (stopWhenHit)
        {
            thisRigidBody.isKinematic = true;
            thisCollider.enabled = false;
        }
    }

    public void Decay()
    {
        decayed = true;
        for (int i = 0; i < decayGameObjectToDisable.Length; i++)
        {
            decayGameObjectToDisable[i].SetActive(false);
        }
        // Decay freezes the body and turns off its collider whatever stopWhenHit was.
        thisRigidBody.isKinematic = true;
        thisCollider.enabled = false;
    }

    public void Destroy()
    {
        this.gameObject.SetActive(false);
        // Reset runs right after deactivation, so the restored toggles and physics state are in
        // place before the object is next activated.
        Reset();
    }

    public void Reset()
    {
        this.enabled = false;
        thisRigidBody.useGravity = useGravity;
        deathTimer = 0;
        decayed = false;
        for (int i = 0; i < deathScriptToStop.Length; i++)
        {
            deathScriptToStop[i].enabled = true;
        }
        for (int i = 0; i < deathScriptToRun.Length; i++)
        {
            deathScriptToRun[i].enabled = false;
        }
        for (int i = 0; i < deathGameObjectToDisable.Length; i++)
        {
            deathGameObjectToDisable[i].SetActive(true);
        }
        for (int i = 0; i < decayGameObjectToDisable.Length; i++)
        {
            decayGameObjectToDisable[i].SetActive(true);
        }
        for (int i = 0; i < deathParticleToStop.Length; i++)
        {
            deathParticleToStop[i].Play();
        }
        for (int i = 0; i < deathXffectToStopEmit.Length; i++)
        {
            deathXffectToStopEmit[i].Active();
        }
        // Turns physics and collision back on after stopWhenHit or Decay turned them off.
        thisRigidBody.isKinematic = false;
        thisCollider.enabled = true;
    }
}
