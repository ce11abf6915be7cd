// The stand-in engine's player loop: the scene's root objects, component lifecycle (Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy), Invoke timers, coroutines, end-of-frame destroys,
// and one fixed-step frame that other stand-ins (tweens, timers) hook into.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances the clock by this same amount, unlike Unity, whose frame time
        /// varies from frame to frame; for example Run(1f) takes exactly 30 frames.
        /// </summary>
        public const float FrameStep = 1f / 30f;
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        /// <summary>The scene's root objects, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> RootObjects => Roots;
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        /// <summary>Hooks that run once a frame after the coroutines and invokes (tweens, timers).</summary>
        public static readonly List<Action> FrameHooks = new List<Action>();
        /// <summary>Hooks run by Reset so that other stand-ins drop their state too.</summary>
        public static readonly List<Action> ResetHooks = new List<Action>();

        class Invocation { public MonoBehaviour target; public string method; public float at, repeat; }

        /// <summary>Drops every object and timer and sets the clock to zero (a fresh start, for tests).</summary>
        public static void Reset()
        {
            foreach (var r in Roots.ToList()) DestroyNow(r);
            Roots.Clear(); toStart.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear();
            Time.Reset();
            foreach (var h in ResetHooks.ToList()) h();
        }

        /// <summary>Runs one frame of FrameStep seconds.</summary>
        public static void Step()
        {
            Time.Advance(FrameStep);
            RunStarts();
            foreach (var mb in Live().ToList()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            RunCoroutines(false);
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                if (inv.repeat < 0) invokes.Remove(inv); else inv.at += Math.Max(inv.repeat, FrameStep);
                if (inv.target != null) inv.target.CallByName(inv.method);
            }
            foreach (var h in FrameHooks.ToList()) h();
            foreach (var mb in Live().ToList()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            RunCoroutines(true);
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
        }

        /// <summary>Runs frames until the given game seconds have passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds - FrameStep / 2;
            do Step(); while (Time.time < end);
        }

        static IEnumerable<MonoBehaviour> Live() =>
            Roots.ToList().SelectMany(r => r.transform.SelfAndDescendants()).SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>());

        static void RunStarts()
        {
            while (true)
            {
                var ready = toStart.Where(mb => mb.isActiveAndEnabled).ToList();
                if (ready.Count == 0) return;
                foreach (var mb in ready) { toStart.Remove(mb); mb.started = true; Call(mb, "Start"); }
            }
        }

        internal static void Call(Component c, string method)
        {
            if (c.destroyed) return;
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try
                {
                    var r = m.Invoke(c, null);
                    if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
                }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
                return;
            }
        }

        /// <summary>A component added to a live object: Awake, then OnEnable when active.</summary>
        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb) || !c.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabledField && !mb.destroyed) { Call(mb, "OnEnable"); toStart.Add(mb); }
        }

        /// <summary>Runs Awake (first time) and OnEnable for every component under an object that became active.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            var all = go.transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in all)
            {
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                if (mb.enabledField && mb.gameObject.activeInHierarchy) Enable(mb);
            }
        }

        /// <summary>Runs OnDisable for every component under an object that became inactive, but for those already inactive below it.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (var mb in WasActive(go.transform).SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList())
                if (mb.awoken && mb.enabledField) Disable(mb);
        }

        static IEnumerable<Transform> WasActive(Transform t) =>
            new[] { t }.Concat(Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf).SelectMany(WasActive));

        internal static void Enable(Behaviour b)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            Call(mb, "OnEnable");
            if (!mb.started && !toStart.Contains(mb)) toStart.Add(mb);
        }

        internal static void Disable(Behaviour b)
        {
            if (!(b is MonoBehaviour mb)) return;
            Call(mb, "OnDisable");
            // Coroutines stop here even when only enabled is set to false, unlike Unity, where
            // they keep running on a disabled component and stop only when its GameObject is
            // deactivated or it is destroyed.
            coroutines.RemoveAll(c => c.owner == mb);
        }

        /// <summary>Calls OnAfterDeserialize on every component under a view that was loaded or copied, once its fields are set.</summary>
        internal static void AfterLoad(GameObject go)
        {
            foreach (var c in go.transform.SelfAndDescendants().SelectMany(t => t.gameObject.components).ToList())
                if (c is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
        }

        internal static void ScheduleDestroy(Object obj, float delay) => destroys.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                // Every OnDestroy runs before any component goes, so each still reaches the others.
                var all = go.transform.SelfAndDescendants().Reverse().SelectMany(t => t.gameObject.components).ToList();
                var enabled = all.OfType<MonoBehaviour>().Where(mb => mb.isActiveAndEnabled).ToHashSet();
                foreach (var c in all)
                    if (c is MonoBehaviour mb && !go.isAsset)
                    {
                        if (enabled.Contains(mb) && mb.awoken) Call(mb, "OnDisable");
                        if (mb.awoken) Call(mb, "OnDestroy");
                    }
                foreach (var c in all) Forget(c);
                foreach (var t in go.transform.SelfAndDescendants().ToList()) t.gameObject.destroyed = true;
                if (go.transform.parent != null) { go.transform.SetParent(null, false); Roots.Remove(go); }
                else Roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                Forget(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                toStart.Remove(mb);
                invokes.RemoveAll(i => i.target == mb);
                coroutines.RemoveAll(co => co.owner == mb);
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat) =>
            invokes.Add(new Invocation { target = mb, method = method, at = Time.time + delay, repeat = repeat });
        internal static void CancelInvokes(MonoBehaviour mb, string method) =>
            invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) =>
            invokes.Any(i => i.target == mb && (method == null || i.method == method));

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var co = new Coroutine(routine, mb);
            if (!Advance(co)) return co.Finish();
            coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour mb, Coroutine co, IEnumerator routine) =>
            coroutines.RemoveAll(c => c.owner == mb && (co == null && routine == null || c == co || c.routine == routine));

        static Coroutine Finish(this Coroutine co) { co.done = true; return co; }

        /// <summary>Moves a coroutine on to its next yield; false when it has ended.</summary>
        static bool Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) return false;
            }
            catch (Exception ex) { Debug.LogException(ex); return false; }
            var y = co.routine.Current;
            co.current = y is IEnumerator inner ? StartCoroutine(co.owner, inner) : y;
            if (y is WaitForSeconds w) w.until = Time.time + w.seconds;
            if (y is WaitForSecondsRealtime wr) wr.until = Time.unscaledTime + wr.seconds;
            return true;
        }

        static bool Ready(object y, bool endOfFrame)
        {
            switch (y)
            {
                case null: return !endOfFrame;
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds w: return !endOfFrame && Time.time >= w.until - 1e-4f;
                case WaitForSecondsRealtime wr: return !endOfFrame && Time.unscaledTime >= wr.until - 1e-4f;
                case Coroutine c: return !endOfFrame && (c.done || !coroutines.Contains(c));
                case CustomYieldInstruction cy: return !endOfFrame && !cy.keepWaiting;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (!coroutines.Contains(co) || !Ready(co.current, endOfFrame)) continue;
                if (!Advance(co)) { coroutines.Remove(co); co.done = true; }
            }
        }
    }
}
