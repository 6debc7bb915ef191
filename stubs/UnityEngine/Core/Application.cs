// Stand-in for UnityEngine.Application, Screen, SystemInfo and Handheld (Unity engine): the phone this
// player stands in for. Quit ends the player through the Quitting event; vibration and opened URLs are
// reported on standard output.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Set by Quit; the player ends on the Quitting event.</summary>
        public static bool QuitRequested;
        public static event Action Quitting;

        /// <summary>PERSISTENT_DATA_PATH, else ~/.local/share/argame-player (created on demand).</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "argame-player");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "zh": return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "en": return SystemLanguage.English;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "ro": return SystemLanguage.Romanian;
                    case "ru": return SystemLanguage.Russian;
                    case "sr":
                    case "hr": return SystemLanguage.SerboCroatian;
                    case "sl": return SystemLanguage.Slovenian;
                    case "es": return SystemLanguage.Spanish;
                    // Any language not listed above gives Unknown here, though Unity reports many
                    // more, such as German or French.
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void OpenURL(string url) => Console.WriteLine("[openurl] " + url);

        public static void Quit()
        {
            QuitRequested = true;
            Quitting?.Invoke();
        }
    }

    public enum RuntimePlatform
    {
        Android = 11
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        Japanese = 22,
        Korean = 23,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovenian = 33,
        Spanish = 34,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280x720 here, where Unity reports the device's current
        /// resolution.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    /// <summary>
    /// This enum has no members here, unlike Unity's, which has Portrait, LandscapeLeft and the
    /// rest.
    /// </summary>
    public enum ScreenOrientation
    {
    }

    public static class SystemInfo
    {
        static string s_id;

        public static string deviceModel => "Stand-in device";

        /// <summary>Stable for this machine and user.</summary>
        public static string deviceUniqueIdentifier =>
            s_id ??= Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("[vibrate]");
    }
}
