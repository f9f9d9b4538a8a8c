// The scenes of the game, built in plain C# as the editor holds them: only the objects, components, children
// and inspector references that the code looks up.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Scenes
    {
        /// <summary>Registers the builder of every scene that the code loads.</summary>
        public static void Register()
        {
            SceneManager.Register(Start.BootScene, BuildBoot);
        }

        /// <summary>The boot objects that live across scenes.</summary>
        public static void CreateBootObjects()
        {
            var root = new GameObject("GameRoot");
            Object.DontDestroyOnLoad(root);
        }

        private static void BuildBoot()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 0f, -10f);
        }
    }
}
