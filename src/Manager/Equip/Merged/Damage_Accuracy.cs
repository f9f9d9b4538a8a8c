/*
 * Makes a launched ball home in on a nearby brick. When the board launches a ball, two move
 * callbacks are added unless the ball already has them. The first callback locks onto the first
 * brick found within 1.5 units and from then on bends the ball's direction toward it each move.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Brick;
using System.Linq;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Equip.Merged
{
    public class Damage_Accuracy : OnBoardPopBall
    {
        public override void Call(BaseBallEntity ball)
        {
            base.Call(ball);
            // Guards against stacking, so launching the same ball again does not add a second
            // steering pair.
            if (ball.OnBallMoves.Count(call => call is TDamage_Accuracy) == 0)
            {
                var ballMove = ACallback.Acquire<TDamage_Accuracy>();
                var ballMove2 = ACallback.Acquire<TDamage_Accuracy2>();
                ballMove2.PreCall = ballMove;

                ball.AddCallback(ballMove);
                ball.AddCallback(ballMove2);
            }
        }
    }

    public class TDamage_Accuracy : OnBallMove
    {
        private readonly Collider2D[] collider2Ds = new Collider2D[1];
        private readonly float range = 1.5f;
        private BaseBrickEntity Brick;

        public override void Call(BaseBallEntity ball)
        {
            base.Call(ball);
            // Searches only until a brick is locked; after that, the same brick is tracked until
            // Clear.
            if (Brick == null)
            {
                if (Physics2D.OverlapCircleNonAlloc(ball.Position, range, collider2Ds, Constant.Layer.BrickShift) > 0)
                {
                    Brick = collider2Ds[0].GetComponent<BaseBrickEntity>();
                    CloseTo(ball);
                }
            }
            else
            {
                CloseTo(ball);
            }
        }

        private void CloseTo(BaseBallEntity ball)
        {
            Vector3 dir = Brick.Position - ball.Position;

            Vector3 dirN = dir.normalized;
            // Blends 15% toward the brick each move; for example, a heading of (1,0) with the
            // brick straight up gives (0.85,0.15).
            ball.ChangeVelocityDir(Vector2.Lerp(ball.Rigidbody2D.velocity.normalized, dirN, 0.15f));
        }

        public override void Clear()
        {
            base.Clear();
            // Drops the locked brick so the pooled callback searches again when reused.
            Brick = null;
        }
    }
}
