// Stand-in for InControl (not its code): KeyBindingSourceListener, offers the first key that goes down this frame.
using UnityEngine;

namespace InControl
{
    public class KeyBindingSourceListener : BindingSourceListener
    {
        public void Reset() { }

        public BindingSource Listen(BindingListenOptions listenOptions, InputDevice device)
        {
            if (!listenOptions.IncludeKeys) return null;
            foreach (Key key in KeyBindingSource.AllKeys)
                if (Input.GetKeyDown(KeyBindingSource.ToKeyCode(key))) return new KeyBindingSource(key);
            return null;
        }
    }
}
