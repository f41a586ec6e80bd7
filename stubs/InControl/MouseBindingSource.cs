// Stand-in for InControl (not its code): MouseBindingSource, a mouse button read from UnityEngine.Input.
using UnityEngine;

namespace InControl
{
    public class MouseBindingSource : BindingSource
    {
        public MouseBindingSource(Mouse mouseControl) { Control = mouseControl; }

        public Mouse Control { get; }
        public override string Name => Control.ToString();
        public override string DeviceName => "Mouse";
        /// <summary>
        /// This stub reads only mouse buttons: LeftButton maps to Unity button 0. It has none of
        /// InControl's mouse axes or scroll-wheel sources.
        /// </summary>
        public override bool GetState(InputDevice inputDevice) => Control != Mouse.None && Input.GetMouseButton((int)Control - 1);
        public override float GetValue(InputDevice inputDevice) => GetState(inputDevice) ? 1f : 0f;
        internal override string Code => "Mouse:" + Control;
    }
}
