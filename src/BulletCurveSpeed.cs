/*
 * Drives the rigidbody's forward speed from an animation curve over the time since enable, scaled
 * by curveMultiply, with timeMultiply stretching the curve's time axis.
 */
using UnityEngine;

public class BulletCurveSpeed : MonoBehaviour
{
    public AnimationCurve curve;
    public float curveMultiply = 1f;
    public float timeMultiply = 1f;
    Rigidbody thisRigidbody;
    float timer;

    private void Awake()
    {
        thisRigidbody = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        thisRigidbody.velocity = transform.forward * curve.Evaluate(0) * curveMultiply;
        thisRigidbody.angularVelocity = Vector3.zero;
        timer = 0;
    }

    void Update()
    {
        timer += Time.deltaTime;
        // Velocity is overwritten each frame, so with timeMultiply 2 the curve value at time 1 is
        // reached after 0.5 seconds.
        thisRigidbody.velocity = transform.forward * curve.Evaluate(timer * timeMultiply) * curveMultiply;
    }
}
