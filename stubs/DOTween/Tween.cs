// Stand-in for DOTween (outside library, not served by NuGet): tweens and sequences advanced in simulated time on the engine stand-in's player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A tween or a sequence: delay, loops, ease, callbacks, play state.</summary>
    public abstract class Tween
    {
        /// <summary>Stops and drops the tween; complete true first sets its end value and calls OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!active || sequenceParent != null) return;
            if (complete && !this.complete && !float.IsInfinity(FullDuration(false)))
            {
                if (!started) DoStartup();
                if (active && SafeRender(FullDuration(false)))
                {
                    this.complete = true;
                    Invoke(onComplete);
                }
            }
            KillNow();
        }

        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal float overshoot = 1.70158f, period;
        internal bool isRelative, unscaled, autoKill = true;
        internal bool active = true, playing = true, started, complete;
        internal Sequence sequenceParent;
        internal int skipFrame;
        internal TweenCallback onComplete, onUpdate;

        internal Tween()
        {
            skipFrame = Time.frameCount;
            TweenManager.Add(this);
        }

        /// <summary>Length of all loops; infinite loops count as one when nested in a sequence.</summary>
        internal float FullDuration(bool nested) =>
            loops < 0 ? (nested ? Duration() : float.PositiveInfinity) : Duration() * loops;

        internal abstract float Duration();

        internal abstract void Startup();

        /// <summary>Sets the state at time p after the delay (0 &lt;= p &lt;= full duration).</summary>
        internal abstract void Render(float p);

        internal abstract bool TargetDestroyed();

        /// <summary>Loop index and eased progress in that loop for time p.</summary>
        internal float Progress(float p, bool nested, out int loop)
        {
            float d = Duration();
            int count = loops < 0 && nested ? 1 : loops;
            float local;
            if (d <= 0f)
            {
                loop = Math.Max(count, 1) - 1;
                local = 1f;
            }
            else
            {
                loop = (int)Math.Floor(p / d + 1e-6f);
                local = Mathf.Clamp01(p / d - loop);
                if (count > 0 && loop >= count)
                {
                    loop = count - 1;
                    local = 1f;
                }
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = 1f - local;
            return EaseManager.Evaluate(ease, local, overshoot, period);
        }

        /// <summary>One frame of a root tween.</summary>
        internal void Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay - 1e-5f) return;
            if (!started) DoStartup();
            if (!active) return;
            float p = elapsed - delay, full = FullDuration(false);
            bool done = p >= full - 1e-5f;
            if (done) p = full;
            if (!SafeRender(p)) return;
            Invoke(onUpdate);
            if (done) Finish();
        }

        internal void DoStartup()
        {
            started = true;
            try
            {
                Startup();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                KillNow();
            }
        }

        internal bool SafeRender(float p)
        {
            try
            {
                Render(p);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                KillNow();
                return false;
            }
        }

        internal void Finish()
        {
            complete = true;
            playing = false;
            Invoke(onComplete);
            if (autoKill) KillNow();
        }

        internal void KillNow()
        {
            active = false;
            playing = false;
        }

        internal void Restart()
        {
            if (!active) return;
            elapsed = 0f;
            complete = false;
            playing = true;
            skipFrame = Time.frameCount;
            if (delay > 0f) return;
            if (!started) DoStartup();
            if (active) SafeRender(0f);
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>A tween of one value.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
            ease = Ease.OutQuad;
        }
    }

    /// <summary>Tweens that play one after the other (Append) or at given times (Insert); default ease Linear.</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Child
        {
            public Tween tween;
            public float at;
            public float last = float.NaN;
        }

        private readonly List<Child> children = new List<Child>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Add(float at, Tween t)
        {
            if (t == null || t.sequenceParent != null || !t.active) return;
            t.sequenceParent = this;
            TweenManager.Remove(t);
            children.Add(new Child { tween = t, at = at });
        }

        private static float Span(Child c) => c.at + c.tween.delay + c.tween.FullDuration(true);

        internal override float Duration()
        {
            float d = 0f;
            foreach (var c in children) d = Math.Max(d, Span(c));
            return d;
        }

        internal override void Startup()
        {
        }

        internal override bool TargetDestroyed()
        {
            foreach (var c in children)
            {
                if (c.tween.TargetDestroyed()) return true;
            }
            return false;
        }

        // Children that ended are set first (in order), then those not reached yet (in reverse order,
        // back to their start), then the running ones, so that the running one wins on a shared value.
        internal override void Render(float p)
        {
            float time = Duration() * Progress(p, sequenceParent != null, out _);
            foreach (var c in children.ToArray())
            {
                float full = c.tween.FullDuration(true), t = time - c.at - c.tween.delay;
                if (t >= full && c.last != full) RenderChild(c, full);
            }
            for (int i = children.Count - 1; i >= 0; i--)
            {
                Child c = children[i];
                if (time - c.at - c.tween.delay <= 0f && c.tween.started && c.last != 0f) RenderChild(c, 0f);
                else if (time - c.at - c.tween.delay < 0f) c.last = float.NaN;
            }
            foreach (var c in children.ToArray())
            {
                float full = c.tween.FullDuration(true), t = time - c.at - c.tween.delay;
                if (t > 0f && t < full) RenderChild(c, t);
            }
        }

        private static void RenderChild(Child c, float t)
        {
            Tween tw = c.tween;
            if (!tw.started) tw.Startup();
            tw.started = true;
            tw.Render(t);
            float full = tw.FullDuration(true);
            bool ended = t >= full && !(c.last >= full);
            c.last = t;
            if (ended) Invoke(tw.onComplete);
        }
    }
}
