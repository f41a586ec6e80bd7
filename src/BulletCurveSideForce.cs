/*
 * Moves the bullet sideways each frame by an amount sampled from a curve over a repeating
 * one-second cycle; the side is picked at random on every enable.
 */
using UnityEngine;

public class BulletCurveSideForce : MonoBehaviour
{
    public AnimationCurve curve;
    public float curveMultiply = .1f;
    float timer;
    int isRight = 1;

    void OnEnable()
    {
        timer = 0;
        if(Random.Range(0,2) == 0)
        {
            isRight = 1;
        }
        else
        {
            isRight = -1;
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
        // Wrapping the timer keeps curve evaluation within 0 to 1, so the drift pattern repeats
        // every second.
        if (timer > 1f)
        {
            timer = 0;
        }
        transform.position += transform.right * curve.Evaluate(timer) * curveMultiply * isRight * Time.deltaTime;
    }
}
