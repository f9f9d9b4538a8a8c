/*
 * Prop that, when added, spawns extra balls of the selected ball type at the position of every
 * ball in play. Each new ball heads in the source ball's direction rotated by a random angle.
 */
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Player;
using GameFramework;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Prop.Entity
{
    public class PropSplitBallEntity : BasePropEntity
    {
        public override PropEnum PropEnum => PropEnum.SplitBall;

        public override void AddAbility()
        {
            base.AddAbility();
            // The list is read once before the loop, so only balls that existed at that moment
            // become sources.
            var balls = GameRoot.Ball.GetBalls();
            foreach (var ball in balls)
            {
                var position = ball.Position;
                // Data.GetValue() is cast to int on every check. For example, a value of 2.7 gives
                // 2 new balls per existing ball.
                for (int i = 0; i < (int)Data.GetValue(); i++)
                {
                    // A rotation about z by 0 to 360 degrees makes the new heading random in the
                    // 2D plane, whatever the source ball's direction was.
                    var direction = Quaternion.Euler(0, 0,
                        (float)GameFramework.Utility.Random.GetRandomDouble() * 360f) * (Vector3)ball.Data.Direction;
                    GameRoot.Ball.ShowBall((BallEnum)GameData.SelectBallId,
                        (Vector2)position, direction.normalized, 6.5f);
                }
            }
        }
    }
}
