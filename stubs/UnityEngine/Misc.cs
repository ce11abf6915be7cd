// Stand-ins for Unity's Time (fixed-step game time), Debug (printed to standard output),
// PlayerPrefs (in memory, written to a file on Save), Application, yield instructions and the
// attributes the game's scripts carry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        internal static void Advance(float step)
        {
            frameCount++;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { time = unscaledTime = deltaTime = 0; frameCount = 0; timeScale = 1; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Where the game's log lines go; the Player prints them, tests may read them.</summary>
        public static Action<LogType, string> Sink = (type, text) => Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
        /// <summary>
        /// This is fixed at true in this stub, whereas Unity gives true only in the editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Sink(LogType.Log, message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Sink(LogType.Warning, message?.ToString());
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Sink(LogType.Error, message?.ToString());
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Sink(LogType.Exception, e.ToString());
        public static void Assert(bool condition) { if (!condition) Sink(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Sink(LogType.Assert, message?.ToString()); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        /// <summary>The file Save writes and Load reads; null keeps the prefs in memory only.</summary>
        public static string FilePath;

        /// <summary>Reads FilePath (one "key\tvalue" a line), replacing what is held.</summary>
        public static void Load()
        {
            values.Clear();
            if (FilePath == null || !File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var tab = line.IndexOf('\t');
                if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
            }
        }
        public static void Save()
        {
            if (FilePath != null) File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value)));
        }
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void SetInt(string key, int value) => values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => values[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxEditor, IPhonePlayer, Android, LinuxPlayer }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// This is a fixed string here, unlike Unity, which reports the version set in the
        /// project's player settings; persistentDataPath below is just the system temp folder.
        /// </summary>
        public static string version => "1.0";
        public static string persistentDataPath => Path.GetTempPath();
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds, until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal float seconds, until;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
        public override bool keepWaiting => Time.unscaledTime < until;
    }
    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        /// <summary>
        /// Progress jumps straight from 0 to 1 here, whereas Unity reports intermediate values
        /// while an operation loads.
        /// </summary>
        public float progress => isDone ? 1 : 0;
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// Header and Range drop their arguments in this stub, unlike Unity, which keeps them in the
    /// public fields header, min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type a, Type b) { m_Type0 = a; m_Type1 = b; }
        public RequireComponent(Type a, Type b, Type c) { m_Type0 = a; m_Type1 = b; m_Type2 = c; }
    }
}
