/*
 * Holds static references to the boot object's framework and game components, so any code can
 * reach them as GameRoot.X. Init must run before any of them is read. It looks up each component,
 * loads the eight data tables and the config, and only then tells every GFC on the boot object
 * that preloading is done. A component missing from the boot object leaves its property null.
 */
using App.Scripts.Custom.Manager.Audio;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Combo;
using App.Scripts.Custom.Manager.Equip;
using App.Scripts.Custom.Manager.Level;
using App.Scripts.Custom.Manager.Localization;
using App.Scripts.Custom.Manager.Mobile;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Prop;
using App.Scripts.Custom.Manager.Statistic;
using GameFramework.DataTable;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace App.Scripts.Custom
{
    /// <summary>
    /// Every component of the boot object, reached from anywhere. Init fills it, loads the data
    /// tables and the config, then calls OnPreloadComplete on every GFC of the boot object.
    /// </summary>
    public static class GameRoot
    {
        /// <summary>{0}: the data row class name without "DR".</summary>
        public const string DataTableAssetFormat = "Assets/App/Data/DataTables/{0}.txt";
        /// <summary>
        /// Holds the same path as ConfigAssetPath.Config. Preload reads this constant, so the two
        /// must be edited together to stay equal.
        /// </summary>
        public const string ConfigAssetName = "Assets/App/Data/Config/Config.txt";

        /// <summary>
        /// Framework components. DataTable and Config must be assigned before Preload, which loads
        /// through them.
        /// </summary>
        public static BaseComponent Base { get; private set; }
        public static ConfigComponent Config { get; private set; }
        public static DataTableComponent DataTable { get; private set; }
        public static EventComponent Event { get; private set; }
        public static ResourceComponent Resource { get; private set; }
        public static EntityComponent Entity { get; private set; }
        public static WebRequestComponent WebRequest { get; private set; }

        /// <summary>
        /// The game's own components, looked up the same way.
        /// </summary>
        public static AdvertisementComponent Advertisement { get; private set; }
        public static AudioComponent Audio { get; private set; }
        public static BallComponent Ball { get; private set; }
        public static BoardComponent Board { get; private set; }
        public static BrickComponent Brick { get; private set; }
        public static ComboComponent Combo { get; private set; }
        public static EquipComponent Equip { get; private set; }
        public static GameServicesComponent GameServices { get; private set; }
        public static LevelComponent Level { get; private set; }
        public static PoolComponent Pool { get; private set; }
        public static PropComponent Prop { get; private set; }
        public static StatComponent Stat { get; private set; }
        public static I2LocalizationComponent Localization { get; private set; }

        public static void Init(GameObject boot)
        {
            Base = boot.GetComponent<BaseComponent>();
            Config = boot.GetComponent<ConfigComponent>();
            DataTable = boot.GetComponent<DataTableComponent>();
            Event = boot.GetComponent<EventComponent>();
            Resource = boot.GetComponent<ResourceComponent>();
            Entity = boot.GetComponent<EntityComponent>();
            WebRequest = boot.GetComponent<WebRequestComponent>();

            Advertisement = boot.GetComponent<AdvertisementComponent>();
            Audio = boot.GetComponent<AudioComponent>();
            Ball = boot.GetComponent<BallComponent>();
            Board = boot.GetComponent<BoardComponent>();
            Brick = boot.GetComponent<BrickComponent>();
            Combo = boot.GetComponent<ComboComponent>();
            Equip = boot.GetComponent<EquipComponent>();
            GameServices = boot.GetComponent<GameServicesComponent>();
            Level = boot.GetComponent<LevelComponent>();
            Pool = boot.GetComponent<PoolComponent>();
            Prop = boot.GetComponent<PropComponent>();
            Stat = boot.GetComponent<StatComponent>();
            Localization = boot.GetComponent<I2LocalizationComponent>();

            // Runs only after every property is assigned, since loading goes through DataTable and
            // Config.
            Preload();

            // Notifies every GFC-derived component on the boot object, including any that has no
            // property above.
            foreach (var gfc in boot.GetComponents<GFC>())
            {
                gfc.PreloadComplete();
            }
        }

        private static void Preload()
        {
            // Each data row class gets its table by the same name rule, so a new table needs its
            // own line here.
            LoadDataTable<DRBall>();
            LoadDataTable<DRBoard>();
            LoadDataTable<DRBrick>();
            LoadDataTable<DREquip>();
            LoadDataTable<DRInfinite>();
            LoadDataTable<DRLevel>();
            LoadDataTable<DRPool>();
            LoadDataTable<DRProp>();
            Config.LoadConfig(ConfigAssetName);
        }

        private static void LoadDataTable<T>() where T : class, IDataRow, new()
        {
            // Substring(2) drops the first two characters of the type name, so DRBall becomes
            // "Ball" and the path becomes Assets/App/Data/DataTables/Ball.txt, the same as
            // DRAssetPath.Get<DRBall>() gives.
            DataTable.LoadDataTable<T>(string.Format(DataTableAssetFormat, typeof(T).Name.Substring(2)));
        }
    }
}
