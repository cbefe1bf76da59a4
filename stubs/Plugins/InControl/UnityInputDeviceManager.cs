// Stand-in for the InControl input library: device managers, including the one fed by the engine's joystick list.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    /// <summary>Added with InputManager.AddDeviceManager; InputManager calls Update once per frame.</summary>
    public abstract class InputDeviceManager
    {
        protected List<InputDevice> devices = new List<InputDevice>();

        public abstract void Update(ulong updateTick, float deltaTime);
    }

    /// <summary>
    /// One device per name of Input.GetJoystickNames(), SortOrder = its index, marked unknown (no
    /// device profiles here); the list is checked once a second and rebuilt when it changed.
    /// </summary>
    public class UnityInputDeviceManager : InputDeviceManager
    {
        protected float deviceRefreshTimer;
        protected int lastJoystickCount;
        protected int joystickCount;
        string[] lastJoystickNames = new string[0];
        string[] joystickNames = new string[0];

        public UnityInputDeviceManager()
        {
            QueryJoystickInfo();
            AttachDevices();
        }

        public override void Update(ulong updateTick, float deltaTime)
        {
            deviceRefreshTimer += deltaTime;
            if (deviceRefreshTimer >= 1.0f)
            {
                deviceRefreshTimer = 0.0f;
                QueryJoystickInfo();
                if (JoystickInfoHasChanged)
                {
                    DetachDevices();
                    AttachDevices();
                }
            }
        }

        protected void QueryJoystickInfo()
        {
            lastJoystickNames = joystickNames;
            lastJoystickCount = joystickCount;
            joystickNames = Input.GetJoystickNames() ?? new string[0];
            joystickCount = joystickNames.Length;
        }

        protected bool JoystickInfoHasChanged
        {
            get { return joystickCount != lastJoystickCount || string.Join("\n", joystickNames) != string.Join("\n", lastJoystickNames); }
        }

        protected void AttachDevices()
        {
            for (int i = 0; i < joystickNames.Length; i++)
            {
                InputDevice device = new InputDevice(joystickNames[i]) { SortOrder = i, IsUnknown = true };
                devices.Add(device);
                InputManager.AttachDevice(device);
            }
        }

        protected void DetachDevices()
        {
            foreach (InputDevice device in devices)
            {
                InputManager.DetachDevice(device);
            }
            devices.Clear();
        }
    }
}
