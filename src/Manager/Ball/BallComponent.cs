/*
 * Spawns and manages the player's balls: after preload it caches the ball data table and loads one
 * sprite per row, then builds BallData from a table row so the entity layer can show a ball.
 * ShowBall parks the selected ball, frozen, above the board with a guide line that follows the
 * board, and OnFireBall, run by the button or a five-second timer, releases it in the aimed
 * direction. BallList tracks live balls through AddBall and RemoveBall, and CheckBallClear ends
 * the game when it is empty. ExitGame undoes a pending launch.
 */
using System;
using System.Collections.Generic;
using App.Scripts.Custom._2_Play;
using App.Scripts.Custom.Common.Data;
using MEC;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Game.UI;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Utility;
using GameFramework.DataTable;
using GameFramework.Resource;
using TMPro;
using UniRx;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Ball
{
    public class BallComponent : GFC
    {
        public IDataTable<DRBall> Table;

        private BaseBallEntity startBall;
        private GuideLine startGuideLine;
        private Vector2 startInDirection;
        private IDisposable startBallDisposable;

        /// <summary>
        /// Live balls, kept in step by callers of AddBall and RemoveBall; GetBall, GetBalls and
        /// CheckBallClear only read it.
        /// </summary>
        private readonly List<BaseBallEntity> BallList = new();
        /// <summary>
        /// Static, so sprites loaded once are shared by every instance; keyed by the row Id cast to
        /// BallEnum.
        /// </summary>
        private static readonly Dictionary<BallEnum, Sprite> BallSprites = new();

        #region 初始化设置

        protected override void OnPreloadComplete()
        {
            Table = GameRoot.DataTable.GetDataTable<DRBall>();
            
            // Table must be assigned before LoadSprites runs, because the coroutine iterates it.
            Timing.RunCoroutine(LoadSprites());
        }

        private IEnumerator<float> LoadSprites()
        {
            var assetType = typeof(Sprite);
            foreach (var ball in Table)
            {
                GameRoot.Resource.LoadAsset(ball.SpritePath, assetType, loadAssetCallbacks, ball);
                // float.NegativeInfinity is MEC's wait-for-one-frame value, so one load request is
                // issued per frame rather than all at once.
                yield return float.NegativeInfinity;
            }
        }

        // 加载单个资源的回调
        private static void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userdata)
        {
            // userdata is the DRBall row passed to LoadAsset, which ties each loaded sprite to its
            // row; Dictionary.Add throws if the same Id arrives twice.
            var ball = (DRBall) userdata;
            BallSprites.Add((BallEnum)ball.Id, asset as Sprite);
        }

        #endregion
        
        #region 显示相关
        
        /// <summary>
        /// One callbacks object is reused for every sprite request; as a field initializer it
        /// exists before OnPreloadComplete starts loading.
        /// </summary>
        private readonly GameFramework.Resource.LoadAssetCallbacks loadAssetCallbacks = new LoadAssetCallbacks(LoadAssetSuccessCallback);
        
        public void ShowBall()
        {
            ResetBall((BallEnum)GameData.SelectBallId);
        }
        
        /// <summary>
        /// async void: the fire button and its timer are set up after the await, once the ball and
        /// its guide line exist, so firing always finds them.
        /// </summary>
        private async void ResetBall(BallEnum ballEnum)
        {
            MonoSingleton<GuideDetect>.Instance.Hide();
            
            
            // 初始状态
            var boardTrans = BoardComponent.CurBoard.CachedTransform;
            var boardPosition = boardTrans.position;

            // The ball is spawned one unit above the board top, moving down; the await yields the
            // shown entity, which is then stopped and pinned.
            startBall = await AwaitShowBall(ballEnum,
                new Vector2(boardPosition.x, BoardComponent.CurBoard.TopY + 1),
                Vector2.down,
                6.5f);
            
            GameRoot.Audio.PlayEffect(SoundList.sound_play_sfx_ball_comback_last);
            
            startBall.Rigidbody2D.velocity = Vector2.zero;
            startBall.Data.IsFreeze = true;
            // Frozen with zero velocity and placed with its centre at TopY + radius + 0.1, so its
            // bottom sits 0.1 above the board top.
            startBall.CachedTransform.SetPositionY(BoardComponent.CurBoard.TopY + startBall.Radius + 0.1f);

            // The ball's offset from the board is fixed here, so every redraw puts the ball at the
            // board position plus this offset and it rides along with the board.
            var offsetPosition = startBall.Position - boardPosition;
            
            startGuideLine = GameRoot.Pool.Spawn(PoolId.GuideLine, Vector3.zero).GetComponent<GuideLine>();
            DrawGuideLine(boardPosition, offsetPosition);

            // DrawGuideLine also writes startInDirection, so the direction used at firing is
            // whichever ran last: this assignment or a later redraw after the board moves.
            startInDirection = Vector2.up;
            
            
            // Redraws the ball and the line whenever the board's position changes; disposed in
            // OnFireBall or ExitGame.
            startBallDisposable = startBall.ObserveEveryValueChanged(_ => boardTrans.position)
                .Subscribe(p => { DrawGuideLine(p, offsetPosition); });

            MonoSingleton<UIManager>.Instance.UIFireBall.Show();
            // Either the five-second timer or a click calls OnFireBall, which removes the listener
            // and cancels the timer, so only the first of the two launches the ball.
            MonoSingleton<UIManager>.Instance.UIFireBall.GetComponent<UIFireBallCountDown>().SetTimer(5f, OnFireBall);
            MonoSingleton<UIManager>.Instance.UIFireBall.onClick.AddListener(OnFireBall);
        }

        private void      DrawGuideLine(Vector3 p, Vector3 offsetPosition)
        {
            var left  = MonoSingleton<GameManager>.Instance.LeftBorder.position.x;
            var right = MonoSingleton<GameManager>.Instance.RightBorder.position.x;
            
            var startPosition = p + offsetPosition;
            // x is the start point's fraction of the way from the left border to the right one,
            // e.g. 0.5 at the middle.
            var x = (startPosition.x - left) / (right - left);
            startBall.Position = startPosition;
            startGuideLine.StartPosition = startPosition;
            // Unity's Slerp clamps x to 0..1 and rotates up about z from +80 to -80 degrees. At x
            // = 0 the direction is about (-0.98, 0.17), at 0.5 straight up, and at 1 about (0.98,
            // 0.17). Past either border it stays at the end angle.
            startInDirection = Quaternion.Slerp(Quaternion.Euler(0, 0, 80), Quaternion.Euler(0, 0, -80), x) * Vector3.up;
            startGuideLine.InDirection = startInDirection;
            
            startGuideLine.Radius = startBall.Radius;
            startGuideLine.LineLength = 3f;

            startGuideLine.DrawDynamic();
        }

        /// <summary>
        /// Tears down the launch UI and the guide line, then unfreezes the ball and sets its
        /// velocity along the aimed direction. startBall and startGuideLine are nulled so the next
        /// ShowBall starts fresh.
        /// </summary>
        private void OnFireBall()
        {
            MonoSingleton<UIManager>.Instance.UIFireBall.onClick.RemoveAllListeners();
            MonoSingleton<UIManager>.Instance.UIFireBall.GetComponent<UIFireBallCountDown>().CancelTimer();
            MonoSingleton<UIManager>.Instance.UIFireBall.Hide();
            MonoSingleton<GuideDetect>.Instance.Show();
            startBall.Data.IsFreeze = false;
            startBallDisposable.Dispose();
            startBallDisposable = null;
            
            startGuideLine.GuidelineOff();
            GameRoot.Pool.Despawn(startGuideLine.gameObject);

            startGuideLine = null;
            
            startBall.UpdateVelocity();
            startBall.ChangeVelocityDir(startInDirection);
            
            startBall = null;
        }

        public async System.Threading.Tasks.Task<BaseBallEntity> AwaitShowBall(
            BallEnum ballEnum,
            Vector2 position,
            Vector2 direction,
            float speed = 6.5f,
            bool isSleepyToBrick = false)
        {
            // Builds the same data as ShowBall but awaits the spawned entity; isSleepyToBrick is
            // copied into the BallData.
            return await GameRoot.Entity.AwaitShowBall(AcquireData(ballEnum, position, direction, speed, isSleepyToBrick));
        }
        
        

        public void ShowBall(
            BallEnum ballEnum,
            Vector2 position,
            Vector2 direction,
            float speed = 6.5f)
        {
            var data = AcquireData(ballEnum, position, direction, speed);
            GameRoot.Entity.ShowBall(data);
        }
        
        /// <summary>
        /// Fills a pooled BallData from the table row for ballEnum; Type.GetType resolves the row's
        /// EntityType string and returns null for a name it cannot find.
        /// </summary>
        private BallData AcquireData(
            BallEnum ballEnum,
            Vector2 position,
            Vector2 direction,
            float speed,
            bool isSleepyToBrick = false)
        {
            // The enum value is used directly as the table row id.
            var selectBallRow = Table[(int)ballEnum];

            var data = EntityData.Acquire<BallData>();
            data.Speed = speed;
            data.EntityBall = selectBallRow;
            data.Position = position;
            data.Direction = direction;
            data.IsSleepyToBrick = isSleepyToBrick;
            data.EntityPath = selectBallRow.EntityPath;
            data.EntityType = Type.GetType(selectBallRow.EntityType);

            return data;
        }

        #endregion


        #region 管理与交互

        public BaseBallEntity GetBall(int index = 0)
        {
            // Returns null when no ball is tracked; otherwise index must lie within the list.
            if (BallList.Count == 0) return null;
        
            return BallList[index];
        }
        public BaseBallEntity[] GetBalls()
        {
            return BallList.ToArray();
        }

        public void AddBall(BaseBallEntity ballEntity)
        {
            BallList.Add(ballEntity);
        }
        
        public void RemoveBall(BaseBallEntity ballEntity)
        {
            BallList.Remove(ballEntity);
        }

        public Sprite GetBallSkinSprite(BallEnum ballEnum)
        {
            return BallSprites[ballEnum];
        }
        
        /// <summary>
        /// Ends the game only when no ball remains tracked, so RemoveBall must run for the last
        /// ball before this is called.
        /// </summary>
        public void CheckBallClear()
        {
            if (BallList.Count > 0) return;
            
            GameManager.GameOver();
        }

        /// <summary>
        /// Performs the same UI and guide-line teardown as OnFireBall, but the waiting ball is only
        /// unfrozen, not launched; with no launch pending, only the UI is hidden.
        /// </summary>
        public void ExitGame()
        {
            MonoSingleton<UIManager>.Instance.UIFireBall.onClick.RemoveAllListeners();
            MonoSingleton<UIManager>.Instance.UIFireBall.GetComponent<UIFireBallCountDown>().CancelTimer();
            MonoSingleton<UIManager>.Instance.UIFireBall.Hide();
            MonoSingleton<GuideDetect>.Instance.Hide();
            

            if (startBall != null)
            {
                startBall.Data.IsFreeze = false;
                startBallDisposable?.Dispose();
                startBallDisposable = null;
                
                startGuideLine.GuidelineOff();
                GameRoot.Pool.Despawn(startGuideLine.gameObject);
                
                startGuideLine = null;
                
                startBall = null;
            }
        }
        #endregion
    }
}
