/*
 * Turns a pooled entity into the player's paddle. A finger drag slides it sideways between the
 * game borders, and a downward swipe pushes it down until the finger lifts, when it springs back
 * up. Width and accuracy come from pooled Stat objects acquired for the board id, and a width
 * change rescales the paddle. When a ball enters its trigger, the spot it lands on sets the ball's
 * new heading, and the push/pop state decides the extra effect. That state and both tweens are
 * static, so every board instance shares them, and they are rebuilt on each show.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Game.UI;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Statistic;
using App.Scripts.Custom.Utility;
using App.Scripts.Utility;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Lean.Touch;
using MEC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Board
{
    public delegate void OnHitBoard(BaseBallEntity ball, BaseBoardEntity boardEntity);

    public class BaseBoardEntity : BaseEntity
    {
        /// <summary>
        /// Raised only for hits while the shared state is Normal; pop and push hits take other
        /// paths in OnTriggerEnter2D.
        /// </summary>
        public static event OnHitBoard OnHitBoard;
        /// <summary>
        /// Ease for the pop tween, read in OnShow, so a change applies from the next show.
        /// </summary>
        public Ease Ease = Ease.OutElastic;

        public Stat  Stat_Width;
        public Stat  Stat_Accuracy;
        public float time = 0.55f;
        public float Accuracy
        {
            get => Stat_Accuracy.Value;
        }

        public float BoardWidth
        {
            get => Stat_Width.Value;
        }

        /// <summary>
        /// Acquires the width and accuracy stats for this board id. OnShow releases the previous
        /// pair through UnInitStat before calling this again.
        /// </summary>
        private void InitStat()
        {
            var boardId = Data.EntityBoard.Id;
            Stat_Width    = Stat.Acquire(GameRoot.Stat.GetBoardStat(boardId, EquipStat.Width));
            Stat_Accuracy = Stat.Acquire(GameRoot.Stat.GetBoardStat(boardId, EquipStat.Accuracy));

            // A width change rescales the paddle and then notifies; an accuracy change only
            // notifies.
            Stat_Width.OnStatValueChanged += StatWidthOnOnStatValueChanged;
            Stat_Accuracy.OnStatValueChanged += () => OnStatValueChanged(EquipStat.Accuracy);
        }

        /// <summary>
        /// Removes only the modifiers this board added and leaves the stats acquired; UnInitStat
        /// releases them.
        /// </summary>
        private void ClearAllStats()
        {
            Stat_Width.RemoveAllModifiersFromSource(this);
            Stat_Accuracy.RemoveAllModifiersFromSource(this);
        }

        private void UnInitStat()
        {
            Stat_Width.Release();
            Stat_Accuracy.Release();
        }

        private void StatWidthOnOnStatValueChanged()
        {
            ScaleX(BoardWidth);
            GameRoot.Stat.StatValueChanged(EquipStat.Width);
        }

        private void OnStatValueChanged(EquipStat EquipStat)
        {
            GameRoot.Stat.StatValueChanged(EquipStat);
        }

        public float TopY
        {
            get => TopEnd.position.y;
        }

        private float LeftX
        {
            get => LeftEnd.position.x;
        }

        private float RightX
        {
            get => RightEnd.position.x;
        }

        /// <summary>
        /// Child end points found in OnInit; their world positions give the paddle's current span
        /// and top.
        /// </summary>
        private Transform TopEnd;
        private Transform LeftEnd;
        private Transform RightEnd;
        private Transform LeftBorder;
        private Transform RightBorder;

        /// <summary>
        /// Rest height taken at show time; both tweens move relative to it.
        /// </summary>
        private float positionY;

        private BoardData Data;

        /// <summary>
        /// Static, so every board instance and the static touch handlers below read and write this
        /// one push/pop state and these two tweens.
        /// </summary>
        private static BoardState         BoardState;
        private static TweenerCore<Vector3, Vector3, VectorOptions> doPush;
        private static TweenerCore<Vector3, Vector3, VectorOptions> doPop;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            Data = (BoardData)userData;

            TopEnd   = CachedTransform.FindByPath("Top");
            LeftEnd  = CachedTransform.FindByPath("Left");
            RightEnd = CachedTransform.FindByPath("Right");

            InitStat();
        }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
            Data = (BoardData)userData;
            // A pooled board reads its skin's stats anew and starts at its own width.
            UnInitStat();
            InitStat();
            ScaleX(BoardWidth);
            BoardComponent.CurBoard = this;
            LeftBorder          = MonoSingleton<GameManager>.Instance.LeftBorder;
            RightBorder         = MonoSingleton<GameManager>.Instance.RightBorder;

            LeanTouch.OnFingerDown   += OnFingerDown;
            LeanTouch.OnFingerUpdate += OnFingerUpdate;

            positionY = Position.y;
            // Push drops the paddle 0.25 units in 0.1 s. Auto-kill is off and it starts paused, so
            // OnPush can Restart it on every swipe.
            doPush = CachedTransform.DOMoveY(positionY - 0.25f, 0.1f)
                .SetAutoKill(false)
                .Pause();

            // Pop returns to the rest height over time seconds with the chosen ease and 0.75 as
            // its extra ease parameter. Only its completion sets the state back to Normal.
            doPop = CachedTransform.DOMoveY(positionY, time)
                .OnComplete(() => BoardState = BoardState.Normal)
                .SetEase(Ease, 0.75f)
                .SetAutoKill(false)
                .Pause();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only ball-layer colliders count, and a ball flagged as sleepy to the board passes
            // through with no effect.
            if (LayerUtil.IsBall(other.gameObject.layer))
            {
                var ball = other.GetComponent<BaseBallEntity>();
                if (ball.Data.IsSleepyToBoard)
                    return;
                MonoSingleton<UIManager>.Instance.UIComboHit.ComboHitOver();
                GameRoot.Pool.Spawn(PoolId.BallHit, ball.Position, 0.5f);

                GameRoot.Audio.PlayEffect(Common.Data.SoundList.sound_play_sfx_ball);

                ACallbacks.OnBallHitBoard(this, ball);

                ball.Data.Direction = ball.Rigidbody2D.velocity.normalized;
                
                var        x              = ball.Position.x;
                // The new heading is world up turned by an angle taken from the contact x, so the
                // incoming angle does not affect it.
                var direction = CalculateReflectDirection(x) * Vector3.up;
                
                ball.ChangeVelocityDir(direction);

                ball.Data.ResetDamage();

                // Normal raises OnHitBoard. Pop, the spring-back after a swipe, calls SleepToBoard
                // and AddVelocity on the ball and fires the pop callbacks. Push, while the finger
                // holds the paddle down, calls RemoveVelocity.
                switch (BoardState)
                {
                    case BoardState.Normal:
                        OnHitBoard?.Invoke(ball, this);
                        break;
                    case BoardState.Pop:
                        ball.SleepToBoard();
                        ball.AddVelocity();

                        GameRoot.Pool.Spawn(PoolId.FxBoardPop, ball.Position, 0.5f);
                        ACallbacks.OnBoardPopBall(ball);

                        break;
                    case BoardState.Push:
                        ball.RemoveVelocity();
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the contact x linearly across the Left-to-Right span and slerps from +60° to -60°
        /// about z. Example: span 2 and a hit 0.5 right of LeftX give t = 0.25 and an angle of 30°,
        /// which turns up toward the left. The centre gives straight up and the right end 60° to
        /// the right. Hits beyond either end are clamped to that end.
        /// </summary>
        public Quaternion CalculateReflectDirection(float pointX)
        {
            var width              = RightX - LeftX;
            var clampPointX      = Mathf.Clamp(pointX - LeftX, 0, width);
            var t                = clampPointX / width; // 将 pointX 在板的长度上的位置归一化到 [0, 1]
            return Quaternion.Slerp(Quaternion.Euler(0, 0, 60f), Quaternion.Euler(0, 0, -60f), t);
        }

        /// <summary>
        /// Centres the paddle on x but clamps it so both ends stay inside the borders. Example:
        /// half width 1, left border -3, x = -2.5 puts the left end at -3.5, so x becomes -2. The
        /// right border is checked last, so it wins when the paddle is wider than the gap.
        /// </summary>
        private void MoveX(float x)
        {
            var halfWidth = (RightX - LeftX) / 2;

            var leftX  = x - halfWidth;
            var rightX = x + halfWidth;

            if (leftX < LeftBorder.position.x)
                x = LeftBorder.position.x + halfWidth;

            if (rightX > RightBorder.position.x)
            {
                rightX = RightBorder.position.x;
                x      = rightX - halfWidth;
            }

            var position = CachedTransform.position;
            position.x                   = x;
            CachedTransform.position     = position;
        }

        /// <summary>
        /// Tweens only the x scale to the stat value over 0.3 s.
        /// </summary>
        private void ScaleX(float value)
        {
            CachedTransform.DOScaleX(value, 0.3f).SetEase(Ease.OutElastic);
        }

        /// <summary>
        /// Runs on the finger release after a push. It unhooks itself so it fires once, enters Pop
        /// and restarts the spring-back tween, whose completion restores Normal.
        /// </summary>
        private static void OnPop(LeanFinger obj)
        {
            isPush = false;
            LeanTouch.OnFingerUp -= OnPop;
            BoardState           = BoardState.Pop;
            doPop.Restart();
        }

        private static bool isPush;

        /// <summary>
        /// Hooks OnPop to the next release, then pauses any running pop so it does not fight the
        /// push tween.
        /// </summary>
        private static void OnPush()
        {
            LeanTouch.OnFingerUp += OnPop;

            isPush     = true;
            BoardState = BoardState.Push;
            
            doPop.Pause();
            doPush.Restart();
        }

        private static void OnFingerUp(LeanFinger finger)
        {
            LeanTouch.OnFingerUp -= OnFingerUp;
        }

        private static void OnFingerDown(LeanFinger finger)
        {
            if (finger.IsOverGui || finger.StartedOverGui)
                return;
            LeanTouch.OnFingerUp += OnFingerUp;
        }

        /// <summary>
        /// Ignored while not playing or when the touch is over UI or began there. Otherwise the
        /// paddle follows the finger's world x on every update.
        /// </summary>
        private void OnFingerUpdate(LeanFinger finger)
        {
            if (!MonoSingleton<Player.PlayManager>.Instance.IsPlaying || finger.IsOverGui ||
                finger.StartedOverGui)
                return;

            MoveX(finger.GetWorldPosition(0f).x);

            // Screen y grows upward, so a finger more than 35 pixels below its start counts as a
            // downward swipe. isPush blocks a second push until the release.
            if (!isPush && finger.StartScreenPosition.y - finger.ScreenPosition.y > 35f)
            {
                OnPush();
            }
        }

        /// <summary>
        /// Strips this board's modifiers and unhooks the touch handlers; the stats themselves are
        /// released only in OnDestroy or the next OnShow.
        /// </summary>
        protected override void OnHide(bool isShutdown, object userData)
        {
            base.OnHide(isShutdown, userData);
            ClearAllStats();
            LeanTouch.OnFingerDown   -= OnFingerDown;
            LeanTouch.OnFingerUpdate -= OnFingerUpdate;
            // A pull still held ends with the paddle; the next show builds its own tweens.
            LeanTouch.OnFingerUp -= OnPop;
            isPush     = false;
            BoardState = BoardState.Normal;
            doPush.Kill();
            doPop.Kill();
        }

        private void OnDestroy()
        {
            UnInitStat();
        }
    }
}
