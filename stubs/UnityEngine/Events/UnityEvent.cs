// Stand-in for UnityEngine (not Unity's code): UnityEvent, a parameterless event with listeners invoked synchronously.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void RemoveListener(UnityAction call) => RemoveCall(call);

        // Stand-in only (not Unity API): what wiring a call in the inspector does; counted by GetPersistentEventCount.
        public void AddPersistentListener(UnityAction call) { if (call != null) persistentCalls.Add(call); }

        public void Invoke()
        {
            foreach (var call in Calls()) ((UnityAction)call)();
        }
    }
}
