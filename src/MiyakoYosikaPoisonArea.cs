/*
 * Poison zone: while its timer is under duration it gives each enemy of attacker found inside
 * radius a new PoisonStatus every frame, then it stops its particle system and destroys itself
 * deathTime seconds later.
 */
using UnityEngine;

public class MiyakoYosikaPoisonArea : MonoBehaviour
{
    public Unit attacker;

    public float radius = 1.5f;

    public float duration = 5f;

    public float poisonDuration = 0.5f;

    public float damagePerSecond = 10f;

    public Color poisonColor = new Color(0, 1, 0);

    private float timer;

    private bool isDead;
    public float deathTime = 1f;

    private void Update()
    {
        if (timer < duration)
        {
            var units = DamageSystem.GetEnemyUnitsInSphere(attacker, transform.position, radius);
            for (int i = 0; i < units.Count; ++i)
            {
                UnitStatus status = new PoisonStatus(units[i], poisonDuration, attacker, damagePerSecond, poisonColor);
                units[i].AddStatus(status);
            }
        }
        else
        {
            // isDead makes the particle Stop run once; duration 5 and deathTime 1 stop emission at
            // 5 s and destroy the object just after 6 s.
            if (!isDead)
            {
                isDead = true;
                GetComponent<ParticleSystem>().Stop();
            }

            if (timer > duration + deathTime)
            {
                Destroy(gameObject);
            }
        }

        timer += Time.deltaTime;
    }
}
