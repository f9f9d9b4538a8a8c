/*
 * A ball hitting a brick spawns an effect at that brick and damages the bricks whose colliders lie
 * within radius 1 of its position. A coroutine applies the damage one brick per frame.
 */
using System.Collections.Generic;
using System.Linq;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Pool;
using MEC;
using UnityEngine;
namespace App.Scripts.Custom.Manager.Prop.Entity
{
    public class PropBombBallEntity_OnBallHitBrick : OnBallHitBrick
    {
        /// <summary>
        /// Shared buffer; at most 10 bricks are affected per explosion. Each explosion copies its
        /// bricks out at once, so a later query cannot change them.
        /// </summary>
        private Collider2D[] collider2Ds = new Collider2D[10];

        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            base.Call(brick, ball);
            GameRoot.Pool.Spawn(PoolId.FxEquip_Critical2, brick.Position,
                Quaternion.Euler(-90, 0, 0), 1f);
            // count is the number of colliders written into the buffer, capped at its length of
            // 10.
            var count = Physics2D.OverlapCircleNonAlloc(brick.Position, 1f, collider2Ds, 
                Constant.Layer.BrickShift);
            if (count > 0)
                Timing.RunCoroutine(Explode((int) ball.Damage ,count));
        }

        private IEnumerator<float> Explode(int damage, int count)
        {
            foreach (var e in collider2Ds.Take(count).Select(collider2D => collider2D.GetComponent<BaseBrickEntity>()).ToArray()) {
                e.TakeDamage(Callbacks.OnTakeDamageData.Acquire(damage));
                yield return Timing.WaitForOneFrame;
            }
        }
    }
}
