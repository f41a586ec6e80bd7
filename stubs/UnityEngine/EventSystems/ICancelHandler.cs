// Stand-in for UnityEngine.EventSystems (not Unity's code): ICancelHandler, a handler interface that ExecuteEvents sends to.
namespace UnityEngine.EventSystems
{
    public interface ICancelHandler : IEventSystemHandler
    {
        void OnCancel(BaseEventData eventData);
    }
}
