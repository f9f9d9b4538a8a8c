// Stand-in for UnityGameFramework's BaseComponent (outside library, not served by NuGet): the game speed.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// The game speed is UnityEngine.Time.timeScale itself, so it keeps no state of its own and
    /// follows the engine's reset (back to 1).
    /// </summary>
    public class BaseComponent : GameFrameworkComponent
    {
        /// <summary>Time.timeScale; a negative value is taken as 0 (paused).</summary>
        public float GameSpeed
        {
            get => Time.timeScale;
            set => Time.timeScale = value >= 0f ? value : 0f;
        }

        public void ResetNormalGameSpeed() => GameSpeed = 1f;
    }
}
