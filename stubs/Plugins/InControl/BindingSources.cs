// Stand-in for the InControl input library: binding sources and listen options of player actions.
namespace InControl
{
    /// <summary>A source an action reads; values are magnitudes from 0 up.</summary>
    public abstract class BindingSource
    {
        public abstract float GetValue(InputDevice device);
    }

    public class DeviceBindingSource : BindingSource
    {
        public InputControlType Control { get; }

        public DeviceBindingSource(InputControlType control)
        {
            Control = control;
        }

        public override float GetValue(InputDevice device)
        {
            return device.GetControl(Control).Value;
        }
    }

    public struct UnknownDeviceControl
    {
        public InputControlType Control;
        public InputRangeType SourceRange;

        public UnknownDeviceControl(InputControlType control, InputRangeType sourceRange)
        {
            Control = control;
            SourceRange = sourceRange;
        }

        /// <summary>ZeroToOne keeps the positive half of the axis, ZeroToMinusOne the negative half, as a positive value.</summary>
        public float GetValue(InputDevice device)
        {
            float value = device.GetControl(Control).Value;
            switch (SourceRange)
            {
                case InputRangeType.ZeroToOne:
                    return value > 0f ? value : 0f;
                case InputRangeType.ZeroToMinusOne:
                    return value < 0f ? -value : 0f;
                default:
                    return value;
            }
        }
    }

    public class UnknownDeviceBindingSource : BindingSource
    {
        public UnknownDeviceControl Control { get; }

        public UnknownDeviceBindingSource(UnknownDeviceControl control)
        {
            Control = control;
        }

        public override float GetValue(InputDevice device)
        {
            return Control.GetValue(device);
        }
    }

    public class BindingListenOptions
    {
        public bool IncludeUnknownControllers { get; set; }
    }
}
