/*
 * Gives the rigidbody a forward launch speed on enable, then each frame adds acceleration along
 * its current heading and clamps the speed between minSpeed and maxSpeed.
 */
using UnityEngine;

public class BulletAccelerate : MonoBehaviour
{
    public float speed = 2;
    public float minSpeed = 1;
    public float maxSpeed = 20;
    public float accelerate;
    Rigidbody thisRigidbody;

    private void Awake()
    {
        thisRigidbody = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        SetStartSpeed();
    }

    void Update()
    {
        // A negative accelerate slows the bullet; a zero velocity has a zero normalized vector, so
        // it stays zero.
        thisRigidbody.velocity = thisRigidbody.velocity + thisRigidbody.velocity.normalized * Time.deltaTime * accelerate;
        // Comparing squared values avoids a square root: with minSpeed 1 and a speed of 0.8, 0.64
        // < 1, so the speed is raised to 1.
        if(thisRigidbody.velocity.sqrMagnitude < minSpeed * minSpeed)
        {
            thisRigidbody.velocity = thisRigidbody.velocity.normalized * minSpeed;
        }
        if (thisRigidbody.velocity.sqrMagnitude > maxSpeed * maxSpeed)
        {
            thisRigidbody.velocity = thisRigidbody.velocity.normalized * maxSpeed;
        }
    }

    public void SetStartSpeed()
    {
        thisRigidbody.velocity = transform.forward * speed;
        thisRigidbody.angularVelocity = Vector3.zero;
    }
}
