// Stand-in for the InControl input library: the input manager, its per-frame updater, version and logger.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Once per frame (Time.frameCount) the device managers tick, attached devices commit the values
    /// set on their controls, the active device follows the last device with a control going down,
    /// and the action sets commit. This runs from a hidden updater object and, whichever comes first,
    /// from the first read of a control or action in the frame, so script order does not matter.
    /// </summary>
    public static class InputManager
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();
        static readonly List<InputDeviceManager> deviceManagers = new List<InputDeviceManager>();
        static readonly List<PlayerActionSet> actionSets = new List<PlayerActionSet>();
        static InputManagerUpdater updater;
        static int syncedFrame = -1;
        static ulong updateTick;

        public static event Action<InputDevice> OnDeviceAttached;
        public static event Action<InputDevice> OnDeviceDetached;
        public static event Action<InputDevice> OnActiveDeviceChanged;

        public static ReadOnlyCollection<InputDevice> Devices { get; } = devices.AsReadOnly();
        public static InputDevice ActiveDevice { get; private set; } = InputDevice.Null;
        public static VersionInfo Version => new VersionInfo { Build = 6556 };

        static InputManager()
        {
            StandIn.Engine.OnReset += Reset;
        }

        /// <summary>Devices are kept ordered by SortOrder (ties in attach order); the first one attached becomes active.</summary>
        public static void AttachDevice(InputDevice device)
        {
            if (device.IsAttached)
            {
                return;
            }
            int index = devices.FindLastIndex(d => d.SortOrder <= device.SortOrder) + 1;
            devices.Insert(index, device);
            device.IsAttached = true;
            EnsureUpdater();
            OnDeviceAttached?.Invoke(device);
            if (ActiveDevice == InputDevice.Null)
            {
                SetActiveDevice(device);
            }
        }

        public static void DetachDevice(InputDevice device)
        {
            if (!devices.Remove(device))
            {
                return;
            }
            device.IsAttached = false;
            OnDeviceDetached?.Invoke(device);
            if (ActiveDevice == device)
            {
                SetActiveDevice(devices.Count > 0 ? devices[0] : InputDevice.Null);
            }
        }

        internal static void AttachPlayerActionSet(PlayerActionSet actionSet)
        {
            actionSets.Add(actionSet);
            EnsureUpdater();
        }

        internal static void DetachPlayerActionSet(PlayerActionSet actionSet)
        {
            actionSets.Remove(actionSet);
        }

        internal static void Sync()
        {
            if (syncedFrame == Time.frameCount)
            {
                return;
            }
            syncedFrame = Time.frameCount;
            updateTick++;
            EnsureUpdater();
            foreach (InputDeviceManager manager in deviceManagers.ToArray())
            {
                manager.Update(updateTick, Time.deltaTime);
            }
            InputDevice wentDown = null;
            foreach (InputDevice device in devices)
            {
                if (device.Commit())
                {
                    wentDown = device;
                }
            }
            if (wentDown != null && wentDown != ActiveDevice)
            {
                SetActiveDevice(wentDown);
            }
            foreach (PlayerActionSet actionSet in actionSets.ToArray())
            {
                actionSet.Commit();
            }
        }

        static void SetActiveDevice(InputDevice device)
        {
            ActiveDevice = device;
            OnActiveDeviceChanged?.Invoke(device);
        }

        /// <summary>The updater is only needed once something is attached or registered; it is recreated after being destroyed.</summary>
        static void EnsureUpdater()
        {
            if (updater == null && (devices.Count > 0 || deviceManagers.Count > 0 || actionSets.Count > 0))
            {
                GameObject go = new GameObject("InControl");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<InputManagerUpdater>();
            }
        }

        static void Reset()
        {
            foreach (InputDevice device in devices)
            {
                device.IsAttached = false;
            }
            devices.Clear();
            deviceManagers.Clear();
            actionSets.Clear();
            ActiveDevice = InputDevice.Null;
            OnDeviceAttached = OnDeviceDetached = OnActiveDeviceChanged = null;
            updater = null;
            syncedFrame = -1;
            updateTick = 0;
        }
    }

    public sealed class InputManagerUpdater : MonoBehaviour
    {
        void Update()
        {
            InputManager.Sync();
        }
    }

    public struct VersionInfo
    {
        public int Build;
    }

    public static class Logger
    {
        public static void LogInfo(string text)
        {
            Debug.Log(text);
        }
    }
}
