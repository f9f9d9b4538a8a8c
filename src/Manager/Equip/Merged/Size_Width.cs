/*
 * Makes a launched ball pass through bricks until it has gone through one stretch of contact. The
 * move callback turns on penetration and a trailing effect, waits for the ball's collider to first
 * overlap a brick, and removes itself once the ball is clear of bricks again. Clear then turns
 * penetration off and returns the effect.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Pool;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Equip.Merged
{
    public class Size_Width : OnBoardPopBall
    {
        public override void Call(BaseBallEntity ball)
        {
            base.Call(ball);

            //如果是穿透弹，就不增加效果
            if (ball.Data.IsPenetration)
            {
                return;
            }
            
            var ballMove = ACallback.Acquire<Size_WidthOnBallMove>();
            // Set before the callback is added, because OnAddCallback reads Ball.
            ballMove.Ball = ball;

            ball.AddCallback(ballMove);
        }
    }

    public class Size_WidthOnBallMove : OnBallMove
    {
        private bool hasPenetratedYet;
        private Collider2D[] Collider2Ds = new Collider2D[1];
        private ContactFilter2D ContactFilter2D;
        private GameObject EffectObject;
        public BaseBallEntity Ball;

        public override void OnAddCallback()
        {
            base.OnAddCallback();
            Ball.EnablePenetration();
            // The effect is spawned under the ball's transform, so it follows the ball.
            EffectObject = GameRoot.Pool.Spawn(PoolId.BallPenetration, Ball.CachedTransform, 0f);
            // Resets the filter so that only the brick layer counts.
            ContactFilter2D = default;
            ContactFilter2D.SetLayerMask(Constant.Layer.BrickShift);
        }

        public override void Call(BaseBallEntity ball)
        {
            if (!hasPenetratedYet)
            {
                //跳过碰到方块之前
                if (ball.CircleCollider2D.OverlapCollider(ContactFilter2D, Collider2Ds) != 0)
                {
                    //碰过方块
                    hasPenetratedYet = true;
                }
            }
            else
            {
                //碰过方块
                //碰不到方块之后就不执行了
                if (ball.CircleCollider2D.OverlapCollider(ContactFilter2D, Collider2Ds) != 0)
                {
                    //正在碰方块
                    return;
                }
                // The first move with no brick overlap after contact ends the effect.
                ball.RemoveCallback(this);
            }
        }

        public override void Clear()
        {
            // Undoes what OnAddCallback set up and resets the contact state, so the pooled
            // callback can be reused.
            hasPenetratedYet = false;
            GameRoot.Pool.Despawn(EffectObject);
            Ball.DisablePenetration();
            EffectObject = null;
            Ball = null;
        }
    }
}
