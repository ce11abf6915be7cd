// Stand-in for the Android side of the Bugfender remote logging SDK (Java class
// com.bugfender.sdk.Bugfender), reached through AndroidJavaClass. It keeps in memory what it is
// sent (app key, device info, issues, log lines) and prints log lines through Debug.Log.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Bugfender
{
    public static class BugfenderAndroid
    {
        public const string JavaClassName = "com.bugfender.sdk.Bugfender";

        [ModuleInitializer]
        internal static void RegisterStandIn()
        {
            AndroidJavaClass.Register(JavaClassName, typeof(BugfenderAndroid));
            Engine.ResetHooks.Add(Clear);
        }

        public static bool Initialized { get; private set; }
        public static string AppKey { get; private set; }
        public static bool DebugBuild { get; private set; }
        /// <summary>Size limit of the local log store in kilobytes, as last set.</summary>
        public static int MaximumLocalStorageSize { get; private set; }
        public static readonly Dictionary<string, object> DeviceInfo = new Dictionary<string, object>();
        public static readonly List<(string Title, string Text)> Issues = new List<(string, string)>();
        public static readonly List<(string Level, string Tag, string Message)> Lines = new List<(string, string, string)>();

        public static void Clear()
        {
            Initialized = false; AppKey = null; DebugBuild = false; MaximumLocalStorageSize = 0;
            DeviceInfo.Clear(); Issues.Clear(); Lines.Clear();
        }

        public static void init(AndroidJavaObject activity, string appKey, bool debug)
        {
            Initialized = true; AppKey = appKey; DebugBuild = debug;
        }

        /// <summary>The device id the SDK reports: the same fixed id as Garvolix's.</summary>
        public static string getDeviceIdentifier() => Garvolix.Identifier.UDID;

        public static void setDeviceString(string key, string value) => DeviceInfo[key] = value;
        public static void setDeviceBoolean(string key, bool value) => DeviceInfo[key] = value;
        public static void setDeviceFloat(string key, double value) => DeviceInfo[key] = value;
        public static void setDeviceInteger(string key, int value) => DeviceInfo[key] = value;
        public static void removeDeviceKey(string key) => DeviceInfo.Remove(key);
        public static void setMaximumLocalStorageSize(int kilobytes) => MaximumLocalStorageSize = kilobytes;

        public static void sendIssue(string title, string text)
        {
            Issues.Add((title, text));
            Debug.Log("Bugfender issue: " + title + ": " + text);
        }

        public static void d(string tag, string message) => Add("D", tag, message);
        public static void w(string tag, string message) => Add("W", tag, message);
        public static void e(string tag, string message) => Add("E", tag, message);

        static void Add(string level, string tag, string message)
        {
            Lines.Add((level, tag, message));
            Debug.Log("Bugfender " + level + "/" + tag + ": " + message);
        }
    }
}
