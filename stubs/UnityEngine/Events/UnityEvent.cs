// Stand-in for UnityEngine (not Unity's code): UnityEvent, a parameterless event with listeners invoked synchronously.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void Invoke()
        {
            foreach (var call in Calls()) ((UnityAction)call)();
        }
    }
}
