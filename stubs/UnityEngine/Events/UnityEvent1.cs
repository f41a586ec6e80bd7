// Stand-in for UnityEngine (not Unity's code): UnityEvent<T0>, a one-argument event with listeners invoked synchronously.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        // Stand-in only (not Unity API): what wiring a call in the inspector does; counted by GetPersistentEventCount.
        public void AddPersistentListener(UnityAction<T0> call) { if (call != null) persistentCalls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in Calls()) ((UnityAction<T0>)call)(arg0);
        }
    }
}
