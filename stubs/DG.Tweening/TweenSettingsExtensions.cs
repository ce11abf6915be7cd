// Stand-in for DOTween's TweenSettingsExtensions (DG.Tweening): id, ease and callback settings on
// any tween, and the Sequence builders Append, Join, AppendCallback and AppendInterval.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>An id that DOTween.Kill can find the tween by.</summary>
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>Called once, when the tween starts playing.</summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        /// <summary>Called when the tween reaches its end (also when killed with complete).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>Called when the tween is killed, by Kill or after it completes.</summary>
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        /// <summary>Adds the tween at the sequence's end.</summary>
        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t, null); return s; }
        /// <summary>Adds the tween at the start of the last tween added, so the two run together.</summary>
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.LastStart, t, null); return s; }
        /// <summary>Calls the callback when the sequence reaches its current end.</summary>
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.duration, null, callback); return s; }
        /// <summary>Lengthens the sequence by an empty interval.</summary>
        public static Sequence AppendInterval(this Sequence s, float interval) { s.ExtendBy(interval); return s; }
    }
}
