// Stand-in for the InControl input library: one control of a device, and the left stick built from four of them.
namespace InControl
{
    /// <summary>
    /// UpdateWithValue sets the raw value (it stays until set again); InputManager commits it once
    /// per frame, so IsPressed/WasPressed/HasChanged see a new value from the next frame on.
    /// </summary>
    public class InputControl
    {
        float raw, value, lastValue;

        public float Value { get { InputManager.Sync(); return value; } }
        public bool WasPressed { get { InputManager.Sync(); return value != 0f && lastValue == 0f; } }
        public bool HasChanged { get { InputManager.Sync(); return value != lastValue; } }

        public void UpdateWithValue(float newValue)
        {
            raw = newValue;
        }

        /// <summary>Drops this frame's press/release/change edge; a held control stays pressed.</summary>
        public void ClearInputState()
        {
            InputManager.Sync();
            lastValue = value;
        }

        internal float RawCommitted => value;

        internal void Commit()
        {
            lastValue = value;
            value = raw;
        }
    }

    public class TwoAxisInputControl
    {
        readonly InputControl left, right, down, up;

        internal TwoAxisInputControl(InputControl left, InputControl right, InputControl down, InputControl up)
        {
            this.left = left;
            this.right = right;
            this.down = down;
            this.up = up;
        }

        public bool HasChanged => left.HasChanged || right.HasChanged || down.HasChanged || up.HasChanged;
    }
}
