// Stand-in for the InControl input library: an input device and its controls.
using System.Collections.Generic;

namespace InControl
{
    /// <summary>
    /// Controls are created on first request, so every InputControlType exists on every device.
    /// A device drives actions only while attached to InputManager.
    /// </summary>
    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice("None");

        readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

        public string Name { get; protected set; }
        public int SortOrder { get; set; }
        public bool IsUnknown { get; set; }
        public bool IsAttached { get; internal set; }
        public InputControl AnyButton { get; } = new InputControl();
        public TwoAxisInputControl LeftStick { get; }

        public InputDevice(string name)
        {
            Name = name;
            LeftStick = new TwoAxisInputControl(GetControl(InputControlType.LeftStickLeft), GetControl(InputControlType.LeftStickRight),
                GetControl(InputControlType.LeftStickDown), GetControl(InputControlType.LeftStickUp));
        }

        public InputControl GetControl(InputControlType type)
        {
            InputControl control;
            if (!controls.TryGetValue(type, out control))
            {
                control = new InputControl();
                controls[type] = control;
            }
            return control;
        }

        /// <summary>Commits every control; returns true when a control went down this frame.</summary>
        internal bool Commit()
        {
            bool anyButton = false, wentDown = false;
            foreach (KeyValuePair<InputControlType, InputControl> pair in controls)
            {
                bool was = pair.Value.RawCommitted != 0f;
                pair.Value.Commit();
                bool now = pair.Value.RawCommitted != 0f;
                wentDown |= now && !was;
                anyButton |= now && pair.Key >= InputControlType.Action1;
            }
            AnyButton.UpdateWithValue(anyButton ? 1f : 0f);
            AnyButton.Commit();
            return wentDown;
        }
    }
}
