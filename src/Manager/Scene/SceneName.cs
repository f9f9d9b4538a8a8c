using App.Scripts.Custom.Manager.Player;

namespace App.Scripts.Custom.Manager.Scene
{
    /// <summary>
    /// The scene that each SceneType loads: the scenes are named after the enum (Home, Play, Loading, Result).
    /// </summary>
    public static class SceneName
    {
        public static string Get(SceneType sceneType) => sceneType.ToString();
    }
}
