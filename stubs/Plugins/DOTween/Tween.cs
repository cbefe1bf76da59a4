// Stand-in for the DOTween tweening asset: Tween, Tweener, Sequence, easing and the settings chain.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float easeOvershootOrAmplitude = 1.70158f;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, started, completed, timeScaleIndependent;
        internal object target;
        internal Sequence parent;
        internal TweenCallback onComplete, onKill;

        /// <summary>Length of one loop.</summary>
        internal virtual float Duration { get { return duration; } }

        /// <summary>Time a nested tween takes inside its sequence (endless loops count once).</summary>
        internal float FullDuration { get { return delay + Duration * Math.Max(loops, 1); } }

        internal void Advance(float dt)
        {
            // A shortcut tween dies with its target object.
            if (target is UnityEngine.Object o && o == null)
            {
                Kill();
                return;
            }
            elapsed += dt;
            float t = elapsed - delay;
            if (t < 0f)
            {
                return;
            }
            if (loops >= 0 && t >= Duration * loops)
            {
                Complete();
                return;
            }
            Goto(t);
        }

        /// <summary>Renders the state at time t past the delay, loops included.</summary>
        internal void Goto(float t)
        {
            float d = Duration;
            int loop = d > 0f ? (int)(t / d) : 0;
            float local = d > 0f ? t - loop * d : 0f;
            if (loops >= 0 && loop >= loops)
            {
                loop = loops - 1;
                local = d;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                local = d - local;
            }
            started = true;
            Apply(Evaluate(d > 0f ? local / d : 1f));
        }

        /// <summary>Driven by a sequence: t is the time since the tween's insert point.</summary>
        internal void Seek(float t)
        {
            float full = Duration * Math.Max(loops, 1);
            t = Math.Min(t - delay, full);
            if (t < 0f)
            {
                if (!started)
                {
                    return;
                }
                t = 0f;
            }
            Goto(t);
            if (t >= full && !completed)
            {
                completed = true;
                onComplete?.Invoke();
            }
        }

        internal abstract void Apply(float easedPosition);

        float Evaluate(float t)
        {
            float s = easeOvershootOrAmplitude;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutQuart:
                    return 1f - MathF.Pow(1f - t, 4f);
                case Ease.OutQuint:
                    return 1f - MathF.Pow(1f - t, 5f);
                case Ease.InOutQuint:
                    return t < 0.5f ? 16f * MathF.Pow(t, 5f) : 1f - MathF.Pow(2f - 2f * t, 5f) / 2f;
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f : (MathF.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
                case Ease.OutBack:
                    t -= 1f;
                    return 1f + t * t * ((s + 1f) * t + s);
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }

        /// <summary>Stops where it is and fires OnKill; with complete, jumps to the end first. Nested tweens are run by their sequence.</summary>
        public void Kill(bool complete = false)
        {
            if (!active || parent != null)
            {
                return;
            }
            if (complete)
            {
                Complete();
                return;
            }
            active = false;
            DOTween.tweens.Remove(this);
            onKill?.Invoke();
        }

        /// <summary>Jumps to the end (an endless tween: the end of a loop), fires OnComplete, then is killed.</summary>
        public void Complete()
        {
            if (!active || parent != null)
            {
                return;
            }
            Goto(loops >= 0 ? Duration * loops : Duration);
            completed = true;
            onComplete?.Invoke();
            Kill();
        }
    }

    public sealed class Tweener : Tween
    {
        internal Func<Action<float>> setup;
        Action<float> apply;

        internal override void Apply(float easedPosition)
        {
            if (apply == null)
            {
                apply = setup();
            }
            apply(easedPosition);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        float length;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal override float Duration { get { return length; } }

        public Sequence Append(Tween t)
        {
            return Insert(length, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.tweens.Remove(t);
            t.parent = this;
            int i = items.Count;
            while (i > 0 && items[i - 1].Key > atPosition)
            {
                i--;
            }
            items.Insert(i, new KeyValuePair<float, Tween>(atPosition, t));
            length = Math.Max(length, atPosition + t.FullDuration);
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i] = new KeyValuePair<float, Tween>(items[i].Key + interval, items[i].Value);
            }
            length += interval;
            return this;
        }

        internal override void Apply(float easedPosition)
        {
            float pos = easedPosition * length;
            // Not-yet-reached tweens first, latest first, so earlier ones win when going back;
            // then the reached ones in order, so later ones win going forward.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].Key > pos)
                {
                    items[i].Value.Seek(pos - items[i].Key);
                }
            }
            foreach (KeyValuePair<float, Tween> item in items)
            {
                if (item.Key <= pos)
                {
                    item.Value.Seek(pos - item.Key);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>-1 loops forever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            t.timeScaleIndependent = isIndependentUpdate;
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            // Only the loop settings are copied, which is all this stub's TweenParams holds;
            // DOTween's SetAs also carries over the other settings a TweenParams can hold, such as
            // ease, delay and callbacks.
            t.loops = tweenParams.loops;
            t.loopType = tweenParams.loopType;
            return t;
        }
    }
}
