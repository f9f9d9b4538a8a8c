// Stand-in for UniTask (Cysharp.Threading.Tasks, outside library, not served by NuGet): src only names the namespace in usings; a minimal awaitable UniTask completed by the engine stand-in's player loop.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    /// <summary>An awaitable over a Task. Delays complete on EngineLoop.AfterUpdate in simulated time, and the
    /// awaiting code then goes on synchronously on the thread that steps the loop.</summary>
    public readonly struct UniTask
    {
        private readonly Task task;

        private UniTask(Task task) => this.task = task;

        public static UniTask CompletedTask => default;

        public TaskAwaiter GetAwaiter() => (task ?? Task.CompletedTask).GetAwaiter();

        public Task AsTask() => task ?? Task.CompletedTask;

        /// <summary>Completes after the given simulated milliseconds (unscaled time if ignoreTimeScale), at the earliest on the next frame.</summary>
        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false) =>
            new UniTask(DelayLoop.Add(millisecondsDelay / 1000f, ignoreTimeScale));
    }

    public static class UniTaskExtensions
    {
        /// <summary>Runs the task without awaiting it; an exception it ends with is logged.</summary>
        public static void Forget(this UniTask task)
        {
            task.AsTask().ContinueWith(t => Debug.LogException(t.Exception?.InnerException ?? t.Exception),
                TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
        }
    }

    internal static class DelayLoop
    {
        private sealed class Pending
        {
            public TaskCompletionSource<bool> source;
            public float until;
            public bool unscaled;
            public int frame;
        }

        private static readonly List<Pending> pending = new List<Pending>();

        static DelayLoop()
        {
            EngineLoop.AfterUpdate += Tick;
            EngineLoop.Resetting += () =>
            {
                foreach (var p in pending.ToArray()) p.source.TrySetCanceled();
                pending.Clear();
            };
        }

        internal static Task Add(float seconds, bool unscaled)
        {
            var p = new Pending
            {
                source = new TaskCompletionSource<bool>(),
                until = (unscaled ? Time.unscaledTime : Time.time) + Math.Max(0f, seconds),
                unscaled = unscaled,
                frame = Time.frameCount
            };
            pending.Add(p);
            return p.source.Task;
        }

        private static void Tick()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.frame == Time.frameCount || (p.unscaled ? Time.unscaledTime : Time.time) + 1e-5f < p.until) continue;
                pending.Remove(p);
                p.source.TrySetResult(true);
            }
        }
    }
}
