// Replacement for DOTween (DG.Tweening): own code written from the game's calls. The DO* shortcuts and the chained settings.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return new Tweener(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return new Tweener(t, () => t.position, v => t.position = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Float(t, () => t.localPosition.y, y =>
            {
                Vector3 p = t.localPosition;
                p.y = y;
                t.localPosition = p;
            }, endValue, duration);
        }

        // Fast takes the shortest way to the given angles; LocalAxisAdd adds them to the start.
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
        {
            Tweener tw = new Tweener(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration);
            tw.relative = mode == RotateMode.LocalAxisAdd;
            tw.shortestAngles = mode == RotateMode.Fast;
            return tw;
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
        {
            return Float(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration)
        {
            return new Tweener(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return Float(g, () => g.alpha, a => g.alpha = a, endValue, duration);
        }

        // Image and TMP_Text: the colour's alpha.
        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return Float(g, () => g.color.a, a =>
            {
                Color c = g.color;
                c.a = a;
                g.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFieldOfView(this Camera c, float endValue, float duration)
        {
            return Float(c, () => c.fieldOfView, f => c.fieldOfView = f, endValue, duration);
        }

        private static Tweener Float(object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(get(), 0, 0), v => set(v.x), new Vector3(endValue, 0, 0), duration);
        }
    }

    public static class TweenExtensions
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

        // -1 loops forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        // true: plays on unscaled time (on while the game is paused).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Starts at the given value and goes to the value the target has when the delay ends.
        public static Tweener From(this Tweener t)
        {
            t.isFrom = true;
            return t;
        }

        // Stops the tween for good, without OnComplete; nothing on a null tween.
        public static void Kill(this Tween t)
        {
            if (t != null)
            {
                t.killed = true;
            }
        }
    }
}
