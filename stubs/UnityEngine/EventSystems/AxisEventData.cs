// Stand-in for UnityEngine.EventSystems (not Unity's code): AxisEventData, the data of a navigation move.
namespace UnityEngine.EventSystems
{
    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { moveDir = MoveDirection.None; }

        public MoveDirection moveDir { get; set; }
    }
}
