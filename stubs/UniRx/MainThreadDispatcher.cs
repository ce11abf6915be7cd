// Stand-in for UniRx's MainThreadDispatcher (UniRx): Post and micro coroutines run in the engine's
// frame hook, and the game-time scheduler that UniRx timers here run on is advanced there to
// Time.time, so a timer fires after its game seconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using UnityEngine;

namespace UniRx
{
    public static class MainThreadDispatcher
    {
        /// <summary>Scheduler time zero is game time zero.</summary>
        static readonly DateTimeOffset origin = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        static HistoricalScheduler scheduler = new HistoricalScheduler(origin);
        static readonly List<(Action<object> action, object state)> posted = new List<(Action<object>, object)>();
        static readonly List<IEnumerator> microCoroutines = new List<IEnumerator>();

        static MainThreadDispatcher()
        {
            Engine.FrameHooks.Add(Update);
            Engine.ResetHooks.Add(Reset);
        }

        /// <summary>The game-time scheduler (advanced once a frame to Time.time).</summary>
        internal static IScheduler Scheduler => scheduler;

        /// <summary>The scheduler time of the given game seconds from now.</summary>
        internal static DateTimeOffset GameTimeIn(TimeSpan delay) => origin + TimeSpan.FromSeconds(Time.time) + delay;

        /// <summary>Runs the action with state in the next frame hook (from any thread).</summary>
        public static void Post(Action<object> action, object state)
        {
            lock (posted) posted.Add((action, state));
        }

        /// <summary>Steps the coroutine once a frame until it ends; what it yields is ignored.</summary>
        public static void StartUpdateMicroCoroutine(IEnumerator routine)
        {
            if (routine != null) microCoroutines.Add(routine);
        }

        static void Reset()
        {
            scheduler = new HistoricalScheduler(origin);
            lock (posted) posted.Clear();
            microCoroutines.Clear();
        }

        static void Update()
        {
            var target = GameTimeIn(TimeSpan.FromSeconds(1e-4));
            for (int tries = 0; tries < 1000; tries++)
            {
                try { if (target > scheduler.Now) scheduler.AdvanceTo(target); break; }
                catch (Exception e) { Debug.LogException(e); scheduler.Stop(); }
            }

            List<(Action<object> action, object state)> due;
            lock (posted) { due = posted.ToList(); posted.Clear(); }
            foreach (var p in due)
            {
                try { p.action(p.state); }
                catch (Exception e) { Debug.LogException(e); }
            }

            foreach (var routine in microCoroutines.ToList())
            {
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (!more) microCoroutines.Remove(routine);
            }
        }
    }
}
