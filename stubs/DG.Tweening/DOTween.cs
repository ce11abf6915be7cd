// Stand-in for DOTween's DOTween class (DG.Tweening): the live tweens, advanced once a frame by the
// engine's frame hook by Time.deltaTime, Sequence and To factories, and Kill / TweensByTarget by
// target or id.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>Tweens and sequences that run on their own (not inside a sequence), in creation order.</summary>
        static readonly List<Tween> live = new List<Tween>();

        static DOTween()
        {
            Engine.FrameHooks.Add(Update);
            Engine.ResetHooks.Add(live.Clear);
        }

        internal static void Add(Tween t) => live.Add(t);
        internal static void Remove(Tween t) => live.Remove(t);

        /// <summary>One frame: a tween made during this frame starts now, the others move on by deltaTime.
        /// A tween whose target object was destroyed is dropped without callbacks.</summary>
        static void Update()
        {
            foreach (var t in live.ToList())
            {
                if (t.killed || t.owner != null || !live.Contains(t)) continue;
                if (t.TargetDestroyed) { t.killed = true; live.Remove(t); continue; }
                t.Advance(t.createdFrame == Time.frameCount ? 0 : Time.deltaTime);
            }
        }

        public static Sequence Sequence() => new Sequence();

        /// <summary>Tweens a string: the end value's characters replace the start value's from the left.</summary>
        public static Tweener To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration) =>
            new Tweener(null, duration, () =>
            {
                string from = getter() ?? "", to = endValue ?? "";
                return t =>
                {
                    if (t >= 1) { setter(to); return; }
                    int n = (int)(to.Length * t);
                    setter(to.Substring(0, n) + (from.Length > n ? from.Substring(n) : ""));
                };
            });

        /// <summary>Kills every running tween whose id or target is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = live.Where(t => Matches(t.id, targetOrId) || Matches(t.target, targetOrId)).ToList();
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }

        /// <summary>The running tweens whose target is the given object.</summary>
        public static List<Tween> TweensByTarget(object target) => live.Where(t => !t.killed && Matches(t.target, target)).ToList();

        static bool Matches(object a, object key) => a != null && key != null && (ReferenceEquals(a, key) || a.Equals(key));
    }
}
