// Stand-in for the game engine's runtime services: Time, Input, Screen, Application, Debug, WWW,
// WaitForSeconds and the inspector attributes. The host sets the input one frame at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void BeginFrame(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = 0;
            fixedDeltaTime = 0.02f; timeScale = 1f;
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool fireDown, fireUp, escapeDown;
        static List<Touch> touchList = new List<Touch>();

        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        /// <summary>
        /// Every button name other than "Fire1" returns false here, while Unity throws an
        /// ArgumentException for an input name that is not set up.
        /// </summary>
        public static bool GetButtonDown(string button) { return button == "Fire1" && fireDown; }
        public static bool GetButtonUp(string button) { return button == "Fire1" && fireUp; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && fireDown; }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escapeDown; }

        /// <summary>The screen is touched (Fire1, mouse button 0) this frame.</summary>
        public static void Press() { fireDown = true; }

        /// <summary>The screen is let go this frame.</summary>
        public static void Release() { fireUp = true; }

        /// <summary>The device back key is pressed this frame.</summary>
        public static void Back() { escapeDown = true; }

        /// <summary>The touches of this frame (empty: no finger on the screen).</summary>
        public static void SetTouches(params Touch[] list) { touchList = new List<Touch>(list); }

        internal static void EndFrame() { fireDown = fireUp = escapeDown = false; }

        internal static void Reset() { EndFrame(); touchList.Clear(); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
    }

    public enum RuntimePlatform { Android }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public static class Application
    {
        /// <summary>The build the scripts are written for.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>The save folder; the host sets it.</summary>
        public static string persistentDataPath { get; set; } = "save";

        public static bool isQuitting { get; set; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (culture.Name == "zh-TW" || culture.Name == "zh-HK" || culture.Name.StartsWith("zh-Hant")) return SystemLanguage.ChineseTraditional;
                if (culture.TwoLetterISOLanguageName == "zh") return SystemLanguage.ChineseSimplified;
                string english = culture.TwoLetterISOLanguageName == "iv" ? "English" : culture.Parent.EnglishName;
                if (culture.TwoLetterISOLanguageName == "nb" || culture.TwoLetterISOLanguageName == "nn") english = "Norwegian";
                if (culture.TwoLetterISOLanguageName == "sr" || culture.TwoLetterISOLanguageName == "hr") english = "SerboCroatian";
                return Enum.TryParse(english.Split(' ')[0], out SystemLanguage lang) ? lang : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// Nothing is opened here; the URL is only logged, where Unity hands it to the system
        /// browser.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log("open URL: " + url); }

        /// <summary>
        /// The app keeps running here; only the flag and a log line change, unlike Unity, which
        /// ends the player.
        /// </summary>
        public static void Quit()
        {
            isQuitting = true;
            Engine.Log("quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log("log: " + message); }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s); }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    /// <summary>
    /// The bounds are dropped here; Unity keeps them in readonly min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
