// Stand-in for Unity's player services (UnityEngine): Time (1/60 s a frame), Screen (1080 x 1920),
// Input (the back key as Escape), Application (storage folder and language from the environment,
// Quit ends the host, OpenURL prints), Debug (prints), Handheld.Vibrate (prints), the attributes and
// enums that the game names.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 1f / 60f;
        public static float unscaledDeltaTime => 1f / 60f;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        /// <summary>The host presses a key; it reads as down until the end of the next frame.</summary>
        public static void PressKey(KeyCode key) => _down.Add(key);

        internal static void EndFrame() => _down.Clear();
    }

    public enum SystemLanguage
    {
        English,
        Russian,
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        /// <summary>UNITY_PERSISTENT_DATA_PATH, else the folder "data" in the working directory.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");

        /// <summary>Russian when LANG starts with "ru", else English.</summary>
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? string.Empty).StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;

        public static void Quit()
        {
            Debug.Log("Application: quit");
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url) => Debug.Log("Application: open " + url);
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Device: vibrate");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public enum Space
    {
        World,
        Self,
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0, m_Type1, m_Type2;

        public RequireComponent(Type type) { m_Type0 = type; }
        public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
        public RequireComponent(Type type, Type type2, Type type3) { m_Type0 = type; m_Type1 = type2; m_Type2 = type3; }
    }
}
