// Stand-in for DOTween (DG.Tweening): tweens run on the engine's frames, linear (the ease is kept, not applied),
// land exactly on their end value and then call OnComplete. Only the DO* shortcuts the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InBounce,
        OutBounce,
        InOutQuad,
        OutQuad,
        OutBack,
    }

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal int loops = 1, loopsDone;
        internal bool started, killed;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal Func<Action<float>> begin;
        Action<float> apply;

        /// <summary>Moves time on; true once every loop has played.</summary>
        internal bool Advance(float dt)
        {
            elapsed += dt;
            while (true)
            {
                Apply(Math.Min(elapsed, duration));
                if (elapsed < duration) return false;
                if (loops != -1 && ++loopsDone >= loops)
                {
                    if (onComplete != null) onComplete();
                    return true;
                }
                Restart();
                elapsed -= duration;
                if (duration <= 0) return false;
            }
        }

        /// <summary>Sets the tween to a time in its loop; the start value is taken when it first plays.</summary>
        internal virtual void Apply(float time)
        {
            if (!started)
            {
                started = true;
                apply = begin();
            }
            apply(duration <= 0 ? 1 : Mathf.Clamp01(time / duration));
        }

        internal virtual void Restart() { started = false; }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }
        readonly List<Item> items = new List<Item>();

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Running.Remove(t);
            items.Add(new Item { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        internal override void Apply(float time)
        {
            foreach (var item in items.ToArray())
            {
                if (item.done || time < item.at) continue;
                if (item.callback != null)
                {
                    item.done = true;
                    item.callback();
                    continue;
                }
                item.tween.Apply(time - item.at);
                if (time - item.at >= item.tween.duration)
                {
                    item.done = true;
                    if (item.tween.onComplete != null) item.tween.onComplete();
                }
            }
        }

        internal override void Restart()
        {
            foreach (var item in items)
            {
                item.done = false;
                if (item.tween != null) item.tween.Restart();
            }
        }
    }

    public static class DOTween
    {
        class State
        {
            public readonly List<Tween> tweens = new List<Tween>();
        }
        static State state;

        internal static List<Tween> Running { get { return (state ?? (state = new State())).tweens; } }

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static T Add<T>(T t) where T : Tween
        {
            Running.Add(t);
            return t;
        }

        /// <summary>Called by the engine stand-in once a frame.</summary>
        internal static void Step(float dt)
        {
            foreach (var t in Running.ToArray())
                if (!t.killed && t.Advance(dt)) Running.Remove(t);
        }

        internal static void KillTarget(object target)
        {
            foreach (var t in Running.Where(x => x.target == target).ToArray()) t.Kill();
        }
    }

    /// <summary>Calls on a tween; each does nothing on a null tween.</summary>
    public static class TweenExtensions
    {
        /// <summary>
        /// The complete argument is ignored: the tween stops where it is and OnComplete never runs.
        /// DOTween's Kill(true) first sends the tween to its end and fires OnComplete.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            t.killed = true;
            DOTween.Running.Remove(t);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Func<Action<float>> begin)
        {
            return DOTween.Add(new Tweener { target = target, duration = duration, begin = begin });
        }

        /// <summary>
        /// As with Kill, complete is ignored. DOTween's DOKill(true) completes the target's tweens
        /// before killing them, but this stub only kills them.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false) { DOTween.KillTarget(target); }

        static Tweener To(object target, float duration, Func<float> get, Action<float> set, float endValue)
        {
            return To(target, duration, () =>
            {
                float from = get();
                return f => set(Mathf.Lerp(from, endValue, f));
            });
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return To(t, duration, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () =>
            {
                var from = t.localScale;
                return f => t.localScale = Vector3.Lerp(from, endValue, f);
            });
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return To(t, duration, () => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), endValue);
        }

        /// <summary>Turns the short way round, as DOTween's default rotate mode does.</summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () =>
            {
                // Only z turns here. The x and y of endValue are dropped and both axes are set to
                // 0, whereas DOTween rotates all three axes toward endValue.
                float from = t.localEulerAngles.z, to = from + Mathf.DeltaAngle(from, endValue.z);
                return f => t.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(from, to, f));
            });
        }

        /// <summary>
        /// The snapping argument is ignored here and in DOAnchorPosY, so values stay fractional.
        /// DOTween rounds the tweened value to whole numbers when snapping is true.
        /// </summary>
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue);
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return To(g, duration, () => g.alpha, a => g.alpha = a, endValue);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return To(g, duration, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), endValue);
        }

        public static Tweener DOFade(this Material m, float endValue, float duration)
        {
            return To(m, duration, () => m.color.a, a => m.color = new Color(m.color.r, m.color.g, m.color.b, a), endValue);
        }
    }
}
