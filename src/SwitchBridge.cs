using UnityEngine;

/// <summary>
/// The bridge switch's light and particles, lit by the level once the switch can be hit.
/// </summary>
public class SwitchBridge : MonoBehaviour
{
    public Light lt;
    public ParticleSystem ps;
}
