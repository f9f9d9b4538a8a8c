/*
 * Lets dynamite balls blow up around themselves on brick hits. Adding the callback spawns a fuse
 * effect attached to the ball, so Ball must be set before registration. Each hit then has a chance
 * to start an explosion coroutine that shrinks the effect, waits, and damages nearby bricks one
 * per frame. Clear returns the effect to the pool.
 */
using System.Collections.Generic;
using System.Linq;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Brick;
using DG.Tweening;
using GameFramework.Entity;
using MEC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Ball.Entity
{
    public class BallDynamiteOnBallHitBrick : OnBallHitBrick
    {
        /// <summary>
        /// Holds at most ten overlap results, so one explosion damages at most ten bricks.
        /// </summary>
        private readonly Collider2D[] collider2Ds = new Collider2D[10];
        private GameObject dynamiteBrick;
        private Transform dynamiteCircle;
        public BaseBallEntity Ball;
        private float radius = 1.2f;

        public override void OnAddCallback()
        {
            dynamiteBrick = GameRoot.Pool.Spawn(PoolId.FxBallDynamite, Ball.CachedTransform);
            dynamiteCircle = dynamiteBrick.transform.FindByPath("FxCircle");
        }

        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            // A 10% chance per hit; the damage is the ball's Damage truncated to an int.
            if (GameFramework.Utility.Random.GetRandomDouble() < 0.1f)
            {
                Explode(ball.Position, (int)ball.Damage).RunCoroutine();
            }
        }

        /// <summary>
        /// The blast lands 0.25 s in, halfway through the 0.5 s shrink of the fuse circle.
        /// </summary>
        private IEnumerator<float> Explode(Vector3 position, int damage)
        {
            dynamiteCircle.DOKill();
            dynamiteCircle.DOScale(0, 0.5f);
            yield return Timing.WaitForSeconds(0.25f);
            GameRoot.Pool.Spawn(PoolId.FxBallDynamiteExplosion, position);
            var count = Physics2D.OverlapCircleNonAlloc(position, radius, collider2Ds, Constant.Layer.BrickShift);

            if (count > 0)
            {
                // Null entries are dropped before Take(count) so stale slots from earlier blasts
                // are not counted; the bricks are copied out before the wait below.
                var bricks = collider2Ds.Where(_collider => _collider != null).Take(count)
                    .Select(_collider => _collider.GetComponent<BaseBrickEntity>()).ToArray();
                yield return float.NegativeInfinity;
                foreach (var baseBrickEntity in bricks)
                {
                    // Damage grows with distance: Lerp gives 0.25 of the damage at the centre and
                    // 1 at the rim, then the result is clamped to 1..10. With damage 8, a brick
                    // 0.6 units away takes 0.625 × 8 = 5, and one at the centre takes 2.
                    var data = OnTakeDamageData.Acquire(Mathf.Clamp(
                        (int)(Mathf.Lerp(0.25f, 1f, (baseBrickEntity.Position - position).magnitude / radius) * damage),
                        1, 10));
                    baseBrickEntity.TakeDamage(data);
                    // Each brick waits its own frame, which spreads the damage work over frames.
                    yield return float.NegativeInfinity;
                }
            }
        }

        /// <summary>
        /// Returns the fuse effect to the pool and drops the ball link, so the pooled callback
        /// holds no stale references.
        /// </summary>
        public override void Clear()
        {
            GameRoot.Pool.Despawn(dynamiteBrick);
            dynamiteBrick = null;
            dynamiteCircle = null;
            Ball = null;
        }
    }

    public class BallDynamite : BaseBallEntity
    {
        private BallDynamiteOnBallHitBrick callback;

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            callback = ACallback.Acquire<BallDynamiteOnBallHitBrick>();
            callback.Ball = this;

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
