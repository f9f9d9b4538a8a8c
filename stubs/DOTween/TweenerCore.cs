// Stand-in for DOTween (outside library, not served by NuGet): the typed tweener, T1 the tweened property type, T2 the type interpolated.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly Func<T2> read;
        private readonly Action<T2> write;
        private readonly Func<T2, T2, float, T2> lerp;
        private readonly Func<T2, T2, T2> add;
        private readonly Func<T2, T2, T2> fixEnd;
        private readonly T2 endArg;
        private T2 startValue, endValue;

        /// <summary>read/write get and set the value; lerp is unclamped (eases overshoot, loops add up);
        /// add makes relative ends; fixEnd (optional) adjusts an absolute end from the start, e.g. shortest rotation.</summary>
        internal TweenerCore(object target, Func<T2> read, Action<T2> write, T2 end, float duration,
            Func<T2, T2, float, T2> lerp, Func<T2, T2, T2> add, Func<T2, T2, T2> fixEnd = null)
        {
            this.target = target;
            this.read = read;
            this.write = write;
            this.lerp = lerp;
            this.add = add;
            this.fixEnd = fixEnd;
            endArg = end;
            this.duration = Math.Max(0f, duration);
        }

        internal override float Duration() => duration;

        internal override void Startup()
        {
            startValue = read();
            endValue = isRelative ? add(startValue, endArg) : fixEnd != null ? fixEnd(startValue, endArg) : endArg;
        }

        internal override void Render(float p)
        {
            if (TargetDestroyed()) return;
            float eased = Progress(p, sequenceParent != null, out int loop);
            if (loopType == LoopType.Incremental) eased += loop;
            write(lerp(startValue, endValue, eased));
        }

        internal override bool TargetDestroyed() => target is UnityEngine.Object o && o == null;
    }
}
