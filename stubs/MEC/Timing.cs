// Stand-in for More Effective Coroutines (MEC, outside library, not served by NuGet): IEnumerator<float> coroutines stepped on the engine stand-in's player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    /// <summary>Where a coroutine runs: Update and RealtimeUpdate after Update (scaled / unscaled time),
    /// FixedUpdate after each fixed step, LateUpdate after LateUpdate.</summary>
    public enum Segment
    {
        Invalid = -1,
        Update,
        FixedUpdate,
        LateUpdate,
        RealtimeUpdate
    }

    /// <summary>Refers to a started coroutine.</summary>
    public struct CoroutineHandle : IEquatable<CoroutineHandle>
    {
        internal readonly int id;

        internal CoroutineHandle(int id) => this.id = id;

        public bool IsValid => id != 0;

        public bool Equals(CoroutineHandle other) => id == other.id;

        public override bool Equals(object other) => other is CoroutineHandle h && h.id == id;

        public override int GetHashCode() => id;

        public static bool operator ==(CoroutineHandle a, CoroutineHandle b) => a.id == b.id;

        public static bool operator !=(CoroutineHandle a, CoroutineHandle b) => a.id != b.id;
    }

    /// <summary>
    /// A coroutine yields the local time (of its segment) at which it resumes: Timing.WaitForSeconds(s) is now + s,
    /// WaitForOneFrame (float.NegativeInfinity) or any time already reached resumes on the next frame.
    /// It runs its first step at once when started. An exception is logged and ends that coroutine.
    /// </summary>
    public static class Timing
    {
        private sealed class Routine
        {
            public CoroutineHandle handle;
            public IEnumerator<float> body;
            public Segment segment;
            public float resumeAt;
            public int lastFrame;
            public CoroutineHandle waitingFor;
            public Func<bool> waitUntil;
            public bool done;
        }

        public const float WaitForOneFrame = float.NegativeInfinity;

        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<int, Routine> byId = new Dictionary<int, Routine>();
        private static int nextId;
        private static float fixedTime;
        private static int fixedTicks;
        private static Routine current;
        private static CoroutineHandle pendingHandle;
        private static Func<bool> pendingCondition;

        static Timing()
        {
            EngineLoop.AfterFixedUpdate += () =>
            {
                fixedTime += Time.fixedDeltaTime;
                fixedTicks++;
                Run(Segment.FixedUpdate);
            };
            EngineLoop.AfterUpdate += () =>
            {
                Run(Segment.Update);
                Run(Segment.RealtimeUpdate);
            };
            EngineLoop.AfterLateUpdate += () => Run(Segment.LateUpdate);
            EngineLoop.Resetting += () =>
            {
                foreach (var r in routines) r.done = true;
                routines.Clear();
                byId.Clear();
                fixedTime = 0f;
                fixedTicks = 0;
                current = null;
            };
        }

        /// <summary>The time of the segment of the running coroutine (Update when none runs).</summary>
        public static float LocalTime => TimeOf(current?.segment ?? Segment.Update);

        private static float TimeOf(Segment segment)
        {
            switch (segment)
            {
                case Segment.RealtimeUpdate: return Time.unscaledTime;
                case Segment.FixedUpdate: return fixedTime;
                default: return Time.time;
            }
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine) => RunCoroutine(coroutine, Segment.Update);

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment)
        {
            if (coroutine == null) return default;
            if (segment == Segment.Invalid) segment = Segment.Update;
            var r = new Routine { handle = new CoroutineHandle(++nextId), body = coroutine, segment = segment };
            routines.Add(r);
            byId[r.handle.id] = r;
            Step(r);
            return r.handle;
        }

        /// <summary>Resumes after the given seconds of the running coroutine's segment.</summary>
        public static float WaitForSeconds(float waitTime)
        {
            if (float.IsNaN(waitTime)) waitTime = 0f;
            return LocalTime + waitTime;
        }

        /// <summary>Starts the coroutine in the current segment; the yielding coroutine waits until it ends.</summary>
        public static float WaitUntilDone(IEnumerator<float> newCoroutine) =>
            WaitUntilDone(RunCoroutine(newCoroutine, current?.segment ?? Segment.Update));

        /// <summary>The yielding coroutine waits until the given one ends.</summary>
        public static float WaitUntilDone(CoroutineHandle otherCoroutine)
        {
            if (!IsRunning(otherCoroutine)) return 0f;
            pendingHandle = otherCoroutine;
            return float.NaN;
        }

        /// <summary>The yielding coroutine waits until the condition is true (checked once a frame).</summary>
        public static float WaitUntilTrue(Func<bool> evaluatorFunc)
        {
            if (evaluatorFunc == null) return 0f;
            pendingCondition = evaluatorFunc;
            return float.NaN;
        }

        // A coroutine steps at most once per frame (per fixed step in FixedUpdate), also when started during it.
        private static int Tick(Segment segment) => segment == Segment.FixedUpdate ? fixedTicks : Time.frameCount;

        private static bool IsRunning(CoroutineHandle handle) => byId.TryGetValue(handle.id, out var r) && !r.done;

        private static void Run(Segment segment)
        {
            float now = TimeOf(segment);
            foreach (var r in routines.ToArray())
            {
                if (r.done || r.segment != segment || r.lastFrame == Tick(segment)) continue;
                if (r.waitingFor.IsValid)
                {
                    if (IsRunning(r.waitingFor)) continue;
                    r.waitingFor = default;
                }
                else if (r.waitUntil != null)
                {
                    bool ready;
                    try
                    {
                        ready = r.waitUntil();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        End(r);
                        continue;
                    }
                    if (!ready) continue;
                    r.waitUntil = null;
                }
                else if (now + 1e-5f < r.resumeAt) continue;
                Step(r);
            }
            routines.RemoveAll(r => r.done);
        }

        private static void Step(Routine r)
        {
            Routine outer = current;
            current = r;
            r.lastFrame = Tick(r.segment);
            pendingHandle = default;
            pendingCondition = null;
            try
            {
                if (!r.body.MoveNext())
                {
                    End(r);
                    return;
                }
                float value = r.body.Current;
                r.resumeAt = float.IsNaN(value) ? float.NegativeInfinity : value;
                if (float.IsNaN(value) && pendingHandle.IsValid) r.waitingFor = pendingHandle;
                else if (float.IsNaN(value) && pendingCondition != null) r.waitUntil = pendingCondition;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                End(r);
            }
            finally
            {
                pendingHandle = default;
                pendingCondition = null;
                current = outer;
            }
        }

        private static void End(Routine r)
        {
            r.done = true;
            byId.Remove(r.handle.id);
        }
    }

    public static class MECExtensionMethods
    {
        /// <summary>Runs the coroutine only while the object exists and is active in the hierarchy.</summary>
        public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject)
        {
            while (gameObject != null && gameObject.activeInHierarchy && coroutine.MoveNext()) yield return coroutine.Current;
        }

        /// <summary>Starts the coroutine in the Update segment.</summary>
        public static CoroutineHandle RunCoroutine(this IEnumerator<float> coroutine) => Timing.RunCoroutine(coroutine);

        public static CoroutineHandle RunCoroutine(this IEnumerator<float> coroutine, Segment segment) => Timing.RunCoroutine(coroutine, segment);
    }
}
