// Stand-in for the Unity engine: Input (keys, mouse, touches, tilt), filled only by StandIn.TestInput.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Tab = 9, Escape = 27, Space = 32, A = 97, D = 100, N = 110 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 gravity { get; set; }
    }

    public static class Input
    {
        // Key -> frame it went down in; absent when up.
        internal static readonly Dictionary<KeyCode, int> keys = new Dictionary<KeyCode, int>();
        internal static Touch[] touchList = new Touch[0];

        static Input()
        {
            StandIn.Engine.OnReset += StandIn.TestInput.Clear;
        }

        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }
        public static DeviceOrientation deviceOrientation { get; internal set; }
        public static Gyroscope gyro { get; internal set; } = new Gyroscope();

        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        public static bool GetKey(KeyCode key) { return keys.ContainsKey(key); }
        public static bool GetKeyDown(KeyCode key) { int f; return keys.TryGetValue(key, out f) && IsThisFrame(f); }
        // No mouse is attached.
        public static bool GetMouseButton(int button) { return false; }
        public static string[] GetJoystickNames() { return new string[0]; }

        // A press set between frames N and N+1 (recorded as N) counts as down in frame N+1.
        internal static bool IsThisFrame(int downFrame)
        {
            int age = Time.frameCount - downFrame;
            return age == 0 || age == 1;
        }
    }
}
