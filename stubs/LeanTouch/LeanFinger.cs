// Stand-in for Lean Touch's LeanFinger (outside library, not served by NuGet): one simulated finger's screen state.
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        /// <summary>The finger's number; the simulated finger is 0.</summary>
        public int Index;

        /// <summary>True while the finger touches the screen.</summary>
        public bool Set;

        /// <summary>True on the frame the finger went down.</summary>
        public bool Down;

        /// <summary>True on the frame the finger went up.</summary>
        public bool Up;

        /// <summary>Where the finger went down.</summary>
        public Vector2 StartScreenPosition;

        /// <summary>Where the finger was on the previous frame.</summary>
        public Vector2 LastScreenPosition;

        /// <summary>Where the finger is now.</summary>
        public Vector2 ScreenPosition;

        /// <summary>True when the finger went down over a UI element.</summary>
        public bool StartedOverGui;

        /// <summary>Screen movement since the previous frame.</summary>
        public Vector2 ScreenDelta => ScreenPosition - LastScreenPosition;

        /// <summary>True when the finger is over a UI element now (asked through LeanTouch.GuiHitTest).</summary>
        public bool IsOverGui => LeanTouch.IsPointOverGui(ScreenPosition);

        /// <summary>The world point under the finger at the given distance from the camera.</summary>
        public Vector3 GetWorldPosition(float distance, Camera camera = null)
        {
            if (camera == null) camera = Camera.main;
            var point = new Vector3(ScreenPosition.x, ScreenPosition.y, distance);
            return camera != null ? camera.ScreenToWorldPoint(point) : point;
        }
    }
}
