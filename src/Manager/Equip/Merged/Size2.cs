/*
 * When a ball destroys a brick, there is a 20% chance to spawn one more ball of the selected type
 * at that ball's position, heading in a random direction. Nothing spawns when three or fewer
 * bricks remain.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Brick;
using UnityEngine;
using Utility = GameFramework.Utility;

namespace App.Scripts.Custom.Manager.Equip.Merged
{
    public class Size2 : OnBrickDestroyed
    {
        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            base.Call(brick, ball);
            
            if (ball != null && GameFramework.Utility.Random.GetRandomDouble() < 0.2f)
            {
                if (GameRoot.Brick.CountBrick() <= 3)
                {
                    return;
                }
                Vector3 position = ball.Position;
                //随机方向折射减少游戏的确定性
                Vector3 direction = Quaternion.Euler(0f, 0f, (float)GameFramework.Utility.Random.GetRandomDouble() * 360) * ball.Data.Direction;
                // The new ball's type comes from the player's selected ball id.
                GameRoot.Ball.ShowBall((BallEnum)GameData.SelectBallId, position, direction.normalized, 6.5f);
            }
        }
    }
}
