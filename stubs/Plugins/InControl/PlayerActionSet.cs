// Stand-in for the InControl input library: player action sets and their actions.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// A set registers with InputManager when constructed and is updated once per frame until
    /// Destroy(). Its actions read Device, or InputManager.ActiveDevice while Device is null.
    /// </summary>
    public abstract class PlayerActionSet
    {
        readonly List<PlayerAction> actions = new List<PlayerAction>();

        public InputDevice Device { get; set; }
        public bool Enabled { get; set; } = true;
        public BindingListenOptions ListenOptions { get; set; } = new BindingListenOptions();
        public ReadOnlyCollection<PlayerAction> Actions { get; }

        protected PlayerActionSet()
        {
            Actions = actions.AsReadOnly();
            InputManager.AttachPlayerActionSet(this);
        }

        protected PlayerAction CreatePlayerAction(string name)
        {
            PlayerAction action = new PlayerAction(name);
            actions.Add(action);
            return action;
        }

        protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction)
        {
            return new PlayerOneAxisAction(negativeAction, positiveAction);
        }

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            return new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
        }

        public void Destroy()
        {
            InputManager.DetachPlayerActionSet(this);
        }

        internal void Commit()
        {
            InputDevice device = Device ?? InputManager.ActiveDevice;
            bool live = Enabled && device.IsAttached;
            foreach (PlayerAction action in actions)
            {
                action.Commit(live ? device : null);
            }
        }
    }

    public class PlayerAction
    {
        readonly List<BindingSource> bindings = new List<BindingSource>();
        float value, lastValue;

        public string Name { get; }
        public float Value { get { InputManager.Sync(); return value; } }
        public bool IsPressed { get { InputManager.Sync(); return value != 0f; } }
        public bool WasPressed { get { InputManager.Sync(); return value != 0f && lastValue == 0f; } }
        public bool WasReleased { get { InputManager.Sync(); return value == 0f && lastValue != 0f; } }

        internal PlayerAction(string name)
        {
            Name = name;
        }

        public static implicit operator bool(PlayerAction action)
        {
            return action != null && action.IsPressed;
        }

        public void AddDefaultBinding(InputControlType control)
        {
            bindings.Add(new DeviceBindingSource(control));
        }

        public void AddDefaultBinding(BindingSource binding)
        {
            bindings.Add(binding);
        }

        public void ClearBindings()
        {
            bindings.Clear();
        }

        /// <summary>Drops this frame's press/release edge; a held binding stays pressed.</summary>
        public void ClearInputState()
        {
            InputManager.Sync();
            lastValue = value;
        }

        /// <summary>The strongest bound source wins, clamped to 0..1; a null device reads 0.</summary>
        internal void Commit(InputDevice device)
        {
            float next = 0f;
            if (device != null)
            {
                foreach (BindingSource binding in bindings)
                {
                    next = Mathf.Max(next, binding.GetValue(device));
                }
            }
            lastValue = value;
            value = Mathf.Clamp01(next);
        }
    }

    public class PlayerOneAxisAction
    {
        readonly PlayerAction negative, positive;

        internal PlayerOneAxisAction(PlayerAction negative, PlayerAction positive)
        {
            this.negative = negative;
            this.positive = positive;
        }

        public float Value => positive.Value - negative.Value;
        /// <summary>
        /// RawValue here just repeats Value, while in InControl the raw value skips the action's
        /// filtering.
        /// </summary>
        public float RawValue => Value;
    }

    /// <summary>Its four sub-actions (left, right, down, up), kept for menu navigation.</summary>
    public class PlayerTwoAxisAction
    {
        /// <summary>
        /// Unlike InControl's two-axis action, this one offers no X, Y or Value; it only holds the
        /// four sub-actions.
        /// </summary>
        internal readonly PlayerAction Left, Right, Down, Up;

        internal PlayerTwoAxisAction(PlayerAction left, PlayerAction right, PlayerAction down, PlayerAction up)
        {
            Left = left;
            Right = right;
            Down = down;
            Up = up;
        }
    }
}
