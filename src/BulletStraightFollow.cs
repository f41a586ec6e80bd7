using UnityEngine;

/// <summary>
/// Flies forward at speed and, while targetUnit is set, turns flat toward it at rotateSpeed
/// (radians per second), like BulletStraightTrace but locked on a unit.
/// </summary>
public class BulletStraightFollow : MonoBehaviour
{
    public float speed = 20f;
    public float rotateSpeed = 3f;

    [HideInInspector]
    public Unit targetUnit;

    private void OnDisable()
    {
        // Cleared so a pooled instance does not chase its previous target.
        targetUnit = null;
    }

    void Update()
    {
        if (targetUnit)
        {
            Vector3 targetDir = targetUnit.transform.position - transform.position;
            targetDir.y = 0;

            Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, rotateSpeed * Time.deltaTime, 0);
            newDir.y = 0;
            if (newDir != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(newDir);
            }
        }

        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }
}
