/*
 * Static helpers for horizontal distance, finding the nearest living unit within a radius,
 * launching a bullet on an arc and finding the ground below a point. An instance method quits the
 * application, for use from a scene object.
 */
using UnityEngine;

public class UtilityFunctions : MonoBehaviour
{
    //返回两个坐标的xz平面的距离的平方
    public static float SqrDist2D(Vector3 v, Vector3 w)
    {
        float dx = w.x - v.x;
        float dz = w.z - v.z;
        return dx * dx + dz * dz;
    }

    /// <summary>
    /// Ignores height: (0,5,0) to (3,0,4) gives 5.
    /// </summary>
    public static float Dist2D(Vector3 v, Vector3 w)
    {
        float sqrDist = SqrDist2D(v, w);
        return Mathf.Sqrt(sqrDist);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public static GameObject GetClosestUnit(Transform center, float radius)
    {
        // Only colliders on layer 9 are considered.
        LayerMask myLayermask = 1 << 9;             //CharacterCollider
        Collider[] hitColliders = Physics.OverlapSphere(center.position, radius, myLayermask);
        Collider closestCollider = null;
        for (int i = 0; i < hitColliders.Length; i++)
        {
            Collider col = hitColliders[i];
            // Each hit collider must have an attached Rigidbody whose object carries a Unit; dead
            // units are skipped.
            if (!col.attachedRigidbody.gameObject.GetComponent<Unit>().isAlive)
                continue;

            if (!closestCollider)
                closestCollider = col;
            // The first living hit is compared with itself. The <= test lets a later collider at
            // equal distance replace an earlier one.
            if (Vector3.Distance(center.position, col.transform.position) <=
                            Vector3.Distance(center.position, closestCollider.transform.position))
                closestCollider = col;
        }

        if (closestCollider != null)
            return closestCollider.attachedRigidbody.gameObject;
        else
            return null;
    }

    /// <summary>
    /// Sets the bullet's Rigidbody velocity so it lands l units ahead and h units below its start.
    /// Beyond minL it fixes the launch angle upAngel and solves the speed. Otherwise it fixes the
    /// vertical speed yv and solves the horizontal speed.
    /// </summary>
    public static void SetVelocity(float minL, float yv, float upAngel, float h, float l, Bullet bullet)
    {
        float pow, angleB;
        Vector3 direction;
        float gravity = Mathf.Abs(Physics.gravity.y);
        if (l > minL)
        {
            float upTan = Mathf.Tan(upAngel * Mathf.Deg2Rad);
            float L2 = l * upTan;
            // v0 is the vertical speed that lands the bullet. For 45°, l 10, h 0 and g 9.81, v0 is
            // about 7.00 and the total speed about 9.90, the square root of g·l.
            float v0 = Mathf.Sqrt(gravity * gravity * L2 * L2 / (2 * gravity * h + 2 * gravity * L2));
            //calculate velocity pow
            pow = v0 / Mathf.Sin(upAngel * Mathf.Deg2Rad);
            //Calculate the velocity direction
            direction = Quaternion.AngleAxis(upAngel, -bullet.transform.right) * bullet.transform.forward;
        }
        else
        {
            //velocity yAxis
            float y = yv + Mathf.Sqrt(yv * yv + 2 * gravity * h);

            //calculate t
            float time = y / gravity;

            //calculate horizontal velocity
            float xv = l / time;

            //calculate velocity pow
            pow = Mathf.Sqrt((xv * xv) + (yv * yv));
            //Calculate the velocity direction.
            angleB = Mathf.Atan2(yv, xv);
            // Example: yv 5, h 0, l 3 gives a flight time of about 1.02 s, a horizontal speed of
            // 2.94, a total speed of 5.80 and a launch angle near 59.5°. The direction tilts the
            // bullet's forward upward by that angle.
            direction = Quaternion.AngleAxis(angleB * Mathf.Rad2Deg, -bullet.transform.right) * bullet.transform.forward;
        }

        if (pow == Mathf.Infinity)
        {
            // An infinite speed becomes 1. For example, yv 0 with h 0 gives a flight time of 0, so
            // l divided by time is infinite.
            pow = 1;
        }
        Rigidbody r = bullet.GetComponent<Rigidbody>();
        r.velocity = direction * pow;
        r.angularVelocity = Vector3.zero;
    }


    public static Vector3 GetPointOnGround(Vector3 originPos)
    {
        //launch a raycast for detect the ground
        RaycastHit rayCastHit;
        // The ray starts 10 units above the point, so ground slightly above it is still found.
        Ray ray = new Ray(originPos + new Vector3(0, 10, 0), -Vector3.up);
        if (Physics.Raycast(ray, out rayCastHit, Mathf.Infinity, 1 << 28))          //Ground layer level 28
        {
            return rayCastHit.point;
        }
        else
            Debug.Log("Ground Not Hit");
            // Reached only on a miss, since a hit returns earlier; the log line is the only
            // statement under else.
            return originPos;
    }
}
