// Stand-in for InControl (not its code): PlayerActionSet, a set of actions updated each frame from the stand-in Input, with listen options, Reset, Save and Load.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using UnityEngine;

namespace InControl
{
    public abstract class PlayerActionSet
    {
        readonly List<PlayerAction> actions = new List<PlayerAction>();
        internal PlayerAction listenWithAction;
        bool waitForRelease;

        protected PlayerActionSet()
        {
            Actions = actions.AsReadOnly();
            InputManager.Register(this);
        }

        public ReadOnlyCollection<PlayerAction> Actions { get; }
        public InputDevice Device { get; set; }
        public InputDevice ActiveDevice => Device ?? InputManager.ActiveDevice;
        public BindingListenOptions ListenOptions { get; set; } = new BindingListenOptions();
        public bool IsListeningForBinding => listenWithAction != null;

        public PlayerAction CreatePlayerAction(string name) => new PlayerAction(name, this);

        public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
            => new PlayerTwoAxisAction(negativeAction, positiveAction, negativeYAction, positiveYAction);

        internal void AddPlayerAction(PlayerAction action)
        {
            if (GetPlayerActionByName(action.Name) != null) throw new InvalidOperationException("Action '" + action.Name + "' already exists in this set.");
            actions.Add(action);
        }

        public PlayerAction GetPlayerActionByName(string name) => actions.Find(a => a.Name == name);
        public bool HasBinding(BindingSource binding) => actions.Exists(a => a.HasBinding(binding));

        public void Reset()
        {
            foreach (var a in actions) a.ResetBindings();
        }

        // One line per action: escaped name, then "|"-separated binding codes.
        public string Save()
        {
            var sb = new StringBuilder();
            foreach (var a in actions)
            {
                sb.Append(Uri.EscapeDataString(a.Name));
                foreach (var b in a.Bindings) sb.Append('|').Append(b.Code);
                sb.Append('\n');
            }
            return sb.ToString();
        }

        public void Load(string data)
        {
            if (string.IsNullOrEmpty(data)) return;
            foreach (string line in data.Split('\n'))
            {
                string[] parts = line.Trim().Split('|');
                var action = GetPlayerActionByName(Uri.UnescapeDataString(parts[0]));
                if (action == null) continue;
                action.ClearBindings();
                for (int i = 1; i < parts.Length; i++) action.AddBinding(BindingSource.FromCode(parts[i]));
            }
        }

        // Frame start: a listening action takes the input; while listening, and after it until every key,
        // button and control is released, the set's actions read nothing (the bound key does not also fire them).
        internal void Update()
        {
            var device = ActiveDevice;
            if (listenWithAction != null) { listenWithAction.Listen(device); waitForRelease = true; }
            if (waitForRelease && listenWithAction == null && !Input.anyKey && (device == null || !device.AnyControlIsPressed)) waitForRelease = false;
            bool suppress = listenWithAction != null || waitForRelease;
            foreach (var a in actions) a.UpdateState(device, suppress);
        }
    }
}
