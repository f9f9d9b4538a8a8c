// The Home scene: HomeManager, its three mode buttons, the level, endless and skin panels with their item
// prefabs, and the confirm, buy and skin-stat popups, all hidden until opened.
using App.Scripts.Custom._1_Home;
using App.Scripts.Custom.Common.Popup;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Level;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the Home scene's objects in code and wires them to HomeManager, its panels and its
    /// popups.
    /// </summary>
    public static class HomeScene
    {
        public static void Register()
        {
            // This only registers the builder under the name "Home". Nothing is created until the
            // lambda runs.
            SceneManager.Register("Home", () =>
            {
                Scenes.Camera();
                var root = Build.Root("Home");
                var home = root.AddComponent<HomeManager>();
                // Build.Set fills a field by its name, so these strings must match HomeManager's
                // field names exactly. A rename fails when the scene is built, not at compile
                // time. The three buttons stack at y 2, 0 and -2, and none gets a listener here.
                Build.Set(home, "ButtonLevelMode", Build.Button("ButtonLevelMode", root.transform, null, 0f, 2f));
                Build.Set(home, "ButtonInfiniteMode", Build.Button("ButtonInfiniteMode", root.transform, null, 0f, 0f));
                Build.Set(home, "ButtonBallSkin", Build.Button("ButtonBallSkin", root.transform, null, 0f, -2f));

                var level = Panel<PanelLevelMode>("PanelLevelMode", root.transform);
                Build.Set(level, "UILevelItemParent", Build.Obj("UILevelItemParent", level.transform).transform);
                Build.Set(level, "uiLevelButtonPrefab", Build.Prefab("UILevelButton", LevelButton));
                // This is a public field, so it is assigned directly rather than through
                // Build.Set.
                home.PanelLevelMode = level;

                var infinite = Panel<PanelInfiniteMode>("PanelInfiniteMode", root.transform);
                Build.Set(infinite, "UIInfiniteLevelParent", Build.Obj("UIInfiniteLevelParent", infinite.transform).transform);
                Build.Set(infinite, "uiInfiniteLevelButtonPrefab", Build.Prefab("UIInfiniteLevelButton", InfiniteButton));
                home.PanelInfiniteMode = infinite;

                var skin = Panel<PanelBallSkin>("PanelBallSkin", root.transform);
                skin.BallItemParent = Fitted("BallItemParent", skin.transform, 2f);
                skin.BoardItemParent = Fitted("BoardItemParent", skin.transform, -2f);
                // Fitted always adds a ContentSizeFitter, so neither entry is null. The order is
                // ball then board, the same as the two parents.
                skin.ContentSizeFitters = new[] { skin.BallItemParent.GetComponent<ContentSizeFitter>(), skin.BoardItemParent.GetComponent<ContentSizeFitter>() };
                // Ball and board entries share one builder and differ only by prefab name.
                skin.BallItemPrefab = Build.Prefab("BallItem", SkinItem);
                skin.BoardItemPrefab = Build.Prefab("BoardItem", SkinItem);
                home.panelBallSkin = skin;

                var confirm = Build.Popup<PopupConfirmLevel>("PopupConfirmLevel", root.transform);
                Build.Set(confirm, "TextLevelNumber", Build.Text("TextLevelNumber", confirm.Popup, "", 0f, 1f));
                Build.Set(confirm, "Button", Build.Button("Button", confirm.Popup, null, -1f, -1f));
                Build.Set(confirm, "ButtonAd", Build.Button("ButtonAd", confirm.Popup, null, 1f, -1f));
                // Close is wired here, and the button is not stored on the popup.
                Build.Button("ButtonClose", confirm.Popup, confirm.Close, 2f, 2f);
                home.PopupConfirmLevel = confirm;

                var buy = Build.Popup<PopupBuy>("PopupBuy", root.transform);
                buy.spriteCoin = Scenes.Sprites("Coin", 4);
                buy.spriteGem = Scenes.Sprites("Gem", 4);
                buy.spriteEnergy = Sprite.Create("Energy");
                buy.ImageIcon = Build.Child<Image>("ImageIcon", buy.Popup, 0f, 1f);
                buy.ImageCostType = Build.Child<Image>("ImageCostType", buy.Popup, -1f, -1f);
                buy.TextTitle = Build.Text("TextTitle", buy.Popup, "", 0f, 2f);
                buy.TextValue = Build.Text("TextValue", buy.Popup, "", 0f, 0f);
                buy.TextInformation = Build.Text("TextInformation", buy.Popup, "", 0f, 0f);
                buy.TextCost = Build.Text("TextCost", buy.Popup, "", 0f, -1f);
                buy.ButtonOK = Build.Button("ButtonOK", buy.Popup, null, 0f, -2f);
                Build.Button("ButtonClose", buy.Popup, buy.Click_Cancel, 2f, 2f);
                // This is an empty array rather than null, so a loop over the fitters does
                // nothing.
                buy.ContentSizeFitters = new ContentSizeFitter[0];
                home.PopupBuy = buy;

                var stat = Build.Popup<PopupBallStat>("PopupBallStat", root.transform);
                stat.ImageIcon = Build.Child<Image>("ImageIcon", stat.Popup, 0f, 2f);
                stat.TextTitle = Build.Text("TextTitle", stat.Popup, "", 0f, 3f);
                stat.TextValue = Build.Text("TextValue", stat.Popup, "", 0f, 1f);
                stat.TextInformation = Build.Text("TextInformation", stat.Popup, "", 0f, 1f);
                stat.ButtonSelect = Build.Button("ButtonSelect", stat.Popup, null, 0f, -4f);
                Build.Button("ButtonClose", stat.Popup, stat.Close, 2f, 3f);
                stat.ContentSizeFitters = new ContentSizeFitter[0];
                // row++ gives each stat line its own row: Damage at y 0, then -1, -2 and -3, with
                // Accuracy at -4.
                int row = 0;
                foreach (var name in new[] { "Damage", "Size", "Critical", "Width", "Accuracy" })
                {
                    var line = Build.Obj("Stat" + name, stat.Popup, 0f, -row++);
                    // Field names are built from the stat name, e.g. "StatDamage",
                    // "DamageTextStat", "DamageTextStatExpCost" and "DamageButtonStatAdd". Each
                    // must exist on PopupBallStat.
                    Build.Set(stat, "Stat" + name, line);
                    Build.Set(stat, name + "TextStat", Build.Text("TextStat", line.transform, "", -1f));
                    Build.Set(stat, name + "TextStatExpCost", Build.Text("TextStatExpCost", line.transform, "", 1f));
                    Build.Set(stat, name + "ButtonStatAdd", Build.Button("ButtonStatAdd", line.transform, null, 2f));
                }
                home.PopupBallStat = stat;
                Build.Done();
            });
        }

        /// <summary>A Home panel, hidden, with its close button.</summary>
        private static T Panel<T>(string name, Transform parent) where T : PanelBase
        {
            // The panel is created inactive, so it stays hidden until opened. Its close button
            // sits at (2, 4).
            var panel = Build.Obj(name, parent, active: false).AddComponent<T>();
            Build.Button("ButtonClose", panel.transform, panel.Close, 2f, 4f);
            return panel;
        }

        private static Transform Fitted(string name, Transform parent, float y)
        {
            var go = Build.Obj(name, parent, 0f, y);
            // The RectTransform is added first, since the fitter sizes a RectTransform. Register
            // reads the fitter back with GetComponent.
            go.AddComponent<RectTransform>();
            go.AddComponent<ContentSizeFitter>();
            return go.transform;
        }

        /// <summary>A stage button: current, complete (with 3 stars) and locked looks, each with its number.</summary>
        private static void LevelButton(GameObject go)
        {
            var button = go.AddComponent<UILevelButton>();
            Build.Set(button, "ButtonBase", RootButton(go, button.OpenPopupConfirmLevel));
            var current = Build.Obj("StageCurrent", go.transform);
            Build.Set(button, "StageCurrent", current);
            Build.Set(button, "StageCurrentNumber", Build.Text("Number", current.transform));
            var complete = Build.Obj("StageComplete", go.transform);
            Build.Set(button, "StageComplete", complete);
            Build.Set(button, "StageCompleteNumber", Build.Text("Number", complete.transform));
            var stars = new GameObject[3];
            // i - 1 spreads the three stars over x -1, 0 and 1, half a unit below the number.
            for (int i = 0; i < stars.Length; i++) stars[i] = Build.Obj("Star", complete.transform, i - 1f, -0.5f);
            Build.Set(button, "Stars", stars);
            var locked = Build.Obj("StageUnlock", go.transform);
            Build.Set(button, "StageUnlock", locked);
            Build.Set(button, "StageUnlockNumber", Build.Text("Number", locked.transform));
        }

        private static void InfiniteButton(GameObject go)
        {
            var button = go.AddComponent<UIInfiniteLevelButton>();
            Build.Set(button, "TextTitle", Build.Text("TextTitle", go.transform, "", 0f, 0.5f));
            Build.Set(button, "TextHighestScore", Build.Text("TextHighestScore", go.transform, "", -1f));
            Build.Set(button, "TextMaxCount", Build.Text("TextMaxCount", go.transform, "", 1f));
            // This object starts inactive.
            Build.Set(button, "ComingSoon", Build.Obj("ComingSoon", go.transform, active: false));
            Build.Set(button, "ButtonBase", RootButton(go, button.OpenPopupConfirmLevel));
        }

        /// <summary>The button on a prefab's root, with its inspector listener.</summary>
        private static ButtonBase RootButton(GameObject go, UnityEngine.Events.UnityAction onClick)
        {
            var b = go.AddComponent<ButtonBase>();
            b.onClick.AddListener(onClick);
            return b;
        }

        /// <summary>A skin shop entry, ball or board: name, icon, price or ad progress, select marks.</summary>
        private static void SkinItem(GameObject go)
        {
            var item = go.AddComponent<PanelBallSkinItem>();
            item.ButtonCoinSprite = Sprite.Create("ButtonCoin");
            item.ButtonGemSprite = Sprite.Create("ButtonGem");
            item.imageBall = Build.Child<Image>("ImageBall", go.transform);
            item.textName = Build.Text("TextName", go.transform, "", 0f, 0.5f);
            // Both the info button and the Select button call ClickInfo. Both the cost button and
            // the ads button call ClickBuy.
            Build.Button("ButtonInfo", go.transform, item.ClickInfo, 1f, 0.5f);
            item.selected = Build.Obj("Selected", go.transform, 0f, -0.5f);
            item.select = Build.Button("Select", go.transform, item.ClickInfo, 0f, -0.5f).gameObject;
            item.objCost = Build.Button("ButtonCost", go.transform, item.ClickBuy, 0f, -0.5f).gameObject;
            // This Image goes on the cost button, added after the button itself is built.
            item.objCost.AddComponent<Image>();
            // The coin icon comes first and the gem second, both at the same spot left of the cost
            // text.
            item.costIcon = new[] { Build.Obj("IconCoin", item.objCost.transform, -0.5f), Build.Obj("IconGem", item.objCost.transform, -0.5f) };
            item.textCost = Build.Text("TextCost", item.objCost.transform, "", 0.5f);
            item.objAds = Build.Button("ButtonAds", go.transform, item.ClickBuy, 0f, -0.5f).gameObject;
            item.sliderAds = Build.Child<Image>("SliderAds", item.objAds.transform);
            item.textAdsFree = Build.Text("TextAdsFree", item.objAds.transform);
        }
    }
}
