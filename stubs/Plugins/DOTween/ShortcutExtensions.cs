// Stand-in for the DOTween tweening asset: the shortcut extension methods on engine objects.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random shakeRandom = new System.Random(1);

        static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped, target);
        }

        /// <summary>snapping: callers pass false; values are not rounded.</summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration, Lerp, target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored in this stub, unlike DOTween, where true rounds the
            // tweened values to whole numbers.
            return DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration, Vector3.LerpUnclamped, target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            // Here too snapping is ignored, where DOTween would round the values to whole numbers
            // when it is true.
            return DOTween.To(() => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, Lerp, target);
        }

        /// <summary>Interpolates the Euler angles, so (0, 0, 360) from zero is one full turn.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, Vector3.LerpUnclamped, target);
        }

        /// <summary>Swings vibrato + 1 half-waves past the start (the back swings scaled by elasticity), dying out to the start value.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return DOTween.To(() => target.localScale, v => target.localScale = v, punch, duration, (start, amount, p) =>
            {
                float s = MathF.Sin(p * MathF.PI * (vibrato + 1));
                return start + amount * ((s < 0f ? s * elasticity : s) * (1f - p));
            }, target);
        }

        /// <summary>Rocks the local rotation about one random axis, vibrato times, dying out to the start rotation.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f)
        {
            // The randomness argument is ignored in this stub, and one axis is drawn per call from
            // a generator seeded with 1, so runs repeat exactly; DOTween varies each shake's
            // direction by randomness.
            Vector3 axis = new Vector3((float)shakeRandom.NextDouble() - 0.5f, (float)shakeRandom.NextDouble() - 0.5f, (float)shakeRandom.NextDouble() - 0.5f).normalized;
            return DOTween.To(() => target.localRotation, q => target.localRotation = q, Quaternion.identity, duration, (start, unused, p) =>
                start * Quaternion.Euler(axis * (strength * MathF.Sin(p * MathF.PI * 2f * vibrato) * (1f - p))), target);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration, Lerp, target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.To(() => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, Lerp, target);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped, target);
        }

        /// <summary>Kills the tweens started by shortcuts on target (completing them first if asked); returns their number.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }

        public static int DOComplete(this Component target)
        {
            return DOTween.KillTarget(target, true);
        }
    }
}
