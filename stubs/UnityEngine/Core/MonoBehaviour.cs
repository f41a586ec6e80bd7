// Stand-in for UnityEngine (not Unity's code): MonoBehaviour with coroutines and Invoke by method name; FrameLoop sends its messages.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<FrameLoop.PendingInvoke> invokes = new List<FrameLoop.PendingInvoke>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new System.NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                // Unity returns null when the object is inactive; this stub returns a Coroutine
                // already marked done.
                return new Coroutine(this, routine) { done = true };
            }
            Coroutine c = new Coroutine(this, routine);
            coroutines.Add(c);
            FrameLoop.StartRoutine(c);
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) StopCoroutine(c); }

        public void Invoke(string methodName, float time) { invokes.Add(new FrameLoop.PendingInvoke { method = methodName, due = Time.time + time }); }
        public void CancelInvoke() { invokes.Clear(); }
    }
}
