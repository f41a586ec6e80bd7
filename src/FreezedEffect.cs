using UnityEngine;

/// <summary>
/// Sits beside Effect on the ice block of the Freezed effect. StopSmoothly shatters the ice: it
/// spawns the FreezedEnd effect and shrinks the block to nothing over the given time.
/// </summary>
public class FreezedEffect : MonoBehaviour
{
    private Vector3 startScale;
    private bool hasStartScale;
    private bool isStopping;
    private float stopTime;
    private float stopTimer;

    void OnEnable()
    {
        if (!hasStartScale)
        {
            startScale = transform.localScale;
            hasStartScale = true;
        }
        transform.localScale = startScale;
        isStopping = false;
    }

    void Update()
    {
        if (isStopping)
        {
            stopTimer += Time.deltaTime;
            float t = stopTime > 0f ? stopTimer / stopTime : 1f;
            transform.localScale = Vector3.Lerp(startScale, Vector3.zero, t);
        }
    }

    public void StopSmoothly(float time)
    {
        if (isStopping)
        {
            return;
        }

        isStopping = true;
        stopTime = time;
        stopTimer = 0f;
        EffectSystem.CreateEffect(EffectType.FreezedEnd, transform.position, transform.rotation);
    }
}
