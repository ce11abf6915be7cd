// Stand-in for DOTween's tween types (DG.Tweening): Tween, Tweener and Sequence, the callback and
// getter/setter delegates, and the Ease, PathType and PathMode settings. A tween runs on game time
// (DOTween's frame hook): it captures its start value when it starts, sets a linearly
// interpolated value each frame, and reaches its end value when its duration has passed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Kept as a setting; values are interpolated linearly whatever the ease.</summary>
    public enum Ease { Unset, Linear, InCirc, OutBack, InOutBack }

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Ignore, Full3D }

    public abstract class Tween
    {
        internal const float Epsilon = 1e-4f;

        internal object id, target;
        internal float duration;
        internal Ease ease = Ease.Unset;
        internal TweenCallback onStart, onComplete, onKill;
        internal bool started, completed, killed;
        internal float elapsed;
        /// <summary>The sequence this tween was added to; null for a tween that runs on its own.</summary>
        internal Sequence owner;
        internal readonly int createdFrame = Time.frameCount;

        protected Tween() { DOTween.Add(this); }

        /// <summary>True when the target is a Unity object that has been destroyed.</summary>
        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        /// <summary>Moves the tween on by dt seconds; a tween on its own is killed once complete.</summary>
        internal void Advance(float dt)
        {
            elapsed += dt;
            Goto(elapsed);
            if (completed && owner == null) Kill(false);
        }

        /// <summary>Sets the tween to the given time since its start, starting and completing it as that time requires.</summary>
        internal void Goto(float time)
        {
            if (killed || completed) return;
            elapsed = time;
            if (!started)
            {
                started = true;
                Startup();
                Call(onStart);
            }
            bool done = time >= duration - Epsilon;
            Render(done ? duration : time);
            if (!done) return;
            completed = true;
            Call(onComplete);
        }

        /// <summary>Stops the tween, first taking it to its end when complete is true, and fires OnKill.</summary>
        internal void Kill(bool complete)
        {
            if (killed) return;
            if (complete && !completed) Goto(duration);
            killed = true;
            DOTween.Remove(this);
            KillParts();
            Call(onKill);
        }

        protected abstract void Startup();
        protected abstract void Render(float time);
        protected virtual void KillParts() { }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>A tween of one value: startup reads the start value and returns the setter for a 0..1 position.</summary>
    public class Tweener : Tween
    {
        readonly Func<Action<float>> startup;
        Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
        }

        protected override void Startup()
        {
            if (!TargetDestroyed) apply = startup();
        }

        protected override void Render(float time)
        {
            if (apply == null || TargetDestroyed) return;
            apply(duration <= 0 ? 1 : Mathf.Clamp01(time / duration));
        }
    }

    /// <summary>Tweens, intervals and callbacks laid out on one timeline; complete when its last part is.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Part
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Part> parts = new List<Part>();
        /// <summary>Where the last added tween starts; Join puts the next one there too.</summary>
        float lastStart;

        internal Sequence() { }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.owner = this;
                DOTween.Remove(tween);
                lastStart = at;
                duration = Math.Max(duration, at + tween.duration);
            }
            else duration = Math.Max(duration, at);
            parts.Add(new Part { at = at, tween = tween, callback = callback });
        }

        internal float LastStart => lastStart;

        internal void ExtendBy(float interval) => duration += interval;

        protected override void Startup() { }

        protected override void Render(float time)
        {
            foreach (var part in parts.OrderBy(p => p.at).ToList())
            {
                if (time < part.at - Epsilon) continue;
                if (part.tween != null) part.tween.Goto(time - part.at);
                else if (!part.fired) { part.fired = true; Call(part.callback); }
            }
        }

        protected override void KillParts()
        {
            foreach (var part in parts)
                if (part.tween != null) part.tween.Kill(false);
        }
    }
}
