/*
 * While a DamageBoard is shown it registers a global pop-ball callback. Each popped ball gets +1
 * flat damage, an effect parented to it and a per-ball cancel callback. When that ball next hits a
 * board, the cancel callback removes the bonus and the effect and unregisters itself; if it is
 * cleared first, Clear undoes them instead.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Statistic;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Board.Entity
{
    public class DamageBoardOnBoardPopBall : OnBoardPopBall
    {
        public override void Call(BaseBallEntity ball)
        {
            base.Call(ball);
            
            // The ball itself is the modifier source, which the cancel callback uses to remove the
            // bonus.
            ball.AddModFlat(EquipStat.Damage, 1f, ball);
            
            var fxDamageBoard = GameRoot.Pool.Spawn(PoolId.FxDamageBoard, ball.CachedTransform);

            var callback = ACallback.Acquire<DamageBoardPopBallCancel>();
            callback.FxDamageBoard = fxDamageBoard;
            callback.Ball = ball;
            
            ball.AddCallback(callback);
        }
    }

    public class DamageBoardPopBallCancel : OnBallHitBoard
    {
        public GameObject FxDamageBoard;
        public BaseBallEntity Ball;
        
        /// <summary>
        /// Tells Clear whether Call already undid the bonus; Clear resets it so a pooled callback
        /// starts at false on reuse.
        /// </summary>
        private bool hasTriggered;
        
        public override void Call(BaseBoardEntity boardEntity, BaseBallEntity ball)
        {
            Ball.RemoveMod(EquipStat.Damage, ball);
            
            GameRoot.Pool.Despawn(FxDamageBoard);

            hasTriggered = true;
            
            Ball.RemoveCallback(this);
        }

        public override void Clear()
        {
            // 如果 Call 方法没有被触发, 则卸载在 Call 中进行的注册操作
            if (hasTriggered)
            {
                hasTriggered = false;
            }
            else
            {
                Ball.RemoveMod(EquipStat.Damage, Ball);
                GameRoot.Pool.Despawn(FxDamageBoard);
            }

            Ball = null;
            FxDamageBoard = null;
        }
    }

    public class DamageBoard : BaseBoardEntity
    {
        private AEventCallback callback;

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            callback = ACallback.Acquire<DamageBoardOnBoardPopBall>();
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
