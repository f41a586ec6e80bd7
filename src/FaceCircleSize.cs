using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ring of faces around Kokoro: it stays on attachTarget, spins at rotateSpeed degrees per second
/// and keeps the faces of faceList evenly spaced on a circle of radius size.
/// </summary>
public class FaceCircleSize : MonoBehaviour
{
    public float size = 1f;
    public float rotateSpeed = 30f;
    public List<Transform> faceList = new List<Transform>();

    [HideInInspector]
    public Transform attachTarget;

    private float angle;

    void Update()
    {
        if (attachTarget)
        {
            transform.position = attachTarget.position;
        }

        angle += rotateSpeed * Time.deltaTime;
        transform.rotation = Quaternion.Euler(0f, angle, 0f);

        for (int i = 0; i < faceList.Count; i++)
        {
            Vector3 dir = Quaternion.Euler(0f, angle + 360f * i / faceList.Count, 0f) * Vector3.forward;
            faceList[i].position = transform.position + dir * size;
        }
    }
}
