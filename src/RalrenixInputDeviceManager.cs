/*
 * Extends InControl's Unity device manager with a filtered device list and a once-per-second check
 * for changed joystick counts. When the count changes, it raises DeviceCountChanged with the old
 * and new counts, both reduced by the number of devices with one specific name. It then detaches
 * and reattaches all devices.
 */
using System.Collections.Generic;
using InControl;
using Ralrenix;

public class RalrenixInputDeviceManager : UnityInputDeviceManager
{
    public static event System.Action<int, int> DeviceCountChanged;

    List<InputDevice> filteredDevices = new List<InputDevice>();
    public List<InputDevice> Devices
    {
        get
        {
            if (CommonUtils.isAndroidTv())
            {
                return devices;
            }
            else
            {
                // The same list instance is cleared and refilled on every get, so a reference a
                // caller keeps will change with later reads.
                filteredDevices.Clear();
                foreach(var device in devices)
                {
                    if (device.Name == string.Empty) continue;

                    filteredDevices.Add(device);
                }

                return filteredDevices;
            }
        }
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
                // Matching devices are counted only when there is a subscriber; otherwise the log
                // shows unadjusted counts. Example: joysticks going from 3 to 2 with one matching
                // device gives the event (2, 1).
                int firecontrollerCount = 0;

                if (DeviceCountChanged != null)
                {
                    for (int i = 0; i < devices.Count; i++)
                    {
                        if (devices[i].Name == "Amazon Fire Controller")
                        {
                            firecontrollerCount++;
                        }
                    }

                    DeviceCountChanged(lastJoystickCount - firecontrollerCount, joystickCount - firecontrollerCount);
                }

                Logger.LogInfo("Change in attached Unity joysticks detected; refreshing device list. Last Count: " + (lastJoystickCount - firecontrollerCount) + ", new Count: " + (joystickCount - firecontrollerCount));
                DetachDevices();
                AttachDevices();
            }
        }
    }
}
