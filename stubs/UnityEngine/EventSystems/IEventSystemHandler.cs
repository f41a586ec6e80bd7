// Stand-in for UnityEngine.EventSystems (not Unity's code): IEventSystemHandler, a handler interface that ExecuteEvents sends to.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
