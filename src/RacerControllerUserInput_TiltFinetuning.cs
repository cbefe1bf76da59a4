using UnityEngine;

/// <summary>
/// Racer controller user input tilt finetuning.
/// </summary>
public class RacerControllerUserInput_TiltFinetuning
{
    /// <summary>
    /// Boy racer.
    /// </summary>
    public static Racer boy = new Racer
    {
        phone = new Device{ deadzone = 0.10f, sensitivity = 6.0f, damping = 0.2f },
        tablet = new Device { deadzone = 0.10f, sensitivity = 6.0f, damping = 0.2f },
        tvOS = new Device { deadzone = 0.15f, sensitivity = 5.0f, damping = 0.2f }
    };

    /// <summary>
    /// Girl racer.
    /// </summary>
    public static Racer girl = new Racer
    {
        phone = new Device { deadzone = 0.05f, sensitivity = 5.0f, damping = 0.0f },
        tablet = new Device { deadzone = 0.05f, sensitivity = 5.0f, damping = 0.0f },
        tvOS = new Device { deadzone = 0.15f, sensitivity = 5.0f, damping = 0.0f }
    };

    /// <summary>
    /// Panda racer.
    /// </summary>
    public static Racer panda = new Racer
    {
        phone = new Device { deadzone = 0.075f, sensitivity = 7.6f, damping = 0.0f },
        tablet = new Device { deadzone = 0.075f, sensitivity = 7.6f, damping = 0.0f },
        tvOS = new Device { deadzone = 0.15f, sensitivity = 7.1f, damping = 0.0f }
    };

    /// <summary>
    /// Robot racer.
    /// </summary>
    public static Racer robot = new Racer
    {
        phone = new Device { deadzone = 0.1f, sensitivity = 3.5f, damping = 0.2f },
        tablet = new Device { deadzone = 0.1f, sensitivity = 3.5f, damping = 0.2f },
        tvOS = new Device { deadzone = 0.15f, sensitivity = 3.5f, damping = 0.2f }
    };

    /// <summary>
    /// Migo racer.
    /// </summary>
    public static Racer migo = new Racer
    {
        phone = new Device { deadzone = 0.075f, sensitivity = 7.6f, damping = 0.0f },
        tablet = new Device { deadzone = 0.075f, sensitivity = 7.6f, damping = 0.0f },
        tvOS = new Device { deadzone = 0.15f, sensitivity = 7.1f, damping = 0.0f }
    };

    /// <summary>
    /// Princess racer.
    /// </summary>
    public static Racer princess = new Racer
    {
        phone = new Device { deadzone = 0.1f, sensitivity = 3.5f, damping = 0.2f },
        tablet = new Device { deadzone = 0.1f, sensitivity = 3.5f, damping = 0.2f },
        tvOS = new Device { deadzone = 0.15f, sensitivity = 3.5f, damping = 0.2f }
    };

    /// <summary>
    /// Gets the deadzone.
    /// </summary>
    /// <returns>The deadzone.</returns>
    /// <param name="racer">Racer.</param>
    /// <param name="device">Device.</param>
    public static float GetDeadzone(RacerTypes racer, string device)
    {
        // Getters return the live value held in the static setup, including any change made
        // earlier through a setter.
        return GetDeviceSetup(GetRacerSetup(racer), device).deadzone;
    }

    /// <summary>
    /// Gets the sensitivity.
    /// </summary>
    /// <returns>The sensitivity.</returns>
    /// <param name="racer">Racer.</param>
    /// <param name="device">Device.</param>
    public static float GetSensitivity(RacerTypes racer, string device)
    {
        return GetDeviceSetup(GetRacerSetup(racer), device).sensitivity;
    }

    /// <summary>
    /// Gets the damping.
    /// </summary>
    /// <returns>The damping.</returns>
    /// <param name="racer">Racer.</param>
    /// <param name="device">Device.</param>
    public static float GetDamping(RacerTypes racer, string device)
    {
        return GetDeviceSetup(GetRacerSetup(racer), device).damping;
    }

    /// <summary>
    /// Sets the deadzone.
    /// </summary>
    /// <param name="racer">Racer.</param>
    /// <param name="device">Device.</param>
    /// <param name="value">Value.</param>
    public static void SetDeadzone(RacerTypes racer, string device, float value)
    {
        // Setters write into the shared static setup, so every later read for this racer and
        // device sees the new value. Phone and tablet are separate instances, so setting one never
        // changes the other. Nothing here saves the value.
        GetDeviceSetup(GetRacerSetup(racer), device).deadzone = value;
    }

    /// <summary>
    /// Sets the sensitivity.
    /// </summary>
    /// <param name="racer">Racer.</param>
    /// <param name="device">Device.</param>
    /// <param name="value">Value.</param>
    public static void SetSensitivity(RacerTypes racer, string device, float value)
    {
        GetDeviceSetup(GetRacerSetup(racer), device).sensitivity = value;
    }

    /// <summary>
    /// Sets the damping.
    /// </summary>
    /// <param name="racer">Racer.</param>
    /// <param name="device">Device.</param>
    /// <param name="value">Value.</param>
    public static void SetDamping(RacerTypes racer, string device, float value)
    {
        GetDeviceSetup(GetRacerSetup(racer), device).damping = value;
    }

    /// <summary>
    /// Gets the device setup.
    /// </summary>
    /// <returns>The device setup.</returns>
    /// <param name="racer">Racer.</param>
    /// <param name="device">Device.</param>
    public static Device GetDeviceSetup(Racer racer, string device)
    {
        // Matching is exact and case-sensitive. Only "phone", "tablet" and lowercase "tvos" are
        // recognised, so "tvOS" as spelled on the field gives null.
        if (device == "phone")
        {
            return racer.phone;
        }

        if (device == "tablet")
        {
            return racer.tablet;
        }

        if (device == "tvos")
        {
            return racer.tvOS;
        }
        // Any other string, null included, returns null. The getters and setters read a field
        // straight off this result, so they throw NullReferenceException on it.
        return null;

    }

    /// <summary>
    /// Gets the racer setup.
    /// </summary>
    /// <returns>The racer setup.</returns>
    /// <param name="racer">Racer.</param>
    public static Racer GetRacerSetup(RacerTypes racer)
    {
        // Each enum value maps to its own static instance. Panda and migo hold equal values, as do
        // robot and princess, but tuning one leaves its twin unchanged.
        switch (racer)
        {
            case RacerTypes.girl:
                return girl;
            case RacerTypes.boy:
                return boy;
            case RacerTypes.panda:
                return panda;
            case RacerTypes.migo:
                return migo;
            case RacerTypes.princess:
                return princess;
            case RacerTypes.robot:
                return robot;
        }
        // A RacerTypes value not listed here returns null, and every getter and setter then
        // throws.
        return null;
    }

    /// <summary>
    /// Racer.
    /// </summary>
    public class Racer
    {
        /// <summary>
        /// The phone.
        /// </summary>
        public Device phone;

        /// <summary>
        /// The tablet.
        /// </summary>
        public Device tablet;

        /// <summary>
        /// The tvOS.
        /// </summary>
        public Device tvOS;
    }

    /// <summary>
    /// Device.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// The deadzone.
        /// </summary>
        public float deadzone = 0.05f;

        /// <summary>
        /// The sensitivity.
        /// </summary>
        public float sensitivity = 5.0f;

        /// <summary>
        /// The damping.
        /// </summary>
        public float damping = 0.0f;
    }
}
