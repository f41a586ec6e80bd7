// Stand-in for UnityEngine.EventSystems (not Unity's code): BaseInputModule, the base of input modules that the EventSystem runs each frame.
namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem => GetComponent<EventSystem>();

        public abstract void Process();

        protected virtual BaseEventData GetBaseEventData() => new BaseEventData(eventSystem);

        /// <summary>
        /// This makes a new AxisEventData on each call and sets only moveDir; Unity reuses one
        /// cached object and also sets moveVector.
        /// </summary>
        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            var data = new AxisEventData(eventSystem);
            data.moveDir = DetermineMoveDirection(x, y, moveDeadZone);
            return data;
        }

        protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
        {
            if (x * x + y * y < deadZone * deadZone) return MoveDirection.None;
            if (System.Math.Abs(x) > System.Math.Abs(y)) return x > 0 ? MoveDirection.Right : MoveDirection.Left;
            return y > 0 ? MoveDirection.Up : MoveDirection.Down;
        }
    }
}
