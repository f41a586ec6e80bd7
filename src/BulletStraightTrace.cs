/*
 * Homing bullet moved by its transform rather than by physics. It speeds up within a clamped
 * range, then after a delay turns toward its target on the horizontal plane, with a turn rate that
 * keeps growing.
 */
using UnityEngine;

public class BulletStraightTrace : MonoBehaviour
{
    public float traceDelayTime = 1f;
    public float startSpeed = 5f;
    public float maxSpeed = 10f;
    public float minSpeed = 1f;
    public float speedAccelerate = 5f;
    public float startRoateSpeed = 10f;
    public float rotateAccelerate = 5f;

    private float rotateSpeed;

    [HideInInspector]
    public Transform target;
    private float speed = 10f;
    private float timer;

    void OnEnable ()
    {
        rotateSpeed = startRoateSpeed;
        speed = startSpeed;
        timer = 0;
    }

    private void OnDisable()
    {
        // Cleared so a reused bullet never chases the previous target.
        target = null;
    }

    void Update ()
    {
        timer += Time.deltaTime;
        speed += Time.deltaTime * speedAccelerate;
        // With the defaults it goes from 5 to the cap of 10 in one second.
        speed = Mathf.Clamp(speed, minSpeed, maxSpeed);
        if (timer > traceDelayTime)
        {
            rotateSpeed += Time.deltaTime * rotateAccelerate;
            if (rotateSpeed < 0)
            {
                rotateSpeed = 0;
            }

            if (target != null)
            {
                Vector3 targetDir = target.transform.position - transform.position;
                targetDir.y = 0;

                // rotateSpeed is in radians per second, since RotateTowards takes its step in
                // radians.
                Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, rotateSpeed * Time.deltaTime, 0);
                newDir.y = 0;
                transform.rotation = Quaternion.LookRotation(newDir);
            }
        }

        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }
}
