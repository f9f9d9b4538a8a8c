// The Test scene: the developers' own test scripts on their objects.
using App.Scripts.Custom.Manager.Level;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class TestScene
    {
        public static void Register()
        {
            // The Test scene has a camera and one root object for each test script.
            SceneManager.Register("Test", () =>
            {
                Scenes.Camera();
                var move = Build.Root("TestMove");
                // A paddle near the foot of the screen.
                move.transform.position = new Vector3(0f, -3f, 0f);
                // TestMove's object also carries a CircleCollider2D.
                move.AddComponent<CircleCollider2D>();
                move.AddComponent<TestMove>();
                Build.Root("TestReward").AddComponent<TestReward>();
                var localization = Build.Root("TestLocalization").AddComponent<TestLocalization>();
                // The three terms have no slash, one slash and two slashes in turn.
                Build.Set(localization, "Term1", "Hello");
                Build.Set(localization, "Term2", "Test/Test.Close");
                Build.Set(localization, "Term3", "Test/Test2/Test.Wait");
                // levelNumber is assigned directly on the component, not through Build.Set.
                Build.Root("TestLevelLoad").AddComponent<TestLevelLoad>().levelNumber = 1;
                Build.Done();
            });
        }
    }
}
