// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass (the JNI bridge). A Java class name
// is mapped to a stand-in .NET type registered with AndroidJavaClass.Register; static calls and
// fields go to its public static methods and properties/fields of the same name and argument count.
// An unregistered class name logs each call and returns the default value. Also registers the stand-in
// for com.unity3d.player.UnityPlayer, whose currentActivity is a plain AndroidJavaObject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Type> standIns = new Dictionary<string, Type>
        {
            { "com.unity3d.player.UnityPlayer", typeof(UnityPlayerStandIn) },
        };

        internal static void Register(string className, Type standIn) => standIns[className] = standIn;

        /// <summary>The Java class name this object stands for.</summary>
        public string ClassName { get; }

        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }

        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args, typeof(void));
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) =>
            Cast<ReturnType>(Invoke(methodName, args, typeof(ReturnType)));

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (!standIns.TryGetValue(ClassName, out var type))
            {
                Debug.Log("AndroidJava: no class " + ClassName + ", field " + fieldName + " reads as default");
                return default;
            }
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            var prop = type.GetProperty(fieldName, flags);
            if (prop != null) return Cast<FieldType>(prop.GetValue(null));
            var field = type.GetField(fieldName, flags);
            if (field != null) return Cast<FieldType>(field.GetValue(null));
            Debug.Log("AndroidJava: " + ClassName + " has no field " + fieldName);
            return default;
        }

        object Invoke(string methodName, object[] args, Type returnType)
        {
            args = args ?? new object[0];
            if (!standIns.TryGetValue(ClassName, out var type))
            {
                Debug.Log("AndroidJava: no class " + ClassName + ", call " + methodName + " ignored");
                return null;
            }
            var method = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length && Accepts(m.GetParameters(), args));
            if (method == null)
            {
                Debug.Log("AndroidJava: " + ClassName + " has no method " + methodName + " for " + args.Length + " arguments");
                return null;
            }
            var converted = method.GetParameters().Select((p, i) => ConvertArg(args[i], p.ParameterType)).ToArray();
            return method.Invoke(null, converted);
        }

        static bool Accepts(ParameterInfo[] ps, object[] args) =>
            ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i]) || IsNumber(args[i]) && IsNumber(p.ParameterType)).All(ok => ok);

        static bool IsNumber(object v) => v is int || v is long || v is float || v is double || v is short || v is byte;
        static bool IsNumber(Type t) => t == typeof(int) || t == typeof(long) || t == typeof(float) || t == typeof(double) || t == typeof(short) || t == typeof(byte);

        static object ConvertArg(object v, Type t) => v == null || t.IsInstanceOfType(v) ? v : Convert.ChangeType(v, t);

        static T Cast<T>(object v) => v == null ? default : v is T t ? t : (T)Convert.ChangeType(v, typeof(T));

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        /// <summary>Maps a Java class name to the .NET type standing in for it.</summary>
        public static void Register(string className, Type standIn) => AndroidJavaObject.Register(className, standIn);
    }

    /// <summary>Unity's player class: only the current activity is read.</summary>
    static class UnityPlayerStandIn
    {
        public static AndroidJavaObject currentActivity { get; } = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
    }
}
