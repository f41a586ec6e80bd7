/*
 * Extends UnitDeath so that a killed unit may rise again. Each Death rolls against rebirthChance,
 * and a failed roll zeroes rebirthCount, making that death final, with drops and the base
 * dissolve. While rebirths remain, Update plays the Rebirth animation after rebirthDelayTime and
 * restores physics. After rebirthAnimTime more, it reverses the death-time script, agent and
 * particle changes, calls Unit.Rebirth, spends one rebirth and disables itself until the next
 * death.
 */
using UnityEngine;

public class UnitDeathRebirth : UnitDeath
{
    bool hasReborn;
    float rand;

    [Header("=====Rebirth Setting=====")]
    public bool useRagDollDeathLastTime = true;

    public int rebirthCount = 3;
    public float rebirthChance = 0.5f;
    public float rebirthDelayTime = 5f;
    public float rebirthAnimTime = 2.5f;

    void Start()
    {
        base.Start();
        thisUnit = GetComponent<Unit>();
    }

    void Update()
    {
        if (rebirthCount > 0)
        {
            deathTimer += Time.deltaTime;

            // hasReborn makes the animation and physics restore run only once per death.
            if (deathTimer >= rebirthDelayTime && !hasReborn)
            {
                hasReborn = true;

                thisAnimator.enabled = true;
                thisAnimator.CrossFade("Rebirth", 0.2f);
                thisAnimator.speed = 1;

                if (thisCollider != null)
                {
                    thisCollider.enabled = true;
                }
                if (thisRigidBody != null)
                {
                    thisRigidBody.isKinematic = false;
                }
                for (int i = 0; i < ragdollColliderList.Count; ++i)
                {
                    ragdollColliderList[i].enabled = false;
                }
                for (int i = 0; i < ragdollRigidBodyList.Count; ++i)
                {
                    ragdollRigidBodyList[i].isKinematic = true;
                }
            }

            // With the defaults the unit is back in play 5 + 2.5 = 7.5 seconds after dying.
            if (deathTimer >= rebirthDelayTime + rebirthAnimTime)
            {
                for (int i = 0; i < scriptToStop.Count; i++)
                {
                    scriptToStop[i].enabled = true;
                }
                for (int i = 0; i < scriptToRun.Count; i++)
                {
                    scriptToRun[i].enabled = false;
                }

                if (thisNavMeshAgent != null)
                {
                    thisNavMeshAgent.enabled = true;
                }

                for (int i = 0; i < particleSystemToStopList.Count; i++)
                {
                    particleSystemToStopList[i].Play();
                }

                for (int i = 0; i < particleSystemToRunList.Count; i++)
                {
                    particleSystemToRunList[i].Stop();
                }

                thisUnit.Rebirth();

                rebirthCount--;

                enabled = false;
            }
        }
        else
        {
            base.Update();
        }
    }

    public override void Death(float damageForce, Vector3 damagePosition, Vector3 damageDir, float explosiveRadius)
    {
        rand = Random.Range(0.0f, 1.0f);

        // A roll above rebirthChance ends all further rebirths: with a chance of 0.5, a roll of
        // 0.7 makes this death the last, while 0.3 keeps the remaining count.
        if (rebirthChance < rand)
        {
            rebirthCount = 0;
        }

        // Drops are enabled only on the final death; useRagDollDeathLastTime only picks the
        // ragdoll for it.
        if (rebirthCount <= 0)
        {
            // 临死前会有一段静止的Idle Animation，强制进入Death
            if (useRagDollDeathLastTime)
                useAnimDeath = false;

            // 最后死亡时同时触发奖励
            for (int i = 0; i < itemDropScript.Length; ++i)
            {
                itemDropScript[i].enabledDrop = true;
            }
        }
        else
        {
            for (int i = 0; i < itemDropScript.Length; ++i)
            {
                itemDropScript[i].enabledDrop = false;
            }
        }

        base.Death(damageForce, damagePosition, damageDir, explosiveRadius);

        // Cleared after base.Death, which re-enables this component and zeroes deathTimer, so the
        // next countdown can trigger the rebirth step again.
        hasReborn = false;
    }
}
