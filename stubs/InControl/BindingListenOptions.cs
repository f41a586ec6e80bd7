// Stand-in for InControl (not its code): BindingListenOptions, what listening for a binding accepts and whom it tells.
using System;

namespace InControl
{
    public class BindingListenOptions
    {
        public bool IncludeKeys = true;
        public bool IncludeMouseButtons = false;
        public bool IncludeControllers = true;
        public bool IncludeUnknownControllers = false;
        public uint MaxAllowedBindings = 0;
        public bool AllowDuplicateBindingsPerSet = false;
        public bool UnsetDuplicateBindingsOnSet = false;

        public Func<PlayerAction, BindingSource, bool> OnBindingFound;
        public Action<PlayerAction, BindingSource> OnBindingAdded;
        public Action<PlayerAction, BindingSource, BindingSourceRejectionType> OnBindingRejected;
    }
}
