/*
 * Gives the board a pop effect that raises a popped ball's critical stat by a flat 0.25 until the
 * ball next hits a board. The pop callback adds the bonus and an effect on the ball, then
 * registers a cancel callback on that ball. Either that hit or Clear removes both the bonus and
 * the effect, and only once.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Statistic;
using MEC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Board.Entity
{
    public class CriticalBoardOnBoardPopBall : OnBoardPopBall
    {
        public override void Call(BaseBallEntity ball)
        {
            base.Call(ball);
            // The bonus is tagged with its cancel callback, so the undo leaves the ball's own critical bonuses.
            var callback = ACallback.Acquire<CriticalBoardPopBallCancel>();
            ball.AddModFlat(EquipStat.Critical, 0.25f, callback);

            var FxCriticalBoard = GameRoot.Pool.Spawn(PoolId.FxCriticalBoard, ball.CachedTransform);

            callback.FxCriticalBoard = FxCriticalBoard;
            callback.Ball = ball;
            ACallbacks.AddCallback(ball, callback);
        }
    }

    /// <summary>
    /// Runs on the ball's next board hit. It undoes the bonus, returns the effect to the pool and
    /// removes itself from that ball.
    /// </summary>
    public class CriticalBoardPopBallCancel : OnBallHitBoard
    {
        public GameObject FxCriticalBoard;
        public BaseBallEntity Ball;

        private bool hasTriggered = false;
        public override void Call(BaseBoardEntity boardEntity, BaseBallEntity ball)
        {
            Ball.RemoveMod(EquipStat.Critical, this);
            GameRoot.Pool.Despawn(FxCriticalBoard);
            hasTriggered = true;
            
            ACallbacks.RemoveCallback(Ball, this);
        }

        /// <summary>
        /// hasTriggered means Call already undid the bonus, so Clear only resets the flag. If the
        /// callback is cleared before any hit, Clear undoes the bonus and the effect itself. In
        /// both cases the references are dropped so the object can be reused.
        /// </summary>
        public override void Clear()
        {
            if (hasTriggered)
            {
                hasTriggered = false;
            }
            else
            {
                Ball.RemoveMod(EquipStat.Critical, this);
                GameRoot.Pool.Despawn(FxCriticalBoard);
            }

            Ball          = null;
            FxCriticalBoard = null;
        }
    }

    public class CriticalBoard : BaseBoardEntity
    {
        AEventCallback callback;
        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
            callback = ACallback.Acquire<CriticalBoardOnBoardPopBall>();
            ACallbacks.AddCallback(callback);
        }

        protected override void OnHide(bool isShutdown, object userData)
        {
            base.OnHide(isShutdown, userData);

            ACallbacks.RemoveCallback(callback);
            callback = null;
        }
    }
}
