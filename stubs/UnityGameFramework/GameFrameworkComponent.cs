// Stand-in for UnityGameFramework's GameFrameworkComponent (outside library, not served by NuGet): base of the framework's and the game's components.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// A component of the framework, a MonoBehaviour on the boot object. The game's GameRoot holds
    /// the instances; nothing registers itself here, so a subclass may define its own Awake.
    /// </summary>
    public abstract class GameFrameworkComponent : MonoBehaviour
    {
    }
}
