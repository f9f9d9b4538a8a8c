// Stand-in for Lean Touch's LeanTouch (outside library, not served by NuGet): finger events fed by the start's simulated touches.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public static class LeanTouch
    {
        private enum Kind
        {
            Down,
            Move,
            Up
        }

        private static readonly Queue<(Kind kind, Vector2 screen)> commands = new Queue<(Kind, Vector2)>();
        private static LeanFinger finger;

        /// <summary>Raised on the frame a finger goes down.</summary>
        public static event Action<LeanFinger> OnFingerDown;

        /// <summary>Raised every frame for each finger on the screen, including its down and up frames.</summary>
        public static event Action<LeanFinger> OnFingerUpdate;

        /// <summary>Raised on the frame a finger goes up.</summary>
        public static event Action<LeanFinger> OnFingerUp;

        /// <summary>Stand-in only: tells whether a screen point is over a UI element (set by the UI stand-in); none means never.</summary>
        public static Func<Vector2, bool> GuiHitTest;

        static LeanTouch()
        {
            EngineLoop.AfterUpdate += Tick;
            EngineLoop.Resetting += Clear;
        }

        /// <summary>Stand-in feed: the finger goes down at a screen point on the next frame.</summary>
        public static void SimulateDown(Vector2 screen) => commands.Enqueue((Kind.Down, screen));

        /// <summary>Stand-in feed: the held finger moves to a screen point on the next frame.</summary>
        public static void SimulateMove(Vector2 screen) => commands.Enqueue((Kind.Move, screen));

        /// <summary>Stand-in feed: the finger goes up at a screen point on the next frame.</summary>
        public static void SimulateUp(Vector2 screen) => commands.Enqueue((Kind.Up, screen));

        internal static bool IsPointOverGui(Vector2 screen) => GuiHitTest != null && GuiHitTest(screen);

        // One frame: applies the queued moves and at most one down or up (a down and an up never share a frame),
        // then raises Down, Update and Up as Lean does.
        private static void Tick()
        {
            if (finger != null)
            {
                finger.Down = false;
                finger.LastScreenPosition = finger.ScreenPosition;
            }
            while (commands.Count > 0)
            {
                var (kind, screen) = commands.Peek();
                if (kind == Kind.Move)
                {
                    commands.Dequeue();
                    if (finger != null) finger.ScreenPosition = screen;
                    continue;
                }
                if (kind == Kind.Down && finger != null)
                {
                    commands.Dequeue();
                    finger.ScreenPosition = screen;
                    continue;
                }
                if (kind == Kind.Up && finger == null)
                {
                    commands.Dequeue();
                    continue;
                }
                commands.Dequeue();
                if (kind == Kind.Down)
                {
                    finger = new LeanFinger { Index = 0, Set = true, Down = true, StartScreenPosition = screen, LastScreenPosition = screen, ScreenPosition = screen };
                    finger.StartedOverGui = IsPointOverGui(screen);
                }
                else
                {
                    finger.ScreenPosition = screen;
                    finger.Set = false;
                    finger.Up = true;
                }
                break;
            }
            if (finger == null) return;
            var current = finger;
            if (current.Down) Raise(OnFingerDown, current);
            Raise(OnFingerUpdate, current);
            if (current.Up)
            {
                Raise(OnFingerUp, current);
                if (finger == current) finger = null;
            }
        }

        // An exception in a handler is logged, as Unity logs one thrown from an Update, and the frame goes on.
        private static void Raise(Action<LeanFinger> handler, LeanFinger f)
        {
            if (handler == null) return;
            try
            {
                handler(f);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Clear()
        {
            commands.Clear();
            finger = null;
            OnFingerDown = null;
            OnFingerUpdate = null;
            OnFingerUp = null;
        }
    }
}
