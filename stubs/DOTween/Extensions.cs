// Stand-in for DOTween (outside library, not served by NuGet): chained settings, control methods and the DO* shortcuts src calls.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        /// <summary>overshoot: Back's overshoot or Elastic's amplitude.</summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t == null) return t;
            t.ease = ease;
            t.overshoot = overshoot;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started) t.delay = Math.Max(0f, delay);
            return t;
        }

        /// <summary>loops -1 is infinite (counted as one loop inside a sequence).</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.started) return t;
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>The end value is added to the start value read when the tween starts.</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && !t.started) t.isRelative = isRelative;
            return t;
        }

        /// <summary>true: runs on unscaled time (ignores Time.timeScale).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.unscaled = isIndependentUpdate;
            return t;
        }

        /// <summary>false keeps the tween after it completes, so that it can be restarted.</summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            // DOTween ignores SetAutoKill once the tween has started. This stub changes autoKill
            // at any time, and Finish reads it when the tween completes, so a late call still
            // decides whether the tween is killed.
            if (t != null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        /// <summary>Adds the tween at the end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            // DOTween logs an error and leaves a sequence unchanged once it has started. This
            // stub's Append and Insert add to a sequence at any time, placing the tween at the end
            // that Duration gives from the children present now.
            s?.Add(s.Duration(), t);
            return s;
        }

        /// <summary>Adds the tween at the given time of the sequence.</summary>
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s?.Add(atPosition, t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = false;
            return t;
        }

        /// <summary>Goes back to the start (the start values read the first time are kept) and plays.</summary>
        public static void Restart(this Tween t)
        {
            if (t != null && t.sequenceParent == null) t.Restart();
        }
    }

    public static class ShortcutExtensions
    {
        private static TweenerCore<Vector3, Vector3, VectorOptions> Vector(object target, Func<Vector3> read, Action<Vector3> write, Vector3 end, float duration) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(target, read, write, end, duration, Tweens.Lerp, Tweens.Add);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.position, v => target.position = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration) =>
            Vector(target, () => target.position, v =>
            {
                Vector3 p = target.position;
                p.y = v.y;
                target.position = p;
            }, new Vector3(0f, endValue, 0f), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Vector(target, () => target.localPosition, v =>
            {
                Vector3 p = target.localPosition;
                p.y = v.y;
                target.localPosition = p;
            }, new Vector3(0f, endValue, 0f), duration);

        /// <summary>Euler angles, the shortest way (or by the given angles when relative).</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration) =>
            new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                endValue, duration, Tweens.Lerp, Tweens.Add, Tweens.ShortestAngles);

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v),
                endValue, duration, Tweens.Lerp, Tweens.Add, Tweens.ShortestAngles);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration) =>
            Vector(target, () => target.localScale, v =>
            {
                Vector3 s = target.localScale;
                s.x = v.x;
                target.localScale = s;
            }, new Vector3(endValue, 0f, 0f), duration);

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(target, () => target.alpha, v => target.alpha = v, endValue, duration, Tweens.Lerp, Tweens.Add);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Alpha(target, () => target.color, c => target.color = c, endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            new TweenerCore<Color, Color, ColorOptions>(target, () => target.color, c => target.color = c, endValue, duration, Tweens.Lerp, Tweens.Add);

        /// <summary>Kills the running tweens whose target is this component; complete true sets their end first.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            int count = 0;
            foreach (var t in TweenManager.Active())
            {
                if (!ReferenceEquals(t.target, target)) continue;
                t.Kill(complete);
                count++;
            }
            return count;
        }

        /// <summary>Tweens only the alpha of a color property: the other channels stay as they are.</summary>
        internal static TweenerCore<Color, Color, ColorOptions> Alpha(object target, Func<Color> read, Action<Color> write, float endAlpha, float duration) =>
            new TweenerCore<Color, Color, ColorOptions>(target, read, c =>
            {
                Color now = read();
                now.a = c.a;
                write(now);
            }, new Color(0f, 0f, 0f, endAlpha), duration, Tweens.Lerp, Tweens.Add);
    }

    /// <summary>Shortcuts of the Unity UI module.</summary>
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(target, () => target.fillAmount, v => target.fillAmount = v,
                Mathf.Clamp01(endValue), duration, Tweens.Lerp, Tweens.Add);

        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(target, () => target.value, v => target.value = v, endValue, duration, Tweens.Lerp, Tweens.Add);
    }

    /// <summary>Shortcuts of the TextMesh Pro module.</summary>
    public static class ShortcutExtensionsTMPText
    {
        /// <summary>Tweens the alpha of the text's color.</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMPro.TMP_Text target, float endValue, float duration) =>
            ShortcutExtensions.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
    }
}
