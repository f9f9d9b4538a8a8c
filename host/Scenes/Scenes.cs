// The scenes of the game, built in plain C# as the editor holds them: only the objects, components, children
// and inspector references that the code looks up.
using System;
using System.Linq;
using App.Scripts.Custom;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Audio;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Combo;
using App.Scripts.Custom.Manager.Equip;
using App.Scripts.Custom.Manager.Level;
using App.Scripts.Custom.Manager.Level.Config;
using App.Scripts.Custom.Manager.Localization;
using App.Scripts.Custom.Manager.Mobile;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Prop;
using App.Scripts.Custom.Manager.Statistic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityGameFramework.Runtime;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Scenes
    {
        /// <summary>Registers the builder of every scene that the code loads.</summary>
        public static void Register()
        {
            Build.Reset();
            SceneManager.Register(Start.BootScene, () => Camera());
            HomeScene.Register();
            LoadingScene.Register();
            PlayScene.Register();
            PoolsScene.Register();
            TestScene.Register();
            LevelMakerScene.Register();
            ResultScene.Register();
        }

        /// <summary>
        /// The boot objects that live across scenes: GameRoot with its components, and PlayManager, which starts the
        /// game's own flow; a scene made for the editor opens with GameRoot alone.
        /// </summary>
        public static void CreateBootObjects(bool player)
        {
            GameObject root = Build.Root("GameRoot");
            Object.DontDestroyOnLoad(root);
            foreach (var type in new[]
            {
                typeof(BaseComponent), typeof(ConfigComponent), typeof(DataTableComponent), typeof(EventComponent),
                typeof(ResourceComponent), typeof(EntityComponent), typeof(WebRequestComponent),
                typeof(AdvertisementComponent), typeof(AudioComponent), typeof(BallComponent), typeof(BoardComponent),
                typeof(BrickComponent), typeof(ComboComponent), typeof(EquipComponent), typeof(LevelComponent),
                typeof(PoolComponent), typeof(PropComponent), typeof(StatComponent), typeof(I2LocalizationComponent),
                typeof(GameServicesComponent),
                typeof(GameRootComponent)
            })
            {
                root.AddComponent(type);
            }
            WireBrick(root.GetComponent<BrickComponent>());
            Build.Set(root.GetComponent<ComboComponent>(), "LevelModeScoreSprites", Sprites("ComboLevel", 11));
            Build.Set(root.GetComponent<ComboComponent>(), "InfiniteModeScoreSprites", Sprites("ComboInfinite", 11));
            Build.Set(root.GetComponent<EquipComponent>(), "EquipSprites", Sprites("Equip", Enum.GetValues(typeof(EquipStat)).Length - 1));
            Build.Set(root.GetComponent<PropComponent>(), "PropSprites", Sprites("Prop", Enum.GetValues(typeof(PropEnum)).Length - 1));
            // The CSV that LoadURL merges: I2_LOCALIZATION_URL (http(s), file or asset path), else the shipped one.
            Build.Set(root.GetComponent<I2LocalizationComponent>(), "URL", Environment.GetEnvironmentVariable("I2_LOCALIZATION_URL") ?? "Assets/I2/Remote.csv");
            Build.Set(root.GetComponent<I2LocalizationComponent>(), "Category", "Remote");

            if (!player)
            {
                Build.Done();
                return;
            }
            GameObject play = Build.Root("PlayManager");
            Build.Set(play.AddComponent<PlayManager>(), "GameServices", root.GetComponent<GameServicesComponent>());
            var common = Build.Child<CommonUI>("CommonUI", play.transform);
            var wealth = Build.Child<UIWealth>("UIWealth", common.transform, 0f, 9f);
            Build.Set(wealth, "TextCoin", Build.Text("TextCoin", wealth.transform, "", -2f));
            Build.Set(wealth, "TextGem", Build.Text("TextGem", wealth.transform, "", 2f));
            common.UIWealth = wealth;
            GameObject toast = Build.Obj("Toast", common.transform);
            Build.Set(common, "Toast", toast);
            Build.Set(common, "TextToast", Build.Text("TextToast", toast.transform));
            Build.Done();
        }

        /// <summary>Blank placeholder sprites, one an index.</summary>
        public static Sprite[] Sprites(string name, int count) =>
            Enumerable.Range(0, count).Select(i => Sprite.Create($"{name}{i}")).ToArray();

        /// <summary>The brick art: sprites by hp, colours by hp, one sprite a shape and a type, the metal brick.</summary>
        private static void WireBrick(BrickComponent brick)
        {
            var colors = new[] { Color.green, Color.white, Color.red };
            var colorAsset = new BrickColors { Colors = new Color[colors.Length] };
            var conf = new BrickSpriteConf();
            foreach (BrickShape shape in Enum.GetValues(typeof(BrickShape)))
            {
                conf.BrickShapeDictionary[shape] = new BrickSprite { Brick = Sprite.Create($"Brick{shape}"), Border = Sprite.Create($"Border{shape}") };
            }
            foreach (BrickType type in Enum.GetValues(typeof(BrickType)))
            {
                conf.BrickTypeDictionary[type] = Sprite.Create($"BrickType{type}");
            }
            Build.Set(brick, "BrickSprites", Sprites("BrickHp", 3));
            Build.Set(brick, "BrickColors", colors);
            Build.Set(brick, "BrickColor", colorAsset);
            Build.Set(brick, "MetalBrick", Sprite.Create("MetalBrick"));
            brick.BrickSpriteConf = conf;
        }

        /// <summary>Every scene has its camera.</summary>
        public static Camera Camera()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0f, 0f, -10f);
            return camera.AddComponent<Camera>();
        }
    }
}
