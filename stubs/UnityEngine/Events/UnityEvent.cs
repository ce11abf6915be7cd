// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvents with runtime
// listeners and persistent (view-wired) listeners that call a method by name on a component.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public class PersistentCall
    {
        /// <summary>
        /// Unity's persistent call also keeps a call mode and an argument set in the editor; here
        /// the method gets only the leading event arguments it has parameters for.
        /// </summary>
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

        /// <summary>Wires a listener as the editor would: the named method on the target, called with the event's arguments when it takes them.</summary>
        public void AddPersistentListener(Object target, string methodName) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        public void RemoveAllListeners() => (listeners ??= new List<Delegate>()).Clear();

        protected void Add(Delegate d) => (listeners ??= new List<Delegate>()).Add(d);
        protected void Remove(Delegate d) => listeners?.Remove(d);

        protected void InvokeAll(params object[] args)
        {
            foreach (var call in persistentCalls.ToList())
            {
                if (call.target == null) continue;
                var m = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(mi => mi.Name == call.methodName && mi.GetParameters().Length <= args.Length)
                    .OrderByDescending(mi => mi.GetParameters().Length).FirstOrDefault();
                if (m == null) { Debug.LogError("Missing method " + call.methodName + " on " + call.target); continue; }
                m.Invoke(call.target, args.Take(m.GetParameters().Length).ToArray());
            }
            // A listener that throws reaches the caller wrapped in TargetInvocationException,
            // where Unity lets the listener's own exception through.
            foreach (var d in (listeners ?? new List<Delegate>()).ToList()) d.DynamicInvoke(args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => InvokeAll();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(arg0, arg1);
    }
}
