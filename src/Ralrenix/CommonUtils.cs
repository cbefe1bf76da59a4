using System.Globalization;
using UnityEngine;

namespace Ralrenix
{
    public static class CommonUtils
    {
        /// <summary>
        /// Store link template; COUNTRY_CODE and APP_ID are the placeholders MoreAppsLink replaces.
        /// </summary>
        public const string COUNTRY_CODE = "{COUNTRY_CODE}";
        public const string APP_ID = "{APP_ID}";
        public const string APP_STORE_LINK = "https://example.invalid/app/" + APP_ID + "?cc=" + COUNTRY_CODE;

        public static readonly Color WHITE_COLOR = new Color(1f, 1f, 1f, 1f);
        public static readonly Color WHITE_COLOR_INVISIBLE = new Color(1f, 1f, 1f, 0f);
        public static readonly Color BLACK_COLOR_INVISIBLE = new Color(0f, 0f, 0f, 0f);
        public static readonly Color BLACK_COLOR_HALF_INVISIBLE = new Color(0f, 0f, 0f, 0.5f);

        public static bool isAndroid()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        /// <summary>
        /// An Android device whose UI mode is television (Configuration.UI_MODE_TYPE_TELEVISION).
        /// </summary>
        public static bool isAndroidTv()
        {
            if (!isAndroid())
            {
                return false;
            }
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaObject uiMode = activity.Call<AndroidJavaObject>("getSystemService", "uimode"))
            {
                return uiMode.Call<int>("getCurrentModeType") == 4;
            }
        }

        public static SystemLanguage getLanguage()
        {
            return Application.systemLanguage;
        }

        /// <summary>
        /// Two-letter code of the system language, e.g. "de" for German; "en" when none is known.
        /// </summary>
        public static string getLanguageCode()
        {
            string language = Application.systemLanguage.ToString();
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
            {
                if (culture.EnglishName == language)
                {
                    return culture.TwoLetterISOLanguageName;
                }
            }
            return "en";
        }

        public static bool isInternetConnectionAvailable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static bool receivedResponseError(WWW response)
        {
            return !string.IsNullOrEmpty(response.error);
        }

        /// <summary>
        /// True for a screen of less than 4 inch diagonal (a 3.5 inch phone); false when the dpi is
        /// unknown.
        /// </summary>
        public static bool is35inchDisplay()
        {
            return Screen.dpi > 0f && Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi < 4f;
        }

        public static void playVideoFromURL(string url)
        {
            Application.OpenURL(url);
        }

        /// <summary>
        /// Installed apps cannot be queried, so no app counts as installed.
        /// </summary>
        public static bool filterInstalledApps(string appScheme)
        {
            return false;
        }

        public static int getRandomNumber(int min, int max)
        {
            return Random.Range(min, max);
        }
    }
}
