/*
 * Event args that carry the scene type to load. Acquire(sceneType) takes an instance from the base
 * Acquire and sets the scene, and Clear puts SceneType back to its enum default.
 */
using App.Scripts.Utility;

namespace App.Scripts.Custom.Manager.Player
{
    /// <summary>
    /// Asks PlayManager to load the scene of SceneType.
    /// </summary>
    public class ChangeSceneEventArgs : BaseEventArgs<ChangeSceneEventArgs>
    {
        public SceneType SceneType { get; private set; }

        public static ChangeSceneEventArgs Acquire(SceneType sceneType)
        {
            var changeSceneEventArgs = Acquire();
            changeSceneEventArgs.SceneType = sceneType;
            return changeSceneEventArgs;
        }

        public override void Clear()
        {
            SceneType = default;
        }
    }
}
