// Stand-in for the DOTween plug-in (DG.Tweening): tweens that move their value in the frame loop and end there,
// never inside the call that made them. Only the members that the game's scripts call; every ease is linear.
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
        Linear
    }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float elapsed;
        internal bool unscaled;
        internal int bornFrame;
        internal Func<Action<float>> begin;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        internal static Tweener To(Component target, float duration, Func<Action<float>> begin)
        {
            var tween = new Tweener { target = target, duration = duration, begin = begin, bornFrame = Engine.frameCount };
            tweens.Add(tween);
            return tween;
        }

        internal static void Step()
        {
            foreach (Tween tween in tweens.Where(t => t.bornFrame < Engine.frameCount).ToList())
            {
                if (tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.apply = tween.apply ?? tween.begin();
                tween.elapsed += tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (tween.elapsed < tween.duration)
                {
                    tween.apply(tween.elapsed / tween.duration);
                    continue;
                }
                tween.apply(1);
                tweens.Remove(tween);
                try
                {
                    tween.onComplete?.Invoke();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                Vector3 from = target.position;
                return k => target.position = Vector3.Lerp(from, endValue, k);
            });
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                float from = target.position.x;
                return k => target.position = new Vector3(from + (endValue - from) * k, target.position.y, target.position.z);
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                float from = target.position.y;
                return k => target.position = new Vector3(target.position.x, from + (endValue - from) * k, target.position.z);
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return k => target.localScale = Vector3.Lerp(from, endValue, k);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                float from = target.color.a;
                return k => target.color.a = from + (endValue - from) * k;
            });
        }
    }
}
