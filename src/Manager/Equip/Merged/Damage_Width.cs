/*
 * Raises a ball's damage rate by one when the board launches it, and resets its damage when it
 * next hits the board. Clear resets the damage if the ball never came back to the board.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Board;

namespace App.Scripts.Custom.Manager.Equip.Merged
{
    public class Damage_Width : OnBoardPopBall
    {
        public override void Call(BaseBallEntity ball)
        {
            base.Call(ball);
            ball.Data.DamageRate++;
            var onBallHitBoard = ACallback.Acquire<Damage_WidthCancel>();
            onBallHitBoard.Ball = ball;
            ball.AddCallback(onBallHitBoard);
        }
    }

    public class Damage_WidthCancel : OnBallHitBoard
    {
        public BaseBallEntity Ball;
        
        private bool hasTriggered;
        
        public override void Call(BaseBoardEntity boardEntity, BaseBallEntity ball)
        {
            // Marks the reset as done, so the Clear that follows does not reset a second time.
            Ball.Data.ResetDamage();
            hasTriggered = true;
            Ball.RemoveCallback(this);
        }

        public override void Clear()
        {
            if (hasTriggered)
            {
                hasTriggered = false;
            }
            else
            {
                //状态被清除，去除增益效果
                Ball.Data?.ResetDamage();
            }
            Ball = null;
        }
    }
}
