using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Timer
{
    /// <summary>
    /// Calls back once the duration has passed, on scaled time (it stops while the game is paused)
    /// or real time; a looped timer starts again each time. Timers tick after each frame's Update,
    /// belong to the scene that started them and are all dropped when it is unloaded or the engine resets.
    /// </summary>
    public class Timer
    {
        private static readonly List<Timer> Timers = new List<Timer>();

        public string Name { get; set; }
        public float Duration { get; private set; }
        public bool IsLooped { get; private set; }
        public bool UsesRealTime { get; private set; }
        public bool IsCompleted { get; private set; }
        public bool IsCancelled { get; private set; }
        public bool IsDone => IsCompleted || IsCancelled;

        private Action onComplete;
        private Action<float> onUpdate;
        private MonoBehaviour autoDestroyOwner;
        private bool hasAutoDestroyOwner;
        private float elapsedTime;

        static Timer()
        {
            EngineLoop.AfterUpdate += UpdateAllTimers;
            EngineLoop.Resetting += Timers.Clear;
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded += _ => Timers.Clear();
        }

        /// <summary>
        /// Starts a timer. onUpdate receives the seconds elapsed; a destroyed autoDestroyOwner
        /// cancels the timer.
        /// </summary>
        public static Timer Register(float duration, Action onComplete, Action<float> onUpdate = null,
            bool isLooped = false, bool useRealTime = false, MonoBehaviour autoDestroyOwner = null)
        {
            var timer = new Timer();
            timer.Start(duration, onComplete, onUpdate, isLooped, useRealTime, autoDestroyOwner);
            return timer;
        }

        /// <summary>(Re)starts this timer as a one-shot on scaled time.</summary>
        public void Build(float duration, Action onComplete)
        {
            Start(duration, onComplete, null, false, false, null);
        }

        public void Cancel()
        {
            IsCancelled = true;
            Timers.Remove(this);
        }

        public void CancelUseRealTime()
        {
            Cancel();
        }

        /// <summary>Counts the whole duration again from now.</summary>
        public void ResetTimer()
        {
            elapsedTime = 0;
            IsCompleted = false;
            IsCancelled = false;
            if (!Timers.Contains(this))
            {
                Timers.Add(this);
            }
        }

        public void AddDuration(float duration)
        {
            Duration += duration;
        }

        public float GetTimeRemaining()
        {
            return Duration - elapsedTime;
        }

        private void Start(float duration, Action onComplete, Action<float> onUpdate, bool isLooped,
            bool useRealTime, MonoBehaviour autoDestroyOwner)
        {
            Duration = duration;
            this.onComplete = onComplete;
            this.onUpdate = onUpdate;
            IsLooped = isLooped;
            UsesRealTime = useRealTime;
            this.autoDestroyOwner = autoDestroyOwner;
            hasAutoDestroyOwner = autoDestroyOwner != null;
            ResetTimer();
        }

        private static void UpdateAllTimers()
        {
            foreach (var timer in Timers.ToArray())
            {
                if (timer.IsDone)
                {
                    continue;
                }

                try
                {
                    timer.Update();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private void Update()
        {
            if (hasAutoDestroyOwner && autoDestroyOwner == null)
            {
                Cancel();
                return;
            }

            elapsedTime += UsesRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
            onUpdate?.Invoke(elapsedTime);
            if (elapsedTime < Duration)
            {
                return;
            }

            if (IsLooped)
            {
                elapsedTime -= Duration;
            }
            else
            {
                IsCompleted = true;
                Timers.Remove(this);
            }

            onComplete?.Invoke();
        }
    }
}
