/*
 * When enabled, spawns the chosen effect at each attach point's position and rotation, then turns
 * off the assigned unit collider.
 */
using UnityEngine;

public class RockBlocker : MonoBehaviour
{
    public Transform[] attachPoints;
    public EffectType effectType;
    public Collider unitCollider;


    void OnEnable()
    {
            for(int i = 0; i < attachPoints.Length; i++)
            {
                EffectSystem.CreateEffect(effectType, attachPoints[i].position, attachPoints[i].rotation);
            }
        unitCollider.enabled = false;
    }
}
