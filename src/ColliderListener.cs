using UnityEngine;

/// <summary>
/// Lets another script hear the trigger messages of an object it does not own: Get adds the
/// listener to the object once, and the callbacks set on it receive the other collider.
/// </summary>
public class ColliderListener : MonoBehaviour
{
    public System.Action<Collider> onTriggerEnter;
    public System.Action<Collider> onTriggerStay;
    public System.Action<Collider> onTriggerExit;

    public static ColliderListener Get(GameObject go)
    {
        ColliderListener listener = go.GetComponent<ColliderListener>();
        if (listener == null)
        {
            listener = go.AddComponent<ColliderListener>();
        }
        return listener;
    }

    void OnTriggerEnter(Collider other)
    {
        if (onTriggerEnter != null)
        {
            onTriggerEnter(other);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (onTriggerStay != null)
        {
            onTriggerStay(other);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (onTriggerExit != null)
        {
            onTriggerExit(other);
        }
    }
}
