// Stand-in for Resolution Magic (outside library, not served by NuGet): the event raised when the screen resolution changes.
using System;
using UnityEngine;

namespace ResolutionMagic
{
    public static class ResolutionManager
    {
        /// <summary>Raised after the resolution changes (the shape of src's ResolutionMagic.OnResolutionUpdate delegate: no arguments).</summary>
        public static event Action OnResolutionUpdate;

        static ResolutionManager()
        {
            EngineLoop.Resetting += () => OnResolutionUpdate = null;
        }

        /// <summary>Stand-in only: the screen changed, so listeners update (headless, nothing else raises it).</summary>
        public static void RefreshResolution() => OnResolutionUpdate?.Invoke();
    }
}
