/*
 * Grants a ball one flat point of Critical when the board launches it, and removes it when the
 * ball next hits the board. The cancel callback owns the bonus and removes it on Clear if the ball
 * never came back to the board.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Statistic;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Equip.Merged
{
    public class Critical_Width : OnBoardPopBall
    {
        public override void Call(BaseBallEntity ball)
        {
            base.Call(ball);
            // Tagged with its cancel callback, so the undo leaves the ball's own critical bonuses.
            var critical_WidthCancel = ACallback.Acquire<Critical_WidthCancel>();
            ball.AddModFlat(EquipStat.Critical, 1f, critical_WidthCancel);
            critical_WidthCancel.Ball = ball;
            ball.AddCallback(critical_WidthCancel);
        }
    }

    public class Critical_WidthCancel : OnBallHitBoard
    {
        public BaseBallEntity Ball;
        
        private bool hasTriggered;
        public override void Call(BaseBoardEntity boardEntity, BaseBallEntity ball)
        {
            Ball.RemoveMod(EquipStat.Critical, this);
            // Marks the bonus as already removed, so the Clear that follows does not remove it a
            // second time.
            hasTriggered = true;
            Ball.RemoveCallback(this);
        }

        public override void Clear()
        {
            if (hasTriggered)
            {
                // Reset so the pooled callback starts fresh when reused.
                hasTriggered = false;
            }
            else
            {
                Ball.RemoveMod(EquipStat.Critical, this);
            }
            Ball = null;
        }
    }
}
