// Stand-in for UnityEngine (not Unity's code): UnityEventBase, the shared part of UnityEvent: persistent (inspector) and runtime listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> persistentCalls = new List<Delegate>();
        internal readonly List<Delegate> runtimeCalls = new List<Delegate>();

        public int GetPersistentEventCount() => persistentCalls.Count;

        public void RemoveAllListeners() => runtimeCalls.Clear();

        internal void AddCall(Delegate call) { if (call != null) runtimeCalls.Add(call); }

        // Persistent calls first, then runtime ones; a copy, so listeners may add or remove during Invoke.
        internal Delegate[] Calls()
        {
            var all = new Delegate[persistentCalls.Count + runtimeCalls.Count];
            persistentCalls.CopyTo(all, 0);
            runtimeCalls.CopyTo(all, persistentCalls.Count);
            return all;
        }
    }
}
