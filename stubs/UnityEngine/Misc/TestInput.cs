// Stand-in for the Unity engine: the tests' handle on Input (what the player presses, touches and tilts).
using UnityEngine;

namespace StandIn
{
    public static class TestInput
    {
        public static void SetKey(KeyCode key, bool down)
        {
            if (!down)
            {
                Input.keys.Remove(key);
            }
            else if (!Input.keys.ContainsKey(key))
            {
                Input.keys[key] = Time.frameCount;
            }
        }

        public static void SetTouches(params Touch[] touches) { Input.touchList = touches ?? new Touch[0]; }
        public static void SetAcceleration(Vector3 acceleration) { Input.acceleration = acceleration; }
        public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }

        public static void Clear()
        {
            Input.keys.Clear();
            Input.touchList = new Touch[0];
            Input.mousePosition = Vector3.zero;
            Input.acceleration = Vector3.zero;
            Input.gyro = new Gyroscope();
        }
    }
}
