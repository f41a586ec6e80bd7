using UnityEngine;

/// <summary>
/// A pooled visual effect. It follows attachToTarget (shifted by localPositionOffset in the
/// target's space, and turned with it when enableRotation is set), and returns to its pool when it
/// is disabled: after lifeTime seconds, or when StopSmoothly has let its particles die out.
/// </summary>
public class Effect : MonoBehaviour
{
    [HideInInspector]
    public EffectType effectType;

    /// <summary>
    /// Seconds before the effect ends by itself; 0 keeps it until StopSmoothly (looping effects).
    /// </summary>
    public float lifeTime = 0f;

    [HideInInspector]
    public Transform attachToTarget;
    [HideInInspector]
    public Vector3 localPositionOffset;
    [HideInInspector]
    public bool enableRotation;

    private float timer;
    private bool isStopping;
    private float stopTimer;

    void OnEnable()
    {
        timer = 0f;
        isStopping = false;

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Play();
        }
    }

    /// <summary>
    /// Per-use settings are cleared so the next CreateEffect starts unattached.
    /// </summary>
    void OnDisable()
    {
        attachToTarget = null;
        localPositionOffset = Vector3.zero;
        enableRotation = false;

        EffectSystem.RecycleEffect(gameObject);
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (isStopping)
        {
            stopTimer -= Time.deltaTime;
            if (stopTimer <= 0f)
            {
                gameObject.SetActive(false);
            }
        }
        else if (lifeTime > 0f && timer >= lifeTime)
        {
            gameObject.SetActive(false);
        }
    }

    void LateUpdate()
    {
        if (attachToTarget)
        {
            transform.position = attachToTarget.position + attachToTarget.rotation * localPositionOffset;
            if (enableRotation)
            {
                transform.rotation = attachToTarget.rotation;
            }
        }
    }

    /// <summary>
    /// Stops emitting now and ends the effect after time seconds, so the particles already out can
    /// fade instead of vanishing.
    /// </summary>
    public void StopSmoothly(float time)
    {
        if (!gameObject.activeSelf || isStopping)
        {
            return;
        }

        isStopping = true;
        stopTimer = time;

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Stop();
        }
    }
}
