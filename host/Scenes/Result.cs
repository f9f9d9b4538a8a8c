// The Result scene: ResultManager with the clear and fail ribbons, three stars, the score, the level and experience
// bar, the reward area with its item prefab and sprites, and the claim, claim x2 and return buttons.
using App.Scripts.Custom._4_Result;
using App.Scripts.Custom.Common.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class ResultScene
    {
        public static void Register()
        {
            // The builder runs when "Result" is loaded. It adds the camera first, then a root that
            // carries ResultManager, and each later Build.Set hands a built object to that manager
            // under the given name.
            SceneManager.Register("Result", () =>
            {
                Scenes.Camera();
                var root = Build.Root("Result");
                var m = root.AddComponent<ResultManager>();
                Transform t = root.transform;
                Build.Set(m, "RibbonClear", Build.Obj("RibbonClear", t, 0f, 6f));
                Build.Set(m, "RibbonFail", Build.Obj("RibbonFail", t, 0f, 6f));
                var stars = Build.Obj("StarSlot", t, 0f, 4.5f).transform;
                // Three Star images go under StarSlot, with the third argument i - 1f giving -1, 0
                // and 1 for i = 0, 1 and 2.
                for (int i = 0; i < 3; i++) Build.Child<Image>("Star", stars, i - 1f);
                Build.Set(m, "StarSlot", stars);
                Build.Set(m, "TextScore", Build.Text("TextScore", t, "0", 0f, 3f));

                // The level texts, the experience slider and the experience counters are children
                // of one Level object, not of the root.
                var level = Build.Obj("Level", t, 0f, 1.5f).transform;
                Build.Set(m, "TextLevel", Build.Text("TextLevel", level, "", -2f));
                Build.Set(m, "TextDeltaExp", Build.Text("TextDeltaExp", level, "", 2f));
                Build.Set(m, "SliderExp", Build.Child<Slider>("SliderExp", level, 0f, -0.5f));
                Build.Set(m, "TextExpCur", Build.Text("TextExpCur", level, "", -1f, -1f));
                Build.Set(m, "TextExpMax", Build.Text("TextExpMax", level, "", 1f, -1f));

                var reward = Build.Obj("Reward", t, 0f, -1f);
                Build.Set(m, "Reward", reward);
                Build.Set(m, "RewardParent", Build.Obj("RewardParent", reward.transform).transform);
                // The reward item is built as a prefab and its RewardItem receives its own image
                // and value text. The manager is given that RewardItem component, not the
                // GameObject.
                Build.Set(m, "RewardItemPrefab", Build.Prefab("RewardItem", go =>
                {
                    var item = go.AddComponent<RewardItem>();
                    Build.Set(item, "ImageReward", Build.Child<Image>("ImageReward", go.transform));
                    Build.Set(item, "TextValue", Build.Text("TextValue", go.transform, "", 0f, -0.5f));
                }).GetComponent<RewardItem>());
                // Only Coin and Energy get a sprite in the dictionary.
                Build.Set(m, "RewardDictionary", new RewardDictionary
                {
                    [RewardType.Coin] = Sprite.Create("Coin"),
                    [RewardType.Energy] = Sprite.Create("Energy"),
                });

                // Each button's click calls the matching ResultManager method. The manager is
                // given each button's GameObject, not the Button component.
                Build.Set(m, "ButtonClaim", Build.Button("ButtonClaim", t, m.ClickClaim, -1f, -4f).gameObject);
                Build.Set(m, "ButtonClaimX2", Build.Button("ButtonClaimX2", t, m.ClickClaimX2, 1f, -4f).gameObject);
                Build.Set(m, "ButtonReturn", Build.Button("ButtonReturn", t, m.ClickReturn, 0f, -4f).gameObject);
                // Build.Done comes after every Build.Set, on both the manager and the reward
                // prefab.
                Build.Done();
            });
        }
    }
}
