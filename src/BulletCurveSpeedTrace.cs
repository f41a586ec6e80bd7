/*
 * Sets the rigidbody velocity along forward from an animation curve each frame, and once, after
 * timeTrace seconds, turns the bullet horizontally to face the player.
 */
using UnityEngine;

public class BulletCurveSpeedTrace : MonoBehaviour
{
    public AnimationCurve curve;
    public float curveMultiply = 1f;
    public float timeMultiply = 1f;
    public float timeTrace = 3f;
    Rigidbody thisRigidbody;
    float timer;
    bool isTraced;

    private void Awake()
    {
        thisRigidbody = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        thisRigidbody.velocity = transform.forward * curve.Evaluate(0) * curveMultiply;
        thisRigidbody.angularVelocity = Vector3.zero;
        timer = 0;
        isTraced = false;
    }

    void Update()
    {
        timer += Time.deltaTime;
        // Velocity follows transform.forward, so the turn below redirects movement from the next
        // frame on, and the speed curve continues along the new heading.
        thisRigidbody.velocity = transform.forward * curve.Evaluate(timer * timeMultiply) * curveMultiply;
        if (!isTraced && timer > timeTrace)
        {
            Vector3 direction = PlayerSystem.instance.transform.position - transform.position;
            // Zeroing y keeps the turn to yaw only, so the bullet keeps its height instead of
            // diving toward the player.
            direction.y = 0;
            direction = direction.normalized;
            transform.rotation = Quaternion.LookRotation(direction);
            // The flag makes the turn happen only once per enable; OnEnable clears it again.
            isTraced = true;
        }
    }
}
