// Stand-in for Unity's Time, Input (Touch, TouchPhase, KeyCode), Screen, Application (SystemLanguage) and Debug, fed by the host.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.FrameSeconds;
        /// <summary>
        /// The time and realtimeSinceStartup properties return the same host clock in this stub,
        /// unlike Unity, where time is scaled game time fixed at the start of the frame and
        /// realtimeSinceStartup is unscaled real time.
        /// </summary>
        public static float time => (float)Engine.Now;
        public static float realtimeSinceStartup => (float)Engine.Now;
        public static int frameCount => Engine.frame;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        static Touch[] Current => multiTouchEnabled ? Engine.touches : Engine.touches.Take(1).ToArray();
        public static int touchCount => Current.Length;
        public static Touch[] touches => Current.ToArray();
        public static Touch GetTouch(int index) => Current[index];
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Screen
    {
        public static int width => Engine.width;
        public static int height => Engine.height;
        /// <summary>
        /// The safe area is always the whole screen in this stub, unlike Unity, which gives a
        /// smaller rectangle on devices with notches or rounded corners.
        /// </summary>
        public static Rect safeArea => new Rect(0, 0, width, height);
    }

    public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static string productName => System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "";

        public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.Name.Split('-')[0] switch
        {
            "ja" => SystemLanguage.Japanese,
            "zh" => SystemLanguage.Chinese,
            "ko" => SystemLanguage.Korean,
            "fr" => SystemLanguage.French,
            "de" => SystemLanguage.German,
            "it" => SystemLanguage.Italian,
            "pt" => SystemLanguage.Portuguese,
            "ru" => SystemLanguage.Russian,
            "es" => SystemLanguage.Spanish,
            _ => SystemLanguage.English,
        };

        public static void Quit()
        {
            Engine.QuitRequested = true;
            foreach (var m in Engine.Running()) Engine.Call(m, "OnApplicationQuit");
        }
    }

    public static class Debug
    {
        /// <summary>
        /// This is always false here, unlike Unity, which gives true in the Editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => Engine.Write(message?.ToString() ?? "Null");
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Log("[warning] " + message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Log("[error] " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Log("[exception] " + exception);
    }
}
