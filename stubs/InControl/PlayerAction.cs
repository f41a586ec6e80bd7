// Stand-in for InControl (not its code): PlayerAction, a named action with default and current bindings, its per-frame state, and listening for a new binding.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
    /// <summary>
    /// Holds default and current bindings. Each frame UpdateState takes the highest binding value
    /// and any binding's pressed state, then derives the press and release edges from the previous
    /// frame. While the action is listening, Listen offers the first key, device control or mouse
    /// button it finds. It runs the option callbacks and duplicate checks, then either replaces the
    /// target binding or appends the new one, dropping the oldest bindings beyond the limit.
    /// </summary>
    public class PlayerAction
    {
        static readonly BindingSourceListener[] listeners = { new KeyBindingSourceListener(), new DeviceBindingSourceListener(), new MouseBindingSourceListener() };
        readonly List<BindingSource> defaultBindings = new List<BindingSource>();
        readonly List<BindingSource> bindings = new List<BindingSource>();
        BindingListenOptions listenOptions;
        BindingSource replaceTarget;

        public PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            Owner = owner;
            Bindings = bindings.AsReadOnly();
            owner.AddPlayerAction(this);
        }

        public string Name { get; }
        public PlayerActionSet Owner { get; }
        public ReadOnlyCollection<BindingSource> Bindings { get; }
        public bool IsPressed { get; private set; }
        public bool WasPressed { get; private set; }
        public bool WasReleased { get; private set; }
        public float Value { get; private set; }

        public BindingListenOptions ListenOptions
        {
            get => listenOptions ?? Owner.ListenOptions;
            set => listenOptions = value;
        }

        public void AddDefaultBinding(params Key[] keys) => AddDefaultBinding(new KeyBindingSource(keys));
        public void AddDefaultBinding(Mouse control) => AddDefaultBinding(new MouseBindingSource(control));
        public void AddDefaultBinding(InputControlType control) => AddDefaultBinding(new DeviceBindingSource(control));

        public void AddDefaultBinding(BindingSource binding)
        {
            if (binding == null || defaultBindings.Contains(binding)) return;
            defaultBindings.Add(binding);
            AddBinding(binding);
        }

        public bool AddBinding(BindingSource binding)
        {
            if (binding == null || HasBinding(binding)) return false;
            bindings.Add(binding);
            return true;
        }

        public bool HasBinding(BindingSource binding) => bindings.Contains(binding);
        public BindingSource FindBinding(BindingSource binding) { int i = bindings.IndexOf(binding); return i < 0 ? null : bindings[i]; }
        public void RemoveBinding(BindingSource binding) => bindings.Remove(binding);
        public void ClearBindings() => bindings.Clear();

        public void ResetBindings()
        {
            bindings.Clear();
            bindings.AddRange(defaultBindings);
        }

        public bool IsListeningForBinding => Owner.listenWithAction == this;

        public void ListenForBindingReplacing(BindingSource binding)
        {
            foreach (var l in listeners) l.Reset();
            replaceTarget = binding;
            Owner.listenWithAction = this;
        }

        public void StopListeningForBinding()
        {
            if (IsListeningForBinding) Owner.listenWithAction = null;
        }

        // One listening step (frame start): offer the first input found, then reject or bind it.
        internal void Listen(InputDevice device)
        {
            var options = ListenOptions;
            BindingSource found = null;
            foreach (var l in listeners) if ((found = l.Listen(options, device)) != null) break;
            if (found == null) return;
            if (options.OnBindingFound != null && !options.OnBindingFound(this, found)) return;
            if (HasBinding(found)) { options.OnBindingRejected?.Invoke(this, found, BindingSourceRejectionType.DuplicateBindingOnAction); return; }
            if (!options.AllowDuplicateBindingsPerSet && Owner.HasBinding(found))
            {
                if (!options.UnsetDuplicateBindingsOnSet) { options.OnBindingRejected?.Invoke(this, found, BindingSourceRejectionType.DuplicateBindingOnActionSet); return; }
                foreach (var a in Owner.Actions) a.RemoveBinding(found);
            }
            StopListeningForBinding();
            int at = replaceTarget == null ? -1 : bindings.IndexOf(replaceTarget);
            if (at >= 0) bindings[at] = found;
            else
            {
                bindings.Add(found);
                while (options.MaxAllowedBindings > 0 && bindings.Count > options.MaxAllowedBindings) bindings.RemoveAt(0);
            }
            options.OnBindingAdded?.Invoke(this, found);
        }

        internal void UpdateState(InputDevice device, bool suppress)
        {
            bool state = false;
            float value = 0f;
            if (!suppress)
                foreach (var b in bindings)
                {
                    float v = b.GetValue(device);
                    if (v > value) value = v;
                    if (b.GetState(device)) state = true;
                }
            WasPressed = state && !IsPressed;
            WasReleased = !state && IsPressed;
            IsPressed = state;
            Value = value;
        }
    }
}
