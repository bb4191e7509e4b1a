using UnityEngine;

namespace MelriLor.Core
{
    // What the app reports about itself and the device it runs on.
    public static class Parameters
    {
        public const string UnknownParamString = "unknown";
        private const float TabletDiagonalInches = 6.5f;

        public static int SecurityScore { get; set; }

        public static string AppShortName
        {
            get { return Known(Application.productName).Replace(" ", string.Empty); }
        }

        public static string AppVersion
        {
            get { return Known(Application.version); }
        }

        public static string OS
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer: return "iOS";
                    case RuntimePlatform.Android: return "Android";
                    default: return Application.platform.ToString();
                }
            }
        }

        public static string OsVersion
        {
            get { return Known(SystemInfo.operatingSystem); }
        }

        public static string DeviceName
        {
            get { return Known(SystemInfo.deviceModel); }
        }

        public static string Locale
        {
            get { return Application.systemLanguage.ToString(); }
        }

        public static bool IsTablet
        {
            get
            {
                if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
                {
                    return false;
                }
                if (Screen.dpi <= 0f)
                {
                    return false;
                }
                float diagonal = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
                return diagonal >= TabletDiagonalInches;
            }
        }

        private static string Known(string value)
        {
            return string.IsNullOrEmpty(value) ? UnknownParamString : value;
        }
    }
}
