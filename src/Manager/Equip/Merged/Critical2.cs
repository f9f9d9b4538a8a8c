/*
 * On a critical hit, plays an effect at the brick and damages every brick within radius 1, one
 * brick per frame. Each hit brick takes the ball's damage with the fraction cut off.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Pool;
using MEC;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Equip.Merged
{
    public class Critical2 : OnBallCritical
    {
        /// <summary>
        /// Holds at most ten colliders, so bricks beyond the first ten found are not damaged.
        /// </summary>
        private Collider2D[] collider2Ds = new Collider2D[10];

        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            base.Call(brick, ball);

            GameRoot.Pool.Spawn(PoolId.FxEquip_Critical2, brick.Position, Quaternion.Euler(-90, 0, 0), 1f);

            // The radius-1 circle is centred on the hit brick, so the hit brick can be among the
            // results.
            int count = Physics2D.OverlapCircleNonAlloc(brick.Position, 1, collider2Ds, Constant.Layer.BrickShift);

            if (count > 0)
            {
                Timing.RunCoroutine(Explode((int)ball.Damage, count));
            }
        }

        private IEnumerator<float> Explode(int damage, int count)
        {
            // The bricks are copied out of the shared buffer before the first wait, so another
            // explosion starting meanwhile cannot overwrite the entries not yet reached.
            foreach (BaseBrickEntity entity in collider2Ds
                         .Take(count)
                         .Select(collider2D => collider2D.GetComponent<BaseBrickEntity>())
                         .ToArray())
            {
                var onTakeDamageData = OnTakeDamageData.Acquire(damage);
                entity.TakeDamage(onTakeDamageData);
                yield return Timing.WaitForOneFrame;
            }
        }
    }
}
