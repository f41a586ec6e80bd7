// Stand-in for UnityEngine.EventSystems (not Unity's code): IMoveHandler, a handler interface that ExecuteEvents sends to.
namespace UnityEngine.EventSystems
{
    public interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }
}
