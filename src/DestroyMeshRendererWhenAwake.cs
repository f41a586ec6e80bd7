/*
 * Strips the MeshRenderer on Awake, then removes this component too.
 */
using UnityEngine;

public class DestroyMeshRendererWhenAwake : MonoBehaviour
{
    void Awake()
    {
        Destroy(GetComponent<MeshRenderer>());
        Destroy(this);
    }
}
