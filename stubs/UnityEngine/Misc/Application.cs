// Stand-in for the Unity engine: Application, Screen and the device/quality settings.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { English, German, Unknown }

    public static class Application
    {
        /// <summary>
        /// Fixed to LinuxPlayer unless assigned, whereas Unity reports the platform it is running
        /// on.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isEditor = false;
        public static bool isPlaying = true;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate = -1;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        // What OpenURL and Quit were asked for (nothing opens; the engine quits at the end of the frame).
        public static string lastOpenedURL;
        public static bool quitRequested;

        static Application()
        {
            StandIn.Engine.OnReset += () =>
            {
                lastOpenedURL = null;
                quitRequested = false;
            };
        }

        public static string persistentDataPath
        {
            // Unity builds both data paths from the company and product names. Here one
            // environment variable serves both paths, so when it is set they share a folder, and
            // each read creates that folder.
            get { return Folder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "kart-standin")); }
        }

        public static string temporaryCachePath
        {
            get { return Folder(Path.Combine(Path.GetTempPath(), "kart-standin")); }
        }

        static string Folder(string fallback)
        {
            string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(path))
            {
                path = fallback;
            }
            Directory.CreateDirectory(path);
            return path;
        }

        public static void OpenURL(string url) { lastOpenedURL = url; }

        public static void Quit() { quitRequested = true; }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static float dpi = 96f;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class QualitySettings
    {
        public static int antiAliasing = 0;
        public static int vSyncCount = 1;
        public static int particleRaycastBudget = 256;
    }

    public static class SystemInfo
    {
        public static string deviceModel = "StandIn";
        public static int graphicsMemorySize = 1024;
        public static int processorCount = Environment.ProcessorCount;
        public static int processorFrequency = 2400;
    }

    public static class RenderSettings
    {
        public static bool fog = false;
    }

    public static class TouchScreenKeyboard
    {
        public static bool visible = false;
    }
}
