using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands a GameObject's UI selection event to a delegate, so code can listen without a handler
/// class of its own.
/// </summary>
public class EventTriggerListener : MonoBehaviour, ISelectHandler
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onSelect;

    /// <summary>
    /// The listener already on the object, or a new one added to it.
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (onSelect != null)
        {
            onSelect(gameObject);
        }
    }
}
