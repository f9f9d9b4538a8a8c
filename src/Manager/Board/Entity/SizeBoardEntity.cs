/*
 * While a SizeBoard is shown, each popped ball gains a +25% PercentAdd size modifier sourced by
 * itself, plus a cancel callback on the ball. The next board hit removes the modifier and the
 * callback; if the callback is cleared without firing, Clear removes the modifier instead.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Statistic;

namespace App.Scripts.Custom.Manager.Board.Entity
{
    public class SizeBoardOnBoardPopBall : OnBoardPopBall
    {
        public override void Call(BaseBallEntity ball)
        {
            base.Call(ball);
            
            // 0.25 is a PercentAdd amount; the ball is the source so RemoveMod can find the
            // modifier later.
            ball.AddModPercentAdd(EquipStat.Size, 0.25f, ball);

            var callback = ACallback.Acquire<SizeBoardPopBallCancel>();
            callback.Ball = ball;
            
            ball.AddCallback(callback);
        }
    }

    public class SizeBoardPopBallCancel : OnBallHitBoard
    {
        public BaseBallEntity Ball;
        
        /// <summary>
        /// Set by Call so Clear knows the modifier is already gone; Clear resets it for pooled
        /// reuse.
        /// </summary>
        private bool hasTriggered;
        
        public override void Call(BaseBoardEntity boardEntity, BaseBallEntity ball)
        {
            Ball.RemoveMod(EquipStat.Size, ball);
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
                Ball.RemoveMod(EquipStat.Size, Ball);
            }
            Ball = null;
        }
    }

    public class SizeBoard : BaseBoardEntity
    {
        private AEventCallback callback;
        
        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            callback = ACallback.Acquire<SizeBoardOnBoardPopBall>();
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
