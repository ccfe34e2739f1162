// Stand-in for DOTween (DG.Tweening): tweens and sequences advanced on the engine's frame clock with DOTween's easing, delays, loops and callbacks.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these eases exist here, a small part of DOTween's Ease list.
    /// </summary>
    public enum Ease { Unset, Linear, OutQuad, InCubic, OutCubic, OutQuart, OutBack, InOutBounce }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, started, completed, sequenced;
        internal TweenCallback onStart, onComplete;

        internal Tween() => DOTween.tweens.Add(this);

        internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal virtual bool Dead => target is UnityEngine.Object o && o == null;
        internal abstract void Startup();
        internal abstract void Apply(int loop, float position);

        // Puts the tween at time t (delay excluded; float sums get 0.1 ms slack), firing OnStart and OnComplete as it passes them.
        internal void Goto(float t)
        {
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
            }
            var end = t >= Full - 1e-4f;
            var loop = end || duration <= 0 ? Math.Max(loops - 1, 0) : (int)(t / duration);
            var pos = end || duration <= 0 ? duration : t - loop * duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) pos = duration - pos;
            Apply(loop, pos);
            if (end && !completed)
            {
                completed = true;
                onComplete?.Invoke();
            }
        }

        internal void Step(float dt)
        {
            if (delay > 0)
            {
                var used = Math.Min(delay, dt);
                (delay, dt) = (delay - used, dt - used);
                if (delay > 0) return;
            }
            elapsed += dt;
            Goto(elapsed);
            if (completed) active = false;
        }
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> set;

        internal Tweener(object target, float duration, Action startup, Action<float> set)
        {
            (this.target, this.duration, this.startup, this.set) = (target, duration, startup, set);
        }

        internal override void Startup() => startup();
        internal override void Apply(int loop, float position) => set(Evaluate(ease, duration > 0 ? position / duration : 1));

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1; return t * t * t + 1;
                case Ease.OutQuart: t -= 1; return 1 - t * t * t * t;
                case Ease.OutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
                case Ease.InOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) * 0.5f : Bounce(2 * t - 1) * 0.5f + 0.5f;
                default: return -t * (t - 2);
            }
        }

        static float Bounce(float t)
        {
            const float k = 7.5625f, d = 2.75f;
            if (t < 1 / d) return k * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(Tween tween, float at)> items = new();
        int lastLoop;

        internal Sequence() { }

        internal void Insert(Tween t, float at)
        {
            DOTween.tweens.Remove(t);
            t.sequenced = true;
            at += t.delay;
            t.delay = 0;
            items.Add((t, at));
            duration = Math.Max(duration, at + t.Full);
        }

        // Moves every item later by the interval (PrependInterval).
        internal void Shift(float interval)
        {
            for (var i = 0; i < items.Count; i++) items[i] = (items[i].tween, items[i].at + interval);
            duration += interval;
        }

        internal override bool Dead => items.Exists(i => i.tween.Dead);
        internal override void Startup() { }

        /// <summary>
        /// The sequence's own ease is never applied: items are placed at the raw position, while
        /// DOTween eases a sequence's timeline when SetEase is called on it.
        /// </summary>
        internal override void Apply(int loop, float position)
        {
            if (loop != lastLoop)
            {
                lastLoop = loop;
                for (var i = items.Count - 1; i >= 0; i--)
                    if (items[i].tween.started)
                    {
                        items[i].tween.completed = false;
                        items[i].tween.Apply(0, 0);
                    }
            }
            foreach (var (t, at) in items)
                if (position >= at && !(t.completed && position - at >= t.Full)) t.Goto(position - at);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new();
        /// <summary>
        /// Shake offsets are drawn from this generator, seeded with 0 and reseeded on each engine
        /// reset, so every run shakes the same way; DOTween itself draws them from
        /// UnityEngine.Random.
        /// </summary>
        internal static System.Random random = new(0);

        static DOTween()
        {
            Engine.FrameTick += Update;
            Engine.OnReset += () => { tweens.Clear(); random = new System.Random(0); };
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var s = 0f;
            return new Tweener(null, duration, () => s = getter(), e => setter(s + (endValue - s) * e));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            var s = 0;
            return new Tweener(null, duration, () => s = getter(), e => setter((int)Math.Round(s + (endValue - s) * e)));
        }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.sequenced) continue;
                try
                {
                    if (t.Dead) t.active = false;
                    else if (t.playing) t.Step(Time.deltaTime);
                }
                catch (Exception e)
                {
                    t.active = false;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.active || t.sequenced);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>
        /// Returns the tween unchanged: nothing is pooled or reused here, while DOTween marks a
        /// recyclable tween for reuse after it is killed.
        /// </summary>
        public static T SetRecyclable<T>(this T t) where T : Tween => t;
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            (t.loops, t.loopType) = (loops < 0 ? -1 : Math.Max(loops, 1), loopType);
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(t, s.duration);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            s.Shift(interval);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active || t.sequenced) return;
            if (complete && t.loops >= 0)
            {
                t.delay = 0;
                t.Goto(t.Full);
            }
            t.active = false;
        }
    }
}
