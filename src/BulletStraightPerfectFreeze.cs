/*
 * Bullet that flies straight, halts and turns to a freeze colour, then after a pause sets off
 * again and keeps speeding up. On enable it picks a launch speed, a particle colour and whether it
 * will later aim at the player. Update runs two countdowns in turn: stopTimer until the halt, then
 * restartTimer until the relaunch.
 */
using UnityEngine;

public class BulletStraightPerfectFreeze : MonoBehaviour
{
    [Header("====== Default ======")]
    public float speed = 15f;
    public float randomSpeedRange;

    [Header("====== Timer ======")]
    public float stopTimer;
    public float restartTimer;

    [Header("====== Restart ======")]
    public float speedRestart = 1f;
    public float accelerate = 3f;
    public float traceChance = 0.1f;

    public ParticleSystem particle;
    public Color[] colorList;
    public Color colorFreeze;

    private bool isStop;
    private bool isRestart;
    private bool isTrace;

    private Rigidbody thisRigidbody;

    private void Awake()
    {
        thisRigidbody = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        // Launch speed is drawn between speed and speed plus randomSpeedRange, for example 15 to
        // 18 with a range of 3.
        thisRigidbody.velocity = transform.forward * Random.Range(speed, speed + randomSpeedRange);
        thisRigidbody.angularVelocity = Vector3.zero;
        isStop = false;
        isRestart = false;
        isTrace = false;

        particle.startColor = colorList[Random.Range(0, colorList.Length)];

        // With the default traceChance of 0.1, about one bullet in ten relaunches toward the
        // player.
        if (Random.Range(0f, 1f) < traceChance)
        {
            isTrace = true;
        }
    }

    private void Update()
    {
        if (stopTimer > 0)
        {
            stopTimer -= Time.deltaTime;
        }
        else
        {
            if (!isStop)
            {
                thisRigidbody.velocity = Vector3.zero;
                particle.startColor = colorFreeze;
                isStop = true;
            }

            if (restartTimer > 0)
            {
                restartTimer -= Time.deltaTime;
            }
            else
            {
                if (!isRestart)
                {
                    Vector3 randomDir;

                    if (isTrace)
                    {
                        // The aim is flattened to the horizontal plane so the bullet travels level
                        // toward the player.
                        Vector3 targetPos = PlayerSystem.instance.transform.position;
                        Vector3 dir = targetPos - transform.position;
                        dir.y = 0;
                        dir = dir.normalized;

                        transform.rotation = Quaternion.LookRotation(dir);
                        randomDir = dir;
                    }
                    else
                    {
                        float randomAngle = Random.Range(0f, 360f);
                        transform.rotation = Quaternion.AngleAxis(randomAngle, Vector3.up);
                        randomDir = Quaternion.AngleAxis(randomAngle, Vector3.up) * Vector3.forward;
                    }


                    // The relaunch happens once; isRestart then keeps this branch from choosing a
                    // new direction each frame.
                    thisRigidbody.velocity = randomDir * speedRestart;
                    thisRigidbody.angularVelocity = Vector3.zero;
                    isRestart = true;
                }

                if (isRestart)
                {
                    // Speed grows by accelerate per second along the current heading, so from
                    // speedRestart 1 and accelerate 3 it reaches 7 after two seconds.
                    thisRigidbody.velocity += thisRigidbody.velocity.normalized * Time.deltaTime * accelerate;
                }
            }
        }
    }
}
