// Stand-in for the Unity engine: Debug logging, printed to the console with a level.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write("Log", message, Console.Out); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write("Warning", message, Console.Out); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write("Error", message, Console.Error); }

        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static void Write(string level, object message, System.IO.TextWriter writer)
        {
            writer.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
        }
    }
}
