// Stand-in for UnityEngine.EventSystems (not Unity's code): IDeselectHandler, a handler interface that ExecuteEvents sends to.
namespace UnityEngine.EventSystems
{
    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }
}
