/*
 * Gives laser balls a chance to fire two opposite beams from a struck brick. Adding the callback
 * spawns the laser effect under the ball and looks up its charge particle and two line renderers,
 * so Ball must be set first. A hit that passes the roll plays the charge and waits 0.25 s. It then
 * raycasts both ways, starts damage coroutines for whatever each ray hit, and draws both beams
 * shrinking to zero width over 0.5 s. Clear returns the effect and drops every reference.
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
    public class BallLaserOnBallHitBrick : OnBallHitBrick
    {
        /// <summary>
        /// Each beam has its own buffer, so the two raycasts of one shot do not overwrite each
        /// other. A buffer holds at most 20 hits, which caps the bricks one beam can damage.
        /// </summary>
        private readonly RaycastHit2D[] raycastHit2D1 = new RaycastHit2D[20];
        private readonly RaycastHit2D[] raycastHit2D2 = new RaycastHit2D[20];
        private LineRenderer LineRenderer1;
        private LineRenderer LineRenderer2;
        private GameObject laserBrick;
        private ParticleSystem FxCircle;
        public BaseBallEntity Ball;

        public override void OnAddCallback()
        {
            laserBrick = GameRoot.Pool.Spawn(PoolId.FxBallLaser, Ball.CachedTransform);
            var transform = laserBrick.transform;
            FxCircle = transform.FindByPath<ParticleSystem>("FxCircle");
            LineRenderer1 = transform.FindByPath<LineRenderer>("LineRenderer1");
            LineRenderer2 = transform.FindByPath<LineRenderer>("LineRenderer2");
        }

        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            // A 5% chance per hit; the beams start at the struck brick, not at the ball.
            if (GameFramework.Utility.Random.GetRandomDouble() < 0.05f)
            {
                StartLaser(brick.Position).RunCoroutine();
            }
        }

        private IEnumerator<float> StartLaser(Vector3 position)
        {
            // Every brick hit takes 1 damage, whatever the ball's Damage stat is.
            int damage = 1;
            FxCircle.Play();
            yield return Timing.WaitForSeconds(0.25f);
            // A random direction of length 1; the second beam goes exactly opposite.
            var rndPosR = (Vector3)Random.insideUnitCircle.normalized;
            var rndPosL = -rndPosR;
            // Rays reach 50 units and test only the brick layer mask.
            var count = Physics2D.RaycastNonAlloc(position, rndPosR, raycastHit2D1, 50f,
                Constant.Layer.BrickShift);
            var count2 = Physics2D.RaycastNonAlloc(position, rndPosL, raycastHit2D2, 50f,
                Constant.Layer.BrickShift);

            // Drawn ends are 20 units out, short of the 50-unit hit range but past the field.
            var p1 = position + rndPosR * 20;
            var p2 = position + rndPosL * 20;

            // A ray that hit nothing starts no coroutine, but both beams are drawn either way.
            if (count > 0) ShootLaser(raycastHit2D1, damage, count).RunCoroutine();
            if (count2 > 0) ShootLaser(raycastHit2D2, damage, count2).RunCoroutine();

            LineRenderer1.positionCount = 2;
            LineRenderer1.SetPosition(0, position);
            LineRenderer1.SetPosition(1, p1);

            LineRenderer2.positionCount = 2;
            LineRenderer2.SetPosition(0, position);
            LineRenderer2.SetPosition(1, p2);

            // Beams start 0.5 wide, and DOTween shrinks both ends of each to 0 over 0.5 s. The
            // line positions are set only here, so they stay until the next shot.
            LineRenderer1.startWidth = LineRenderer1.endWidth = 0.5f;
            LineRenderer2.startWidth = LineRenderer2.endWidth = 0.5f;
            DOTween.To(() => LineRenderer1.startWidth, x => LineRenderer1.startWidth = x, 0, 0.5f);
            DOTween.To(() => LineRenderer1.endWidth, x => LineRenderer1.endWidth = x, 0, 0.5f);
            DOTween.To(() => LineRenderer2.startWidth, x => LineRenderer2.startWidth = x, 0, 0.5f);
            DOTween.To(() => LineRenderer2.endWidth, x => LineRenderer2.endWidth = x, 0, 0.5f);
        }

        /// <summary>
        /// Deals damage in hit order along the ray, one brick per frame; the hits are copied out of
        /// the shared buffer at once, so a later beam cannot change them.
        /// </summary>
        private static IEnumerator<float> ShootLaser(RaycastHit2D[] raycastHit2Ds, int damage, int count)
        {
            var bricks = raycastHit2Ds.Take(count)
                .Select(_collider => _collider.collider.GetComponent<BaseBrickEntity>()).ToArray();
            foreach (var baseBrickEntity in bricks)
            {
                // Fresh damage data is acquired for each brick and tagged BrickType.Laser.
                var data = OnTakeDamageData.Acquire(damage, BrickType.Laser);
                baseBrickEntity.TakeDamage(data);
                yield return float.NegativeInfinity;
            }
        }

        /// <summary>
        /// Returns the effect to the pool and clears every cached reference, so the pooled callback
        /// can be reused for another ball.
        /// </summary>
        public override void Clear()
        {
            GameRoot.Pool.Despawn(laserBrick);
            laserBrick = null;
            LineRenderer1 = null;
            LineRenderer2 = null;
            FxCircle = null;
            Ball = null;
        }
    }

    public class BallLaser : BaseBallEntity
    {
        private BallLaserOnBallHitBrick callback;

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            callback = ACallback.Acquire<BallLaserOnBallHitBrick>();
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
