// Stand-in for UnityEngine.EventSystems (not Unity's code): IPointerClickHandler, a handler interface that ExecuteEvents sends to.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
    }
}
