using App.Scripts.Custom.Manager.Prop;
using App.Scripts.Custom.Manager.Statistic;

namespace App.Scripts.Custom.Common.Data
{
    /// <summary>
    /// The player's save data. Every value is read from and written to the ES3 save file at once,
    /// so nothing is kept in memory.
    /// </summary>
    public static class GameData
    {
        private const int DefaultAdRemain = 3;

        #region 设置

        public static string UserId
        {
            get => ES3.Load("UserId", "0");
            private set => ES3.Save("UserId", value);
        }

        /// <summary>
        /// Signs the save in to a user ("0" is the guest).
        /// </summary>
        public static void InitSettings(string userId)
        {
            UserId = userId;
        }

        /// <summary>
        /// Values are written to the save file as they are set, so there is nothing left to flush.
        /// </summary>
        public static void SaveData()
        {
        }

        #endregion

        #region 货币

        public static int Coin
        {
            get => ES3.Load("Coin", 500);
            set => ES3.Save("Coin", value);
        }

        public static int Gem
        {
            get => ES3.Load("Gem", 5);
            set => ES3.Save("Gem", value);
        }

        public static int Energy
        {
            get => ES3.Load("Energy", 10);
            set => ES3.Save("Energy", value);
        }

        #endregion

        #region 皮肤

        public static int SelectBallId
        {
            get => ES3.Load("SelectBallId", 1);
            set => ES3.Save("SelectBallId", value);
        }

        public static int SelectBoardId
        {
            get => ES3.Load("SelectBoardId", 1);
            set => ES3.Save("SelectBoardId", value);
        }

        /// <summary>
        /// The first skin (id 1) is owned from the start.
        /// </summary>
        public static bool IsBallUnlock(int ballId) => ES3.Load($"BallUnlock_{ballId}", ballId == 1);

        public static void UnlockBall(int ballId) => ES3.Save($"BallUnlock_{ballId}", true);

        public static bool IsBoardUnlock(int boardId) => ES3.Load($"BoardUnlock_{boardId}", boardId == 1);

        public static void UnlockBoard(int boardId) => ES3.Save($"BoardUnlock_{boardId}", true);

        /// <summary>
        /// Ads still to watch to unlock an ad skin.
        /// </summary>
        public static int GetBallAdRemain(int ballId) => ES3.Load($"BallAdRemain_{ballId}", DefaultAdRemain);

        public static void SetBallAdRemain(int ballId, int remain) => ES3.Save($"BallAdRemain_{ballId}", remain);

        public static int GetBoardAdRemain(int boardId) => ES3.Load($"BoardAdRemain_{boardId}", DefaultAdRemain);

        public static void SetBoardAdRemain(int boardId, int remain) => ES3.Save($"BoardAdRemain_{boardId}", remain);

        #endregion

        #region 关卡

        /// <summary>
        /// A level with saved stars is reached; one without is locked.
        /// </summary>
        public static bool HasLevel(int levelNumber) => ES3.KeyExists(LevelKey(levelNumber));

        /// <summary>
        /// 0 stars means reached but not cleared.
        /// </summary>
        public static int CountLevelStar(int levelNumber) => ES3.Load(LevelKey(levelNumber), 0);

        public static bool IsLevelInit() => HasLevel(1);

        /// <summary>
        /// Opens the first level.
        /// </summary>
        public static void InitLevel() => ES3.Save(LevelKey(1), 0);

        /// <summary>
        /// Keeps the best star count of the level and opens the next one.
        /// </summary>
        public static void FinishLevel(int levelNumber, int star)
        {
            if (star > CountLevelStar(levelNumber))
            {
                ES3.Save(LevelKey(levelNumber), star);
            }

            if (!HasLevel(levelNumber + 1))
            {
                ES3.Save(LevelKey(levelNumber + 1), 0);
            }
        }

        private static string LevelKey(int levelNumber) => $"Level_{levelNumber}";

        public static int GetBestInfiniteModeScore(int infiniteId) => ES3.Load($"BestInfinite_{infiniteId}", 0);

        public static void SetBestInfiniteModeScore(int infiniteId, int score) => ES3.Save($"BestInfinite_{infiniteId}", score);

        #endregion

        #region 分数

        public static int BestScore
        {
            get => ES3.Load("BestScore", 0);
            set => ES3.Save("BestScore", value);
        }

        /// <summary>
        /// The score of the last round.
        /// </summary>
        public static int Score
        {
            get => ES3.Load("Score", 0);
            set => ES3.Save("Score", value);
        }

        #endregion

        #region 等级

        public static int PlayerLevel
        {
            get => ES3.Load("PlayerLevel", 1);
            set => ES3.Save("PlayerLevel", value);
        }

        /// <summary>
        /// Experience gained within the current level.
        /// </summary>
        public static float PlayerExp
        {
            get => ES3.Load("PlayerExp", 0f);
            set => ES3.Save("PlayerExp", value);
        }

        public static float PlayerMaxExp => GetMaxExp(PlayerLevel);

        /// <summary>
        /// Experience needed to go from this level to the next.
        /// </summary>
        public static float GetMaxExp(int level) => 100f * level;

        /// <summary>
        /// Adds the experience at once; what is left over a level carries into the next.
        /// </summary>
        public static void AddExp(int exp, out bool isLevelUp)
        {
            isLevelUp = false;
            int level = PlayerLevel;
            float playerExp = PlayerExp + exp;
            while (playerExp >= GetMaxExp(level))
            {
                playerExp -= GetMaxExp(level);
                level++;
                isLevelUp = true;
            }

            PlayerLevel = level;
            PlayerExp = playerExp;
        }

        #endregion

        #region 道具与装备

        public static int GetPropCount(PropEnum propEnum) => ES3.Load($"PropCount_{propEnum}", 1);

        public static void AddPropCount(PropEnum propEnum, int count) => ES3.Save($"PropCount_{propEnum}", GetPropCount(propEnum) + count);

        public static int GetEquipCount(EquipStat equipStat) => ES3.Load($"EquipCount_{equipStat}", 1);

        public static void AddEquipCount(EquipStat equipStat, int count) => ES3.Save($"EquipCount_{equipStat}", GetEquipCount(equipStat) + count);

        #endregion
    }
}
