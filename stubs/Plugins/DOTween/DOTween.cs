// Stand-in for the DOTween tweening asset: the DOTween entry point, enums, TweenParams and the player-loop driver.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutQuart, OutQuint, InOutQuint, InOutCirc, OutBack }

    public enum LoopType { Restart, Yoyo }

    public enum UpdateType { Normal }

    public static class DOTween
    {
        /// <summary>Read when a tween is created: true makes it run on unscaled time.</summary>
        public static bool defaultTimeScaleIndependent;

        /// <summary>Top-level live tweens; nested ones belong to their sequence.</summary>
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        static DOTween()
        {
            StandIn.Engine.OnReset += () => tweens.Clear();
        }

        public static void Init()
        {
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return To(getter, setter, endValue, duration, Vector3.LerpUnclamped, null);
        }

        public static Tweener To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration)
        {
            return To(getter, setter, endValue, duration, Vector2.LerpUnclamped, null);
        }

        /// <summary>The start value is read when the tween first renders (after its delay); lerp maps (start, end, eased 0..1) to a value.</summary>
        internal static Tweener To<T>(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, object target)
        {
            Tweener t = new Tweener();
            t.duration = duration;
            t.target = target;
            t.setup = () =>
            {
                T start = getter();
                return p => setter(lerp(start, endValue, p));
            };
            return Add(t);
        }

        static T Add<T>(T t) where T : Tween
        {
            t.timeScaleIndependent = defaultTimeScaleIndependent;
            tweens.Add(t);
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            return t;
        }

        /// <summary>Kills (or completes) the top-level tweens registered on target; returns their number.</summary>
        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && ReferenceEquals(t.target, target))
                {
                    n++;
                    t.Kill(complete);
                }
            }
            return n;
        }
    }

    public class TweenParams
    {
        internal int loops = 1;
        internal LoopType loopType;

        public TweenParams SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            this.loops = loops == 0 ? 1 : loops;
            this.loopType = loopType;
            return this;
        }
    }

    /// <summary>The hidden driver: advances every live tween once per frame.</summary>
    sealed class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            foreach (Tween t in DOTween.tweens.ToArray())
            {
                if (t.active)
                {
                    t.Advance(t.timeScaleIndependent ? Time.unscaledDeltaTime : Time.deltaTime);
                }
            }
        }
    }
}
