// Stand-in for InControl (not its code): InControlInputModule, sends submit/cancel/move UI events to the selection from player actions.
using UnityEngine;
using UnityEngine.EventSystems;

namespace InControl
{
    public class InControlInputModule : BaseInputModule
    {
        public PlayerAction SubmitAction { get; set; }
        public PlayerAction CancelAction { get; set; }
        public PlayerTwoAxisAction MoveAction { get; set; }
        public float moveRepeatFirstDuration = 0.5f;
        public float moveRepeatDelayDuration = 0.1f;
        MoveDirection lastMove = MoveDirection.None;
        float nextMoveTime;

        /// <summary>
        /// This stub handles only submit, cancel and move from the set actions. InControl's own
        /// module also takes mouse pointer input. With no actions set, it falls back to the active
        /// device's buttons, where this stub sends nothing.
        /// </summary>
        public override void Process()
        {
            var es = eventSystem;
            var selected = es != null ? es.currentSelectedGameObject : null;
            if (selected == null || !es.sendNavigationEvents) { lastMove = MoveDirection.None; return; }
            if (SubmitAction != null && SubmitAction.WasPressed) ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.submitHandler);
            else if (CancelAction != null && CancelAction.WasPressed) ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.cancelHandler);
            if (MoveAction == null) return;
            var move = GetAxisEventData(MoveAction.X, MoveAction.Y, 0.6f);
            if (move.moveDir == MoveDirection.None) { lastMove = MoveDirection.None; return; }
            if (move.moveDir == lastMove && Time.unscaledTime < nextMoveTime) return;
            nextMoveTime = Time.unscaledTime + (move.moveDir == lastMove ? moveRepeatDelayDuration : moveRepeatFirstDuration);
            lastMove = move.moveDir;
            ExecuteEvents.Execute(es.currentSelectedGameObject, move, ExecuteEvents.moveHandler);
        }
    }
}
