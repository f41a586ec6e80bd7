// Stand-in for InControl (not its code): MouseBindingSourceListener, offers the first mouse button that goes down this frame.
using UnityEngine;

namespace InControl
{
    public class MouseBindingSourceListener : BindingSourceListener
    {
        public void Reset() { }

        public BindingSource Listen(BindingListenOptions listenOptions, InputDevice device)
        {
            if (!listenOptions.IncludeMouseButtons) return null;
            for (Mouse m = Mouse.LeftButton; m <= Mouse.Button7; m++)
                if (Input.GetMouseButtonDown((int)m - 1)) return new MouseBindingSource(m);
            return null;
        }
    }
}
