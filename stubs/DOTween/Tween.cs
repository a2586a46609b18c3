// Replacement for the DOTween library's core (DG.Tweening: Tween, Tweener, Sequence, DOTween, Ease), working:
// tweens advance once per engine frame (scaled time, or unscaled with SetUpdate(true)), ease, complete and die.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Runs tweens on engine frames. On each frame, DOTween advances every active, playing
    /// top-level tween it has registered, by scaled or unscaled delta time. It drops any tween
    /// whose Unity target was destroyed and removes killed or nested ones from its list. A tween
    /// captures its start values on its first advance and applies an eased fraction until its
    /// duration is reached. It then completes once, fires OnComplete and is killed. A Sequence owns
    /// the tweens inserted into it, ordered by start time, and drives them from its own eased time
    /// instead of DOTween advancing them.
    /// </summary>
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);

    /// <summary>
    /// Only these eases exist here, far fewer than DOTween offers; Evaluate treats Unset, like
    /// OutQuad, by its default branch.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        OutQuint,
        OutElastic
    }

    /// <summary>
    /// Base of every tween: a timeline of <see cref="duration"/> seconds played once, then completed and killed.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float position;
        internal bool isUnscaled;
        internal bool isActive = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool started;
        internal Sequence parent;
        internal Ease ease = Ease.OutQuad;
        internal float amplitude = 1.70158f;
        internal float period;
        internal TweenCallback onComplete;

        /// <summary>Captures the start values; runs once, when the tween is first reached.</summary>
        internal abstract void Startup();

        /// <summary>Sets the animated values for the time <paramref name="time"/> (0..duration).</summary>
        internal abstract void Apply(float time);

        /// <summary>Rewinds to the start values (used by Restart).</summary>
        internal virtual void Rewind()
        {
            if (started)
            {
                Apply(0f);
            }
            position = 0f;
            isComplete = false;
        }

        internal bool TargetDestroyed
        {
            get
            {
                UnityEngine.Object unityTarget = target as UnityEngine.Object;
                return !ReferenceEquals(unityTarget, null) && unityTarget == null;
            }
        }

        internal float EasedTime(float time)
        {
            if (duration <= 0f)
            {
                return time;
            }
            return DOTween.Evaluate(ease, time, duration, amplitude, period) * duration;
        }

        /// <summary>Jumps to the end, applying the end values, and fires OnComplete once.</summary>
        internal void DoComplete()
        {
            if (isComplete)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            position = duration;
            Apply(duration);
            isComplete = true;
            isPlaying = false;
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>Advances a top-level tween by <paramref name="deltaTime"/>; completes and kills it at the end.</summary>
        internal void Advance(float deltaTime)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            position = Math.Min(position + deltaTime, duration);
            if (position >= duration)
            {
                DoComplete();
                isActive = false;
            }
            else
            {
                Apply(position);
            }
        }

        public void Kill(bool complete = false)
        {
            if (!isActive || parent != null)
            {
                return;
            }
            if (complete)
            {
                DoComplete();
            }
            isActive = false;
            isPlaying = false;
        }

        public bool IsPlaying()
        {
            return isActive && isPlaying && !isComplete;
        }

        /// <summary>
        /// Tweens here have no delay, so includeDelay has no effect, while in DOTween it chooses
        /// whether the delay is replayed.
        /// </summary>
        public void Restart(bool includeDelay = true)
        {
            if (!isActive || parent != null)
            {
                return;
            }
            Rewind();
            isPlaying = true;
        }
    }

    /// <summary>A tween of one value from its value at start to an end value.</summary>
    public class Tweener : Tween
    {
        private readonly Func<Action<float>> build;
        private Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> build)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.build = build;
        }

        internal override void Startup()
        {
            apply = build();
        }

        internal override void Apply(float time)
        {
            float fraction = duration > 0f ? EasedTime(time) / duration : 1f;
            apply(fraction);
        }
    }

    /// <summary>A timeline of nested tweens, each placed at a start time.</summary>
    public class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();
        private readonly List<float> starts = new List<float>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence AppendInterval(float interval)
        {
            if (CanAdd())
            {
                duration += Math.Max(0f, interval);
            }
            return this;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            // Like the library (which logs only errors by default), a killed or started sequence, or a tween
            // that is killed, started or nested already, is left as it is: the tween then plays on its own.
            if (!CanAdd() || t == null || !t.isActive || t.parent != null || t.started || t == this)
            {
                return this;
            }
            t.parent = this;
            int index = starts.Count;
            while (index > 0 && starts[index - 1] > atPosition)
            {
                index--;
            }
            children.Insert(index, t);
            starts.Insert(index, atPosition);
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        private bool CanAdd()
        {
            return isActive && !started && parent == null;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float time)
        {
            float local = EasedTime(time);
            for (int i = 0; i < children.Count; i++)
            {
                Tween child = children[i];
                if (child.isComplete || local < starts[i] || child.TargetDestroyed)
                {
                    continue;
                }
                if (!child.started)
                {
                    child.started = true;
                    child.Startup();
                }
                child.position = Math.Min(local - starts[i], child.duration);
                if (child.position >= child.duration)
                {
                    child.DoComplete();
                }
                else
                {
                    child.Apply(child.position);
                }
            }
        }

        internal override void Rewind()
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                if (!children[i].TargetDestroyed)
                {
                    children[i].Rewind();
                }
            }
            position = 0f;
            isComplete = false;
        }
    }

    /// <summary>Creates tweens and runs them on the engine's frames.</summary>
    public static class DOTween
    {
        private static readonly List<Tween> active = new List<Tween>();
        private static readonly System.Random shakeRandom = new System.Random(1234);

        static DOTween()
        {
            Engine.OnFrame += Update;
            Engine.OnReset += active.Clear;
        }

        internal static T Register<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        internal static float NextRandom()
        {
            return (float)shakeRandom.NextDouble();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Register(new Tweener(null, duration, () =>
            {
                float start = getter();
                return p => setter(start + (endValue - start) * p);
            }));
        }

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        private static void Update()
        {
            Tween[] snapshot = active.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                Tween t = snapshot[i];
                if (!t.isActive || t.parent != null || !t.isPlaying)
                {
                    continue;
                }
                if (t.TargetDestroyed)
                {
                    t.isActive = false;
                    continue;
                }
                try
                {
                    t.Advance(t.isUnscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween was killed after an error: " + e.Message);
                    t.isActive = false;
                }
            }
            active.RemoveAll(t => !t.isActive || t.parent != null);
        }

        /// <summary>Eased fraction (0..1, may overshoot) for the time <paramref name="time"/> of <paramref name="duration"/>.</summary>
        internal static float Evaluate(Ease ease, float time, float duration, float amplitude, float period)
        {
            float t = Mathf.Clamp01(time / duration);
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.OutQuint:
                    return 1f - Mathf.Pow(1f - t, 5f);
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f)
                    {
                        return t;
                    }
                    float p = period > 0f ? period / duration : 0.3f;
                    float a = amplitude;
                    float s;
                    if (a < 1f)
                    {
                        a = 1f;
                        s = p / 4f;
                    }
                    else
                    {
                        s = p / (2f * Mathf.PI) * Mathf.Asin(1f / a);
                    }
                    return a * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - s) * (2f * Mathf.PI) / p) + 1f;
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }
}
