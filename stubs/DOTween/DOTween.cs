// Stand-in for DOTween (outside library, not served by NuGet): DOTween.To / DOTween.Sequence and the update of running tweens on EngineLoop.AfterUpdate.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(null, () => getter(), v => setter(v), endValue, duration, Tweens.Lerp, Tweens.Add);

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new TweenerCore<int, int, NoOptions>(null, () => getter(), v => setter(v), endValue, duration,
                (a, b, t) => (int)Math.Round(a + (b - a) * (double)t), (a, b) => a + b);

        /// <summary>A virtual tween: calls setter with a float going from startValue to endValue.</summary>
        public static TweenerCore<float, float, FloatOptions> To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(null, () => startValue, v => setter(v), endValue, duration, Tweens.Lerp, Tweens.Add);
    }

    /// <summary>The running root tweens (those not nested in a sequence), advanced once a frame after Update.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            EngineLoop.AfterUpdate += Update;
            EngineLoop.Resetting += () =>
            {
                foreach (var t in tweens) t.KillNow();
                tweens.Clear();
            };
        }

        internal static void Add(Tween t) => tweens.Add(t);

        internal static void Remove(Tween t) => tweens.Remove(t);

        internal static IEnumerable<Tween> Active()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.active) yield return t;
            }
        }

        private static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.playing || t.skipFrame == Time.frameCount) continue;
                if (t.TargetDestroyed())
                {
                    t.KillNow();
                    continue;
                }
                t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    /// <summary>Interpolations of the tweened value types.</summary>
    internal static class Tweens
    {
        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;

        internal static float Add(float a, float b) => a + b;

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        internal static Vector3 Add(Vector3 a, Vector3 b) => a + b;

        internal static Color Lerp(Color a, Color b, float t) => a + (b - a) * t;

        internal static Color Add(Color a, Color b) => a + b;

        /// <summary>Shortest way per axis from the start angles to the end angles.</summary>
        internal static Vector3 ShortestAngles(Vector3 from, Vector3 to) =>
            new Vector3(from.x + Delta(from.x, to.x), from.y + Delta(from.y, to.y), from.z + Delta(from.z, to.z));

        private static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }
    }
}
