/*
 * Runs two brick-breaking modes over shared static state. In endless mode, InitInfinite reads a
 * table row and starts a coroutine that resets the counters, maps the scene's brick slots, counts
 * down three seconds and then starts waves. Each wave drops bricks into random free slots, and a
 * timer schedules the next wave until the on-screen count passes the row's maximum, which ends the
 * game. Destroyed bricks, reported through the brick-hide event, free their slot, add to the
 * score, and every ten of them raise the round, which sets wave size, wave interval and brick hp.
 * In level mode, InitLevel loads a compressed level asset whose callback spawns its bricks and
 * derives the star thresholds that FinishLevel uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Scripts.Custom._2_Play;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Game.UI;
using App.Scripts.Custom.Manager.Loading;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Custom.Manager.Prop;
using App.Scripts.Custom.Manager.Statistic;
using App.Scripts.Custom.Manager.Timer;
using App.Scripts.Utility;
using DG.Tweening;
using GameFramework;
using GameFramework.DataTable;
using GameFramework.Resource;
using MEC;
using UnityEngine;
using Random = UnityEngine.Random;

namespace App.Scripts.Custom.Manager.Level
{
    /// <summary>
    /// Bookkeeping for one spawn point in endless mode: HasBrick is set when a brick is placed
    /// there and cleared when that brick hides.
    /// </summary>
    public class BrickSlotInfo
    {
        /// <summary>
        /// Key of this slot in the slot map, numbered in the order the slot transforms are
        /// enumerated.
        /// </summary>
        public int Index;
        public Vector3 Position;
        public bool HasBrick;
    }

    /// <summary>
    /// The endless counters are static, so one endless run is tracked at a time and each start
    /// resets them.
    /// </summary>
    public class LevelComponent : GFC
    {
        /// <summary>
        /// Static and built only once, so the slot positions are captured on the first endless run
        /// and reused by every later run, each of which starts with every slot free.
        /// </summary>
        private static readonly Dictionary<int, BrickSlotInfo> BrickSlotMap = new Dictionary<int, BrickSlotInfo>();

        /// <summary>
        /// Filled in OnPreloadComplete; InitInfinite reads row CurrentInfiniteNumber from it, so it
        /// must run after preload.
        /// </summary>
        public IDataTable<DRInfinite> TableInfinite;
        public int CurrentInfiniteNumber;
        /// <summary>
        /// Row of the running endless mode; its MaxCount becomes the brick limit.
        /// </summary>
        public static DRInfinite CurrentInfinite;
        private static int m_InfiniteDestroyCount;
        private static int m_InfiniteExtraScore;
        /// <summary>
        /// Starts at 1 and grows by one per ten destroyed bricks; the wave tables and brick hp all
        /// read it.
        /// </summary>
        private static int InfiniteRound = 1;
        private static int InfiniteMaxBrickCount;
        private static int m_InfiniteCurBrickCount;
        /// <summary>
        /// Number of waves started this run, used here only in the timer's name.
        /// </summary>
        private static int InfiniteGenCount;
        /// <summary>
        /// Hp added per round; with 1, a round n brick carries n plus the damage bonus.
        /// </summary>
        private static int BaseRoundHp = 1;
        /// <summary>
        /// One timer shared by all waves: rebuilt after each wave, and cancelled on end, on restart
        /// and by SatisfyInfiniteCondition.
        /// </summary>
        private static Timer.Timer InfiniteNextGenTimer = new Timer.Timer();

        /// <summary>
        /// Setting this also redraws the score text with the combined score, skipped when no
        /// UIManager exists.
        /// </summary>
        private static int InfiniteDestroyCount
        {
            get => m_InfiniteDestroyCount;
            set
            {
                m_InfiniteDestroyCount = value;
                if (MonoSingleton<UIManager>.Instance == null)
                {
                    return;
                }

                MonoSingleton<UIManager>.Instance.textScore.text = GameFramework.Utility.Text.Format("{0}", InfiniteFinalScore);
            }
        }

        /// <summary>
        /// Bonus score from AddInfiniteScore; like the destroy count, its setter redraws the score
        /// text.
        /// </summary>
        private static int InfiniteExtraScore
        {
            get => m_InfiniteExtraScore;
            set
            {
                m_InfiniteExtraScore = value;
                if (MonoSingleton<UIManager>.Instance == null)
                {
                    return;
                }

                MonoSingleton<UIManager>.Instance.textScore.text = GameFramework.Utility.Text.Format("{0}", InfiniteFinalScore);
            }
        }

        /// <summary>
        /// Shown and reported score: one point per destroyed brick plus bonus, e.g. 25 bricks and
        /// 40 bonus give 65.
        /// </summary>
        public static int InfiniteFinalScore => m_InfiniteDestroyCount + m_InfiniteExtraScore;

        /// <summary>
        /// On-screen brick count; the setter pushes it to the endless bar with no null check, so it
        /// needs a live UIManager.
        /// </summary>
        private static int InfiniteCurBrickCount
        {
            get => m_InfiniteCurBrickCount;
            set
            {
                m_InfiniteCurBrickCount = value;
                MonoSingleton<UIManager>.Instance.InfiniteBar.UpdateCurCount(m_InfiniteCurBrickCount);
            }
        }

        /// <summary>
        /// Entry point for endless mode: picks the row, caches its brick limit and starts setup as
        /// a coroutine tied through CancelWith to the GameManager's game object.
        /// </summary>
        public void InitInfinite()
        {
            CurrentInfinite = TableInfinite.GetDataRow(CurrentInfiniteNumber);
            InfiniteMaxBrickCount = CurrentInfinite.MaxCount;
            Timing.RunCoroutine(InitInfiniteMode().CancelWith(MonoSingleton<GameManager>.Instance.gameObject));
        }

        /// <summary>
        /// Clears props, cancels the pending wave and countdown, ends the combo display and stops
        /// listening for hidden bricks, so later hides no longer change the endless counters, then
        /// reports the final score.
        /// </summary>
        public static void EndInfinite()
        {
            GameManager.ClearAllPropEquipAndStat();

            //取消任务
            InfiniteNextGenTimer.CancelUseRealTime();
            MonoSingleton<UIManager>.Instance.InfiniteProgressBar.CancelCountDown();
            MonoSingleton<UIManager>.Instance.UIComboHit.ComboHitOver();

            BaseBrickEntity.OnBrickHide -= OnBrickHide;
            //上报游戏分数
            PlayManager.ReportScore(InfiniteFinalScore);
        }

        /// <summary>
        /// Setup runs in timed steps: after 0.1 s it subscribes to brick hides and resets state,
        /// after a further 0.5 s it builds or reuses the slot map, then it shows a three-second
        /// countdown before the first wave.
        /// </summary>
        private static IEnumerator<float> InitInfiniteMode()
        {
            yield return Timing.WaitForSeconds(0.1f);
            BaseBrickEntity.OnBrickHide += OnBrickHide;

            // Fixed max hp for this mode, while level mode uses the highest hp in its level asset.
            BrickComponent.MaxHpInThisTime = 27;
            //当前轮次 默认从第1轮开始
            InfiniteRound = 1;
            //本次模式该产生任务次数
            InfiniteGenCount = 0;
            // The backing fields are reset directly, bypassing the setters' redraws; the score
            // text is then written once.
            m_InfiniteDestroyCount = 0;
            m_InfiniteExtraScore = 0;
            MonoSingleton<UIManager>.Instance.textScore.text = GameFramework.Utility.Text.Format("{0}", InfiniteFinalScore);
            InfiniteCurBrickCount = 0;
            // Clears any timer left from an earlier run so an old wave cannot fire into the new
            // one.
            InfiniteNextGenTimer.CancelUseRealTime();
            GameManager.ShowBoardAndBall();

            yield return Timing.WaitForSeconds(0.5f);

            //构建槽位map
            if (BrickSlotMap.Count == 0)
            {
                int index = 0;
                // Slot indices follow the child order of the BrickSlot transform, starting at 0.
                foreach (Transform trans in MonoSingleton<GameManager>.Instance.BrickSlot)
                {
                    BrickSlotInfo info = new BrickSlotInfo
                    {
                        Index = index, Position = trans.position, HasBrick = false
                    };
                    BrickSlotMap[index++] = info;
                }
            }
            // Every slot starts empty each run, even when the map was built by an earlier run.
            foreach (BrickSlotInfo info in BrickSlotMap.Values) info.HasBrick = false;

            MonoSingleton<UIManager>.Instance.InfiniteBar.UpdateMaxCount(InfiniteMaxBrickCount);
            MonoSingleton<UIManager>.Instance.InfiniteProgressBar.SetCountDown(3);


            yield return Timing.WaitForSeconds(3);
            // The first wave is started directly; later ones come from the timer.
            Timing.RunCoroutine(StartGenTask().CancelWith(MonoSingleton<GameManager>.Instance.gameObject));
        }

        /// <summary>
        /// Ends the game one frame after the brick that broke the limit was placed.
        /// </summary>
        private static IEnumerator<float> InfiniteModeOver()
        {
            yield return Timing.WaitForOneFrame;
            GameManager.GameOver();
        }

        //方式是允许砖块在屏幕存在的数量超过最大数量
        private static IEnumerator<float> StartGenTask()
        {
            // One wave: counts it, then places bricks 0.2 s apart. The loop bound is read again on
            // each pass, so a round rise mid-wave can lengthen the wave. E.g. round 1 gives 4
            // bricks, then a 5 s wait.
            InfiniteGenCount++;
            for (int i = 0; i < GetInfiniteGenCountPerTime(); i++)
            {
                yield return Timing.WaitForSeconds(0.2f);
                // If play has stopped, the wave ends without scheduling another, which ends the
                // chain of waves.
                if (MonoSingleton<PlayManager>.Instance.IsPlaying)
                {
                    // True means the limit was passed: the game-over coroutine starts and no
                    // further wave is scheduled.
                    if (GenNewBrick())
                    {
                        Timing.RunCoroutine(InfiniteModeOver().CancelWith(MonoSingleton<GameManager>.Instance.gameObject));
                        yield break;
                    }
                }
                else
                {
                    yield break;
                }
            }


            // After a full wave, the UI countdown and the timer get the same interval, so both
            // show the same wait.
            var infiniteGenInterval = GetInfiniteGenInterval();
            MonoSingleton<UIManager>.Instance.InfiniteProgressBar.SetCountDown(infiniteGenInterval);
            BuildTimer(infiniteGenInterval);
        }

        private static void BuildTimer(float infiniteGenInterval)
        {
            // When the interval elapses, the timer calls NextGenTask, continuing the chain of
            // waves.
            InfiniteNextGenTimer.Build(infiniteGenInterval, NextGenTask);
            InfiniteNextGenTimer.Name = $"无尽任务{InfiniteGenCount}";
        }

        private static void NextGenTask()
        {
            Timing.RunCoroutine(StartGenTask().CancelWith(MonoSingleton<GameManager>.Instance.gameObject));
        }

        /// <summary>
        /// Wait between waves by round: 5 s for rounds 1 to 4, 8 s for 5 to 8, and 10 s from round
        /// 9 on.
        /// </summary>
        private static float GetInfiniteGenInterval()
        {
            switch (InfiniteRound)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    return 5;
                case 5:
                case 6:
                case 7:
                case 8:
                    return 8;
                case 9:
                case 10:
                case 11:
                default:
                    return 10;
            }
        }

        /// <summary>
        /// Bricks per wave by round: 4 for rounds 1-2, 5 for 3-4, 6 for 5-6, 7 for 7-8, then 8.
        /// </summary>
        private static int GetInfiniteGenCountPerTime()
        {
            switch (InfiniteRound)
            {
                case 1:
                case 2:
                    return 4;
                case 3:
                case 4:
                    return 5;
                case 5:
                case 6:
                    return 6;
                case 7:
                case 8:
                    return 7;
                default:
                    return 8;
            }
        }

        /// <summary>
        /// Destroyed bricks per round step; OnBrickHide raises the round each time the total is a
        /// multiple of this.
        /// </summary>
        private static int GetInfiniteRoundUpgradeCount()
        {
            return 10;
        }

        /// <summary>
        /// Brick hp grows with the round and with half the player's damage, rounded up. E.g. round
        /// 3 with damage 5 gives 3 + ceil(2.5) = 6.
        /// </summary>
        private static int GetInfiniteHpByRound()
        {
            return InfiniteRound * BaseRoundHp + Mathf.CeilToInt(0.5f * (int)GameRoot.Stat.Damage);
        }

        /// <summary>
        /// Stops the pending wave and its countdown without ending the mode; nothing restarts the
        /// chain of waves short of InitInfinite.
        /// </summary>
        public static void SatisfyInfiniteCondition()
        {
            InfiniteNextGenTimer.CancelUseRealTime();
            MonoSingleton<UIManager>.Instance.InfiniteProgressBar.CancelCountDown();
        }

        //生成新砖
        private static bool GenNewBrick()
        {
            // Collects every free slot and picks one at random.
            BrickSlotInfo[] leftSlots = BrickSlotMap.Values.Where(info => !info.HasBrick).ToArray();
            BrickSlotInfo chosenSlot = leftSlots[GameFramework.Utility.Random.GetRandom(leftSlots.Length)];

            // The slot index goes with the brick, which gets the current round's hp and no equip
            // or prop.
            GameRoot.Brick.ShowBrick(chosenSlot.Index, GetInfiniteHpByRound(), chosenSlot.Position, EquipStat.None, PropEnum.None);
            chosenSlot.HasBrick = true;
            InfiniteCurBrickCount++;

            // Over the limit, not at it: with MaxCount 20, the 21st brick on screen ends the run.
            if (InfiniteCurBrickCount > InfiniteMaxBrickCount)
            {
                return true;
            }

            return false;
        }

        //砖块消除 这里刷新满槽砖块计数
        private static void OnBrickHide(BaseBrickEntity brick)
        {
            // Lowers the on-screen count and adds a point through the setter; the round rises on
            // each tenth destroyed brick, i.e. the 10th, 20th and so on.
            InfiniteCurBrickCount--;
            InfiniteDestroyCount++;
            if (InfiniteDestroyCount % GetInfiniteRoundUpgradeCount() == 0)
            {
                InfiniteRound++;
            }

            // Frees the slot keyed by the brick's data index; an index missing from the map makes
            // the dictionary indexer throw.
            BrickSlotMap[brick.Data.Index].HasBrick = false;
        }

        /// <summary>
        /// Adds bonus points to the endless score and redraws it through the setter.
        /// </summary>
        public static void AddInfiniteScore(int deltaScore)
        {
            InfiniteExtraScore += deltaScore;
        }

        #region  闯关模式

        /// <summary>
        /// Raised by FinishLevel before the results are written.
        /// </summary>
        public static event OnLevelFinished OnLevelFinished;

        public IDataTable<DRLevel> TableLevel;
        public int CurrentLevelNumber { get; set; }
        private static DRLevel CurrentLevel;
        /// <summary>
        /// Score of the running level; reset by InitLevel and raised by AddLevelScore.
        /// </summary>
        public static int LevelScore { get; set; }

        private static LevelConfig LevelConfig;
        /// <summary>
        /// Star thresholds computed when the level asset loads; GetStar reads only the second and
        /// third.
        /// </summary>
        private static int Criteria1;
        private static int Criteria2;
        private static int Criteria3;

        /// <summary>
        /// Fetches both data tables once preload is done, as both Init methods read rows from them.
        /// </summary>
        protected override void OnPreloadComplete()
        {
            TableLevel = GameRoot.DataTable.GetDataTable<DRLevel>();
            TableInfinite = GameRoot.DataTable.GetDataTable<DRInfinite>();
        }

        /// <summary>
        /// Resets the score and starts an asynchronous load; bricks and thresholds appear only in
        /// the load callback.
        /// </summary>
        public void InitLevel()
        {
            LevelScore = 0;
            CurrentLevel = TableLevel.GetDataRow(CurrentLevelNumber);
            LoadLevelAsset(CurrentLevel.FilePath);
        }

        /// <summary>
        /// The score must exceed a threshold, not just meet it: a score equal to Criteria3 still
        /// gives 2 stars, and anything up to Criteria2 gives 1.
        /// </summary>
        public int GetStar(int score)
        {
            if (score > Criteria3)
            {
                return 3;
            }

            if (score > Criteria2)
            {
                return 2;
            }

            return 1;
        }

        /// <summary>
        /// The score is read after OnLevelFinished fires, so points added by its listeners still
        /// count toward the star.
        /// </summary>
        public void FinishLevel()
        {
            MonoSingleton<GuideDetect>.Instance.Hide(); //由于使用了撤销功能，游戏结束时需要隐藏透明资源
            MonoSingleton<GameManager>.Instance.IsAllClear = true;
            GameManager.ClearAllPropEquipAndStat();
            OnLevelFinished?.Invoke();
            int score = LevelScore;
            int star = GetStar(score);

            MonoSingleton<PlayManager>.Instance.Score = score;
            MonoSingleton<PlayManager>.Instance.IsResultSucceed = true;
            MonoSingleton<PlayManager>.Instance.CountPlay++;
            MonoSingleton<PlayManager>.Instance.CountAllClear++;
            // Taken from the loaded level's brick count, not from a live tally.
            MonoSingleton<PlayManager>.Instance.CountBreakBrick = LevelConfig.BrickConfigs.Length;
            GameData.FinishLevel(CurrentLevelNumber, star);
        }

        private void LoadLevelAsset(string levelConfigAssetPath)
        {
            // The shared static callback object routes the result to LoadAssetSuccessCallback.
            GameRoot.Resource.LoadAsset(levelConfigAssetPath, loadAssetCallbacks);
        }

        private static readonly LoadAssetCallbacks loadAssetCallbacks =
            new LoadAssetCallbacks(LoadAssetSuccessCallback);

        private static void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userdata)
        {
            // The asset's bytes are unzipped and then read with ES3 as a LevelConfig.
            LevelConfig = ES3.Deserialize<LevelConfig>(GameFramework.Utility.Zip.Decompress(((TextAsset)asset).bytes));
            BrickConfig[] brickConfigs = LevelConfig.BrickConfigs;

            BrickComponent.MaxHpInThisTime =
                brickConfigs.Max(config => config.Hp); //当前最大hp，目的是用于ui展示 (新砖出场时数字放大效果)

            foreach (BrickConfig levelBrickConfig in brickConfigs)
            {
                // A brick with no matching animation entry gets the default BrickAnim.
                BrickAnim anim = LevelConfig.GetBrickAnim(levelBrickConfig.Index);
                GameRoot.Brick.ShowBrick(levelBrickConfig, anim);
            }

            //分数计算
            int criteria = 0;
            // Thresholds: 10 points per brick plus total hp give Criteria1, then those two parts
            // scaled by 1.2 and 1.3, and by 1.4 and 1.6, each truncated. E.g. bricks of hp 2, 3
            // and 5 give Criteria1 = 30 + 10 = 40.
            int hpSum = 0;
            foreach (var brickConfig in brickConfigs)
            {
                criteria += 10;
                hpSum += brickConfig.Hp;
            }

            Criteria1 = criteria + hpSum;
            Criteria2 = (int)(criteria * 1.2f) + (int)(hpSum * 1.3f);
            Criteria3 = (int)(criteria * 1.4f) + (int)(hpSum * 1.6f);
            
            // The score bar shows all three thresholds.
            MonoSingleton<UIManager>.Instance.ScoreBar.SetData(Criteria1, Criteria2, Criteria3);

            // Board and ball appear only after all bricks are placed.
            GameManager.ShowBoardAndBall();
        }

        #endregion

        #region  通用方法

        /// <summary>
        /// Adds to the level score and passes both the total and the change to the UI.
        /// </summary>
        public static void AddLevelScore(int deltaScore)
        {
            LevelScore += deltaScore;
            MonoSingleton<UIManager>.Instance.AddScore(LevelScore, deltaScore);
        }

        /// <summary>
        /// Level-mode teardown only clears props, equips and stats.
        /// </summary>
        public static void EndLevel()
        {
            GameManager.ClearAllPropEquipAndStat();
        }

        #endregion
    }
}
