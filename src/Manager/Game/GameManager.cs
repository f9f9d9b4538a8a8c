/*
 * Runs one play session. On Start it marks PlayManager as playing and builds either a level or an
 * endless run, depending on the static Mode. After all Update calls in each frame it drives
 * ACallbacks. The static Continue, GameOver and ExitGame methods, plus AddScore, route to the
 * LevelComponent call that matches Mode, so Mode must be set before the scene starts and must not
 * change during a round. GameOver and Continue work as a pair around the continue popup: GameOver
 * pauses the music and opens the popup, and Continue resumes the music, closes the popup and
 * brings the ball back.
 */
using System;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.Entity;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Equip;
using App.Scripts.Custom.Manager.Game.UI;
using App.Scripts.Custom.Manager.Level;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Custom.Manager.Prop;
using App.Scripts.Utility;
using TMPro;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Game
{
    public class GameManager : MonoSingleton<GameManager>
    {
        #region GameMode

        /// <summary>
        /// Static, so it outlives the scene; a value that matches no case makes every switch below
        /// do nothing.
        /// </summary>
        public static GameMode Mode = GameMode.LevelMode;

        #endregion
        
        #region 生命周期

        private void Start()
        {
            MonoSingleton<PlayManager>.Instance.IsPlaying = true;
            switch (Mode)
            {
                case GameMode.LevelMode:
                    GameRoot.Level.InitLevel();
                    break;
                case GameMode.InfiniteMode:
                    GameRoot.Level.InitInfinite();
                    break;
            }
        }

        /// <summary>
        /// Leaving the Play scene hides what the round left on the field.
        /// </summary>
        private void OnDestroy()
        {
            GameRoot.Entity.HideAllLoadedEntities();
        }

        /// <summary>
        /// ACallbacks.Update is driven from LateUpdate, so it runs after every component's Update
        /// in the frame.
        /// </summary>
        private void LateUpdate()
        {
            ACallbacks.Update();
        }

        #endregion

        #region Geustre

        public static void Continue()
        {
            GameRoot.Audio.ResumeBGM();
            MonoSingleton<UIManager>.Instance.PopupContinue.Close();
            GameRoot.Ball.ShowBall();
        }

        public static void ExitGame()
        {
            switch (Mode)
            {
                case GameMode.LevelMode:
                    LevelComponent.EndLevel();
                    break;
                case GameMode.InfiniteMode:
                    LevelComponent.EndInfinite();
                    break;
            }
            GameRoot.Ball.ExitGame();
        }
        
        /// <summary>
        /// Ends the round for the current Mode and opens the continue popup; Continue reverses the
        /// music pause and closes the popup.
        /// </summary>
        public static void GameOver()
        {
            GameRoot.Audio.PauseBGM();
            switch (Mode)
            {
                case GameMode.LevelMode:
                    LevelComponent.EndLevel();
                    break;
                case GameMode.InfiniteMode:
                    LevelComponent.EndInfinite();
                    break;
            }
            MonoSingleton<UIManager>.Instance.PopupContinue.Open();
        }


        public void AddScore(int deltaScore)
        {
            switch (Mode)
            {
                case GameMode.LevelMode:
                    LevelComponent.AddLevelScore(deltaScore);
                    break;
                case GameMode.InfiniteMode:
                    LevelComponent.AddInfiniteScore(deltaScore);
                    break;
            }
        }
        
        public static void ClearAllPropEquipAndStat()
        {
            PropBox.ClearAllProp();
            EquipBox.ClearAllEquip();
            GameRoot.Stat.ClearAllStat();
        }

        #endregion

        public bool IsAllClear { get; set; } = false;

        [Header("Border")] public Transform TopBorder;

        public Transform LeftBorder;

        public Transform RightBorder;

        public Transform BrickSlot;

        
        #region Show 

        /// <summary>
        /// Async void, so callers cannot await it. The ball appears only once the board task
        /// completes, and the score text is reset to "0" before anything else.
        /// </summary>
        public static async void ShowBoardAndBall()
        {
            MonoSingleton<UIManager>.Instance.textScore.text = "0";
            CommonUI.Instance.UIWealth.Hide();
            GameRoot.Audio.PlayBGM(SoundList.sound_play_bgm, true);
            await GameRoot.Board.AwaitShowBoard();
            GameRoot.Ball.ShowBall();
        }

        #endregion
    }
}
