// Stand-in for DOTween's shortcut extensions (DG.Tweening, with its UI module): DOScale,
// DOPunchScale, DOMove, DOPath, DOLocalPath, DOSizeDelta, DOFade, DOFillAmount and DOKill on the
// components the game tweens. Values move linearly from the value at the tween's start.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make(object target, float duration, Func<Action<float>> startup) => new Tweener(target, duration, startup);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Make(target, duration, () => { var from = target.localScale; return t => target.localScale = Vector3.LerpUnclamped(from, endValue, t); });

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>Scales out by punch and back: the scale reaches start + punch halfway and ends where it started.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Make(target, duration, () =>
            {
                var from = target.localScale;
                return t => target.localScale = t >= 1 ? from : from + punch * (t < 0.5f ? 2 * t : 2 - 2 * t);
            });

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Make(target, duration, () => { var from = target.position; return t => target.position = Snap(Vector3.LerpUnclamped(from, endValue, t), snapping); });

        /// <summary>Moves the world position from where it is through the waypoints.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            Make(target, duration, () =>
            {
                var points = new[] { target.position }.Concat(path).ToArray();
                return t => target.position = PointOnPath(points, pathType, t);
            });

        /// <summary>Moves the local position from where it is through the waypoints.</summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            Make(target, duration, () =>
            {
                var points = new[] { target.localPosition }.Concat(path).ToArray();
                return t => target.localPosition = PointOnPath(points, pathType, t);
            });

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Make(target, duration, () =>
            {
                var from = target.sizeDelta;
                return t => target.sizeDelta = Snap(Vector3.LerpUnclamped(from, endValue, t), snapping);
            });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Make(target, duration, () => { var from = target.alpha; return t => target.alpha = from + (endValue - from) * t; });

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            Make(target, duration, () =>
            {
                var from = target.color.a;
                return t => { var c = target.color; c.a = from + (endValue - from) * t; target.color = c; };
            });

        public static Tweener DOFade(this Text target, float endValue, float duration) =>
            Make(target, duration, () =>
            {
                var from = target.color.a;
                return t => { var c = target.color; c.a = from + (endValue - from) * t; target.color = c; };
            });

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Make(target, duration, () => { var from = target.fillAmount; return t => target.fillAmount = from + (endValue - from) * t; });

        /// <summary>Kills the running tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        static Vector3 Snap(Vector3 v, bool snapping) =>
            snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;

        /// <summary>The point at fraction t of the path's length, along straight segments or a Catmull-Rom curve through the points.</summary>
        static Vector3 PointOnPath(Vector3[] points, PathType type, float t)
        {
            int last = points.Length - 1;
            if (t >= 1 || last == 0) return points[last];
            var lengths = new float[last];
            for (int i = 0; i < last; i++) lengths[i] = (points[i + 1] - points[i]).magnitude;
            float total = lengths.Sum();
            if (total <= 0) return points[last];
            float distance = Mathf.Clamp01(t) * total;
            int seg = 0;
            while (seg < last - 1 && distance > lengths[seg]) distance -= lengths[seg++];
            float u = lengths[seg] > 0 ? Mathf.Clamp01(distance / lengths[seg]) : 1;
            if (type == PathType.Linear) return Vector3.LerpUnclamped(points[seg], points[seg + 1], u);
            Vector3 p0 = points[Math.Max(seg - 1, 0)], p1 = points[seg], p2 = points[seg + 1], p3 = points[Math.Min(seg + 2, last)];
            float u2 = u * u, u3 = u2 * u;
            return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * u2 + (3 * p1 - p0 - 3 * p2 + p3) * u3);
        }
    }
}
