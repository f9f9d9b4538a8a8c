using UnityEngine;

namespace App.Scripts.Custom
{
    /// <summary>
    /// Fills GameRoot from the boot object. Added after the components it collects, so that its
    /// Awake finds them all and the preload is done before their Start.
    /// </summary>
    public class GameRootComponent : MonoBehaviour
    {
        private void Awake()
        {
            GameRoot.Init(gameObject);
        }
    }
}
