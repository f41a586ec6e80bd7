using UnityEngine;

/// <summary>
/// Per-level shift of the minimap picture against the world origin, in minimap units (x, y).
/// </summary>
public class MapOffset : MonoBehaviour
{
    public static MapOffset instance;

    public Vector3 mapOffset;

    void Awake()
    {
        instance = this;
    }
}
