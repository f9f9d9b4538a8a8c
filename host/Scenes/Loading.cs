// The Loading scene: LoadingManager and its loading screen.
using App.Scripts.Custom._3_Loading;
using App.Scripts.Custom.Manager.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the loading screen: LoadingManager on the root, and a LoadingAnim with its parts.
    /// </summary>
    public static class LoadingScene
    {
        public static void Register()
        {
            SceneManager.Register("Loading", () =>
            {
                Scenes.Camera();
                var root = Build.Root("Loading");
                root.AddComponent<LoadingManager>();
                var anim = Build.Child<LoadingAnim>("LoadingAnim", root.transform);
                // This starts inactive. The slider and the progress text sit below it at y -2 and
                // -3.
                Build.Set(anim, "Loading", Build.Obj("Loading", anim.transform, active: false));
                Build.Set(anim, "SliderProgress", Build.Child<Slider>("SliderProgress", anim.transform, 0f, -2f));
                Build.Set(anim, "TextProgress", Build.Text("TextProgress", anim.transform, "", 0f, -3f));
                Build.Done();
            });
        }
    }
}
