// The Play scene: GameManager with the borders and the endless brick slots, the guide trigger, the floating texts'
// canvas and the HUD of UIManager (score bars, combo texts, prop and equip buttons, pause and continue popups).
using App.Scripts.Custom._2_Play;
using App.Scripts.Custom._2_Play.UI;
using App.Scripts.Custom.Manager.Combo;
using App.Scripts.Custom.Manager.Fight;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Game.UI;
using App.Scripts.Custom.Manager.Prop;
using App.Scripts.Custom.Manager.Equip;
using App.Scripts.Custom;
using App.Scripts.Custom.Common.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the Play scene in code: the field, the prop and equipment objects, the floating texts
    /// and the HUD.
    /// </summary>
    public static class PlayScene
    {
        public static void Register()
        {
            SceneManager.Register("Play", () =>
            {
                // The camera is kept for the scale of the health labels below.
                var camera = Scenes.Camera();
                var game = Build.Root("GameManager").AddComponent<GameManager>();
                // The side borders at x ±2.8 leave a field 5.6 wide, the same width as the guide
                // area and the saver board. The top border sits at y 5.
                game.LeftBorder = Border("LeftBorder", game.transform, BorderType.Left, -2.8f, 0f, 0.1f, 12f);
                game.RightBorder = Border("RightBorder", game.transform, BorderType.Right, 2.8f, 0f, 0.1f, 12f);
                game.TopBorder = Border("TopBorder", game.transform, BorderType.Top, 0f, 5f, 6f, 0.1f);
                game.TopBorder.gameObject.tag = "TopBorder";
                // This sits at y -5.2, below the saver board at -4.2. Its tag, like "TopBorder",
                // must be defined in the project's tags, since Unity throws when an unknown tag is
                // assigned.
                var bottom = Build.Child<BoxCollider2D>("BottomTrigger", game.transform, 0f, -5.2f);
                bottom.size = new Vector2(6f, 0.1f);
                bottom.gameObject.tag = "InTrigger";
                game.BrickSlot = Build.Obj("BrickSlot", game.transform).transform;
                // These are 90 slots in 9 columns and 10 rows. For example, i = 89 is column 8,
                // row 9, at x = -2.4 + 4.8 = 2.4 and y = 4.4 - 3.6 = 0.8.
                for (int i = 0; i < 90; i++) Build.Obj($"Slot{i}", game.BrickSlot, -2.4f + 0.6f * (i % 9), 4.4f - 0.4f * (i / 9));

                var guide = Build.Root("GuideDetect");
                guide.transform.position = new Vector3(0f, -1.5f, 0f);
                guide.AddComponent<GuideDetect>();
                var area = guide.AddComponent<BoxCollider2D>();
                // The 5.6 × 3 box, centred at y -1.5, covers the full field width from y -3 to 0.
                area.size = new Vector2(5.6f, 3f);
                area.isTrigger = true;

                // The props' and equipment's scene singletons: each hides itself in Awake until shown.
                var laser = Build.Root("LaserBoard");
                laser.AddComponent<LineRenderer>();
                // The script is added after the other parts on its object. Awake runs inside
                // AddComponent on an active object, so those parts already exist by then.
                laser.AddComponent<LaserBoard>();
                Build.Root("MachineGun").AddComponent<MachineGun>();
                var saver = Build.Root("SaverBoard");
                saver.transform.position = new Vector3(0f, -4.2f, 0f);
                saver.AddComponent<Animator>();
                var saverArea = saver.AddComponent<BoxCollider2D>();
                saverArea.size = new Vector2(5.6f, 0.1f);
                saverArea.isTrigger = true;
                Build.Child<SpriteRenderer>("SaverBoardSprite", saver.transform);
                // This is added last for the same reason as LaserBoard.
                saver.AddComponent<SaverBoard>();
                var aiming = Build.Root("AimingReticle");
                aiming.transform.position = new Vector3(0f, 2f, 0f);
                aiming.AddComponent<CircleCollider2D>().isTrigger = true;
                Build.Child<SpriteRenderer>("AimingSpriteRenderer", aiming.transform);
                aiming.AddComponent<AimingReticle>();

                var texts = Build.Root("TextCanvas");
                texts.AddComponent<RectTransform>();
                texts.AddComponent<TextManager>().canvas = texts.AddComponent<Canvas>();

                var ui = Build.Root("UI");
                ui.AddComponent<RectTransform>();
                var m = ui.AddComponent<UIManager>();
                Transform t = ui.transform;
                m.UICanvas = ui.AddComponent<Canvas>();
                m.UIBrickHealthParent = Build.Obj("UIBrickHealthParent", t).transform;
                // The labels are placed in screen pixels from the centre: this scale turns them back into units.
                m.UIBrickHealthParent.localScale = Vector3.one * (2f * camera.orthographicSize / camera.pixelHeight);
                m.UIComboParent = Build.Obj("UIComboParent", t, 0f, 2f).transform;
                m.textScore = Build.Text("TextScore", t, "0", 0f, 8f);
                m.ScoreBar = Build.Child<ScoreBar>("ScoreBar", t, 0f, 7f);
                var scoreSlider = Build.Child<Slider>("ScoreSlider", m.ScoreBar.transform);
                // The slider's rect is 4 by 0.2 units.
                scoreSlider.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(4f, 0.2f);
                // The Pointer child serves as both the slider's handle and the ScoreBar's Pointer
                // field.
                scoreSlider.handleRect = Build.Obj("Pointer", scoreSlider.transform).AddComponent<RectTransform>();
                Build.Set(m.ScoreBar, "ScoreBars", scoreSlider);
                Build.Set(m.ScoreBar, "Pointer", scoreSlider.handleRect);
                for (int i = 1; i <= 3; i++)
                {
                    // Star1 to Star3 must match ScoreBar's field names. Each star's TextCriteria
                    // label is created but not stored.
                    var star = Build.Child<Image>($"Star{i}", m.ScoreBar.transform);
                    Build.Text($"TextCriteria{i}", star.transform);
                    Build.Set(m.ScoreBar, $"Star{i}", star.transform);
                }
                // The InfiniteBar takes the same spot as the score bar, at y 7.
                m.InfiniteBar = Build.Child<InfiniteBar>("InfiniteBar", t, 0f, 7f);
                Build.Set(m.InfiniteBar, "TextMaxCount", Build.Text("TextMaxCount", m.InfiniteBar.transform, "", 1f));
                Build.Set(m.InfiniteBar, "TextCurCount", Build.Text("TextCurCount", m.InfiniteBar.transform, "", -1f));
                m.InfiniteProgressBar = Build.Child<InfiniteProgressBar>("InfiniteProgressBar", t, 0f, 6.5f);
                Build.Set(m.InfiniteProgressBar, "TextCountDown", Build.Text("TextCountDown", m.InfiniteProgressBar.transform));
                Build.Set(m.InfiniteProgressBar, "SliderCount", Build.Child<Slider>("SliderCount", m.InfiniteProgressBar.transform));
                m.ComboEffectText = Build.Child<ComboEffectText>("ComboEffectText", t, 0f, 1f);
                m.ComboEffectText.TextAllClear = Build.Text("TextAllClear", m.ComboEffectText.transform, "All Clear");
                m.ComboEffectText.TextLucky = Build.Text("TextLucky", m.ComboEffectText.transform, "Lucky");
                var comboHit = Build.Obj("UIComboHit", t, 0f, 3f);
                comboHit.AddComponent<CanvasGroup>();
                m.UIComboHit = Build.Set(comboHit.AddComponent<UIComboHit>(), "Text", Build.Text("TextComboHit", comboHit.transform));
                Build.Button("ButtonPause", t, m.Click_Pause, 2.4f, 8f);

                // The fire ball button starts inactive.
                var fire = Build.Obj("UIFireBall", t, 0f, -6f, active: false);
                m.UIFireBall = fire.AddComponent<ButtonBase>();
                fire.AddComponent<UIFireBallCountDown>();
                Build.Child<Image>("SliderCountDown", fire.transform);

                m.UIEquipBox = Build.Child<UIEquipBox>("UIEquipBox", t, 0f, 6f);
                for (int i = 1; i <= 6; i++)
                {
                    // The six slots run from x -1.25 to 1.25 in steps of 0.5.
                    Build.Child<Image>("Image", Build.Obj($"EquipImage{i}", m.UIEquipBox.transform, -1.25f + 0.5f * (i - 1)).transform);
                }
                var countDowns = Build.Obj("UIPropCountDownParent", t, -2f, 5f).transform;
                Build.Set(m, "UIPropCountDownParent", countDowns);
                Build.Set(m, "UIPropCountDownPrefab", Build.Prefab("UIPropCountDown", go =>
                {
                    go.AddComponent<UIPropCountDown>();
                    Build.Child<Image>("PropImage", go.transform);
                    Build.Child<Image>("SliderCountDown", go.transform);
                    Build.Text("TextCountDown", go.transform);
                }).GetComponent<UIPropCountDown>());

                var bottomBar = Build.Obj("BottomBar", t, 0f, -8f).transform;
                var props = Build.Child<UIPropCount>("UIPropCount", bottomBar).transform;
                // There is one button per PropEnums entry, named after it and 0.6 apart from x
                // -2.1. For example, the eighth sits at -2.1 + 4.2 = 2.1.
                for (int i = 0; i < PropComponent.PropEnums.Length; i++)
                {
                    var b = Build.Button($"Prop{PropComponent.PropEnums[i]}", props, null, -2.1f + 0.6f * i);
                    Build.Text("TextCount", b.transform);
                }
                var equips = Build.Child<UIEquipCount>("UIEquipCount", bottomBar, 0f, -1f).transform;
                // There is one button per EquipStats entry, 0.6 apart from x -1.2. For example,
                // the fifth sits at -1.2 + 2.4 = 1.2.
                for (int i = 0; i < EquipComponent.EquipStats.Length; i++)
                {
                    var b = Build.Button($"Equip{EquipComponent.EquipStats[i]}", equips, null, -1.2f + 0.6f * i);
                    Build.Text("TextCount", b.transform);
                }
                var stat = Build.Child<UIGlobalStat>("UIGlobalStat", bottomBar, 0f, -2f).transform;
                // These are the same five stat names as the Home scene's stat popup, in the same
                // order.
                foreach (var name in new[] { "Damage", "Size", "Critical", "Width", "Accuracy" })
                {
                    Build.Text("Text", Build.Obj($"Text_{name}", stat).transform);
                }
                var doubleClick = Build.Child<UIDoubleClickCheck>("DoubleClickArea", t, 0f, -7f);
                doubleClick.BottomBar = bottomBar;
                doubleClick.TextHint = Build.Text("TextHint", doubleClick.transform, "Double tap to show the bar");

                m.PopupPause = Build.Popup<PopupPause>("PopupPause", t);
                m.PopupPause.ButtonResume = Build.Button("ButtonResume", m.PopupPause.Popup, null, 0f, 1f);
                m.PopupPause.ButtonExit = Build.Button("ButtonExit", m.PopupPause.Popup, null, 0f, -1f);
                // The assignment is chained, so c is the same popup that is stored on UIManager.
                var c = m.PopupContinue = Build.Popup<PopupContinue>("PopupContinue", t);
                Transform p = c.Popup;
                c.TextContinue = Build.Text("TextContinue", p, "Continue?", 0f, 3f);
                c.TextGameOver = Build.Text("TextGameOver", p, "Game Over", 0f, 3f);
                c.TextScore = Build.Text("TextScore", p, "0", 0f, 2f);
                c.ButtonContinueAd = Build.Button("ButtonContinueAd", p, c.ClickContinueAd, -1f, 0f);
                c.iconAds = Build.Obj("IconAds", c.ButtonContinueAd.transform);
                c.ButtonContinueGem = Build.Button("ButtonContinueGem", p, c.ClickContinueGem, 1f, 0f);
                c.ButtonNoThanks = Build.Button("ButtonNoThanks", p, c.ClickNoThanks, 0f, -2f);
                // No listener is added here.
                c.ButtonShare = Build.Button("ButtonShare", p, null, -1f, -3f);
                c.ButtonReturn = Build.Button("ButtonReturn", p, c.ClickReturn, 0f, -3f);
                Build.Done();
            });
        }

        /// <summary>A thin solid border on the Border layer that also pushes a ball back in while it overlaps.</summary>
        private static Transform Border(string name, Transform parent, BorderType type, float x, float y, float w, float h)
        {
            var go = Build.Obj(name, parent, x, y);
            go.layer = Constant.Layer.Border;
            go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
            // A second box of the same size, set as a trigger, sits on the solid one. Both are on
            // the Border layer.
            var trigger = go.AddComponent<BoxCollider2D>();
            trigger.size = new Vector2(w, h);
            trigger.isTrigger = true;
            // BorderType is set by field name, so the string must match TriggerBorder's field.
            Build.Set(go.AddComponent<TriggerBorder>(), "BorderType", type);
            return go.transform;
        }
    }
}
