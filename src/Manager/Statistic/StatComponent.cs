/*
 * Holds three run-wide stats, damage, size and critical, which are created lazily and report each
 * value change through the static OnStatUpdate with the matching EquipStat. Width and Accuracy are
 * not kept here; they are routed to the stats of BoardComponent.CurBoard, so those calls need a
 * current board. The second region stores per-skin upgrade values with ES3, under keys built from
 * the skin id and the stat name, and clamps them to a per-stat ceiling when saving.
 */
using App.Scripts.Custom.Manager.Board;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Statistic
{
    /// <summary>
    /// Global stat bonuses of the run (added to every ball), equipment modifiers, and the saved
    /// per-skin upgrade values of balls and boards.
    /// </summary>
    public class StatComponent : GFC
    {
        public static event OnStatUpdate OnStatUpdate;

        private Stat stat_Damage;
        private Stat stat_Size;
        private Stat stat_Critical;

        public float Damage   => GlobalStat(EquipStat.Damage).Value;
        public float Size     => GlobalStat(EquipStat.Size).Value;
        public float Critical => GlobalStat(EquipStat.Critical).Value;

        #region 全局属性

        private Stat GlobalStat(EquipStat equipStat)
        {
            // All three stats are created together on the first call from any member, so testing
            // one field is enough. They start at base 0, so Damage reads 0 until a modifier is
            // added.
            if (stat_Damage == null)
            {
                stat_Damage   = Stat.Acquire(0f);
                stat_Size     = Stat.Acquire(0f);
                stat_Critical = Stat.Acquire(0f);
                stat_Damage.OnStatValueChanged   += () => StatValueChanged(EquipStat.Damage);
                stat_Size.OnStatValueChanged     += () => StatValueChanged(EquipStat.Size);
                stat_Critical.OnStatValueChanged += () => StatValueChanged(EquipStat.Critical);
            }

            switch (equipStat)
            {
                case EquipStat.Damage:
                    return stat_Damage;
                case EquipStat.Size:
                    return stat_Size;
                case EquipStat.Critical:
                    return stat_Critical;
                // If there is no current board, these two cases throw NullReferenceException.
                case EquipStat.Width:
                    return BoardComponent.CurBoard.Stat_Width;
                case EquipStat.Accuracy:
                    return BoardComponent.CurBoard.Stat_Accuracy;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(equipStat), equipStat, null);
            }
        }

        /// <summary>
        /// Width and Accuracy go to the current board's stats, the others to the global bonuses.
        /// </summary>
        public void AddModFlat(EquipStat equipStat, float value, object source)
        {
            // The target stat owns the new modifier. RemoveMod later drops every modifier added
            // with that same source object, not just one.
            GlobalStat(equipStat).AddModifier(StatModifier.Acquire(value, StatModType.Flat, source));
        }

        public bool RemoveMod(EquipStat equipStat, object source)
        {
            return GlobalStat(equipStat).RemoveAllModifiersFromSource(source);
        }

        /// <summary>
        /// Drops every global bonus and the modifiers this component put on the current board.
        /// </summary>
        public void ClearAllStat()
        {
            GlobalStat(EquipStat.Damage).ClearAllModifiers();
            GlobalStat(EquipStat.Size).ClearAllModifiers();
            GlobalStat(EquipStat.Critical).ClearAllModifiers();
            // On the board, only modifiers whose source is this component object are removed;
            // those added through AddModFlat with another source stay.
            if (BoardComponent.CurBoard != null)
            {
                BoardComponent.CurBoard.Stat_Width?.RemoveAllModifiersFromSource(this);
                BoardComponent.CurBoard.Stat_Accuracy?.RemoveAllModifiersFromSource(this);
            }
        }

        public void StatValueChanged(EquipStat equipStat)
        {
            OnStatUpdate?.Invoke(equipStat);
        }

        #endregion

        #region 皮肤升级属性

        /// <summary>
        /// Value of a skin that was never upgraded, and the most it can be upgraded to.
        /// </summary>
        private static (float start, float max) Limit(EquipStat equipStat)
        {
            // Example: an unsaved Critical reads 0.05 and can be raised up to 0.5.
            switch (equipStat)
            {
                case EquipStat.Damage:
                    return (1f, 10f);
                case EquipStat.Size:
                    return (1f, 2f);
                case EquipStat.Critical:
                    return (0.05f, 0.5f);
                case EquipStat.Width:
                    return (1f, 2f);
                case EquipStat.Accuracy:
                    return (3f, 6f);
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(equipStat), equipStat, null);
            }
        }

        /// <summary>
        /// For ball 3 and Damage the key is BallStat_3_Damage; board keys follow the same pattern
        /// with BoardStat.
        /// </summary>
        private static string BallKey(int ballId, EquipStat equipStat) => $"BallStat_{ballId}_{equipStat}";

        private static string BoardKey(int boardId, EquipStat equipStat) => $"BoardStat_{boardId}_{equipStat}";

        /// <summary>
        /// A key that was never saved yields the stat's start value, not zero.
        /// </summary>
        private static float Load(string key, EquipStat equipStat) => ES3.Load(key, Limit(equipStat).start);

        /// <summary>
        /// True while the stat is still under its maximum.
        /// </summary>
        private static bool Check(string key, EquipStat equipStat) => Load(key, equipStat) < Limit(equipStat).max - 0.0001f;

        /// <summary>
        /// Only the top is clamped: saving 2.3 for Size stores 2, while a value below the start
        /// value is stored as given.
        /// </summary>
        private static void Save(string key, EquipStat equipStat, float value) => ES3.Save(key, Mathf.Min(value, Limit(equipStat).max));

        public float GetBallStat(int ballId, EquipStat equipStat) => Load(BallKey(ballId, equipStat), equipStat);

        /// <summary>
        /// Check counts a stat as maxed 0.0001 below its ceiling, so a Critical saved as 0.49995
        /// after repeated float additions already returns false.
        /// </summary>
        public bool CheckBallStat(int ballId, EquipStat equipStat) => Check(BallKey(ballId, equipStat), equipStat);

        public void UpdateBallStat(int ballId, EquipStat equipStat, float value) => Save(BallKey(ballId, equipStat), equipStat, value);

        public float GetBoardStat(int boardId, EquipStat equipStat) => Load(BoardKey(boardId, equipStat), equipStat);

        public bool CheckBoardStat(int boardId, EquipStat equipStat) => Check(BoardKey(boardId, equipStat), equipStat);

        public void UpdateBoardStat(int boardId, EquipStat equipStat, float value) => Save(BoardKey(boardId, equipStat), equipStat, value);

        #endregion
    }
}
