// Stand-in for the Unity engine: AndroidJavaClass and AndroidJavaObject, the Java side of the device. Off Android they refuse, as the engine does; on Android the device is a handset: its activity hands out the UI mode service, whose mode type is normal.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // android.content.res.Configuration.UI_MODE_TYPE_NORMAL
        const int UiModeTypeNormal = 1;

        readonly string m_ClassName;

        internal AndroidJavaObject(string className)
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                throw new Exception("AndroidJavaObject is only supported on Android; " + className + " is out of reach.");
            }
            m_ClassName = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            }
            throw new Exception("java.lang.NoSuchFieldError: no static field " + fieldName + " in " + m_ClassName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (m_ClassName == "android.app.Activity" && methodName == "getSystemService" && args.Length == 1 && "uimode".Equals(args[0]))
            {
                return (T)(object)new AndroidJavaObject("android.app.UiModeManager");
            }
            if (m_ClassName == "android.app.UiModeManager" && methodName == "getCurrentModeType")
            {
                return (T)(object)UiModeTypeNormal;
            }
            throw new Exception("java.lang.NoSuchMethodError: no method " + methodName + " in " + m_ClassName);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
