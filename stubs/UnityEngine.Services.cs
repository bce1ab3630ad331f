// Stand-in for the Unity engine (player services: PlayerPrefs in memory, Input set by the host, Resources registered by the host, Application, SystemInfo, Debug): plain, it only lets the game's scripts run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    // The device: axes and buttons the host sets.
    public static partial class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> buttons = new HashSet<string>();

        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButton(string name, bool down) { if (down) buttons.Add(name); else buttons.Remove(name); }

        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }

        internal static void Reset()
        {
            axes.Clear();
            buttons.Clear();
        }
    }

    public static partial class Resources
    {
        static Dictionary<string, Object> registry = new Dictionary<string, Object>();

        // Stand-in only: the host registers prefabs by name.
        public static void Register(string name, GameObject prefab) { registry[name] = prefab; }

        public static T Load<T>(string path) where T : Object
        {
            Object o;
            return registry.TryGetValue(path, out o) ? o as T : null;
        }

        internal static void Reset() { registry.Clear(); }
    }

    public static class Application
    {
        // No player window to close here; the call is only reported.
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return "StandInDevice"; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
    }
}
