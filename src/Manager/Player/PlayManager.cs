using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.Popup;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Mobile;
using App.Scripts.Custom.Manager.Scene;
using App.Scripts.Utility;
using GameFramework.Event;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace App.Scripts.Custom.Manager.Player
{
    /// <summary>
    /// Lives across scenes: signs the player in at boot, loads the scene that ChangeSceneEventArgs
    /// asks for, and keeps the round's results for the Result scene.
    /// </summary>
    public class PlayManager : MonoSingleton<PlayManager>
    {
        public static UserMode UserMode { get; set; }

        [SerializeField]
        private GameServicesComponent GameServices;

        public bool IsPlaying;
        public bool IsResultSucceed;
        public bool IsPlayToHome;

        public int Score;
        public int CountBreakBrick;
        public int CountLuckyBonus;
        public int CountAllClear;
        public int CountPlay;
        public int CountHighestCombo;

        /// <summary>
        /// The popup that is open, if any.
        /// </summary>
        public PopupBase PopupBase;

        public CommonUI CommonUI => CommonUI.Instance;

        private const float CameraSoundInterval = 0.3f;
        private bool isCameraSoundLoop;
        private float cameraSoundRemain;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            ChangeSceneEventArgs.Register(OnChangeScene);

            if (GameServices == null) GameServices = gameObject.AddComponent<GameServicesComponent>();
            GameServices.TouristSignIn();

            ChangeSceneEventArgs.Acquire(SceneType.Home).Fire();
        }

        private void OnChangeScene(object sender, GameEventArgs e)
        {
            var changeSceneEventArgs = (ChangeSceneEventArgs)e;
            if (changeSceneEventArgs.SceneType == SceneType.Play)
            {
                // Each round counts from 0.
                CountBreakBrick = CountLuckyBonus = CountAllClear = CountHighestCombo = 0;
            }
            SceneManager.LoadScene(SceneName.Get(changeSceneEventArgs.SceneType));
        }

        private const string LeaderboardId = "leaderboard_infinite";

        /// <summary>
        /// Sends the endless score to the leaderboard.
        /// </summary>
        public static void ReportScore(int score)
        {
            Social.ReportScore(score, LeaderboardId, success => Debug.Log($"[Leaderboard] ReportScore {score} ({UserMode}): {success}"));
        }

        /// <summary>
        /// Repeats the camera shutter sound of a new best score until StopCameraSoundLoop.
        /// </summary>
        public void CameraSoundLoop()
        {
            isCameraSoundLoop = true;
            cameraSoundRemain = 0;
        }

        public void StopCameraSoundLoop()
        {
            isCameraSoundLoop = false;
        }

        private void Update()
        {
            if (!isCameraSoundLoop) return;

            cameraSoundRemain -= Time.unscaledDeltaTime;
            if (cameraSoundRemain <= 0)
            {
                GameRoot.Audio.PlayEffect(SoundList.sound_result_camera);
                cameraSoundRemain = CameraSoundInterval;
            }
        }
    }
}
