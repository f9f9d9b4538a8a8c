/*
 * Attaches a laser to a brick. When the brick takes damage, a glow plays, and after 0.25 s two
 * opposite rays fire from where the brick was. They damage the bricks they cross, one per frame,
 * while two line renderers draw beams that thin out over 0.5 s. The extra byte picks a horizontal,
 * vertical or random axis. Laser-caused damage is ignored for 0.5 s after the first one, and Clear
 * waits for the beam to end before returning the visual to the pool.
 */
using System.Collections.Generic;
using System.Linq;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Timer;
using DG.Tweening;
using MEC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Brick.Entity
{
    public class LaserOnTakeDamage : OnTakeDamage
    {
        private LaserDirection LaserDirection;
        private LineRenderer   LineRenderer1;
        private LineRenderer   LineRenderer2;
        private bool           hasHitByLaser;
        private GameObject     laserBrick;
        private Transform      laserBrickTrans;
        /// <summary>
        /// Fixed buffers of 20, so each ray reports at most 20 bricks. Every shot of this callback
        /// reuses them.
        /// </summary>
        private readonly RaycastHit2D[] raycastHit2D1 = new RaycastHit2D[20];
        private readonly RaycastHit2D[] raycastHit2D2 = new RaycastHit2D[20];
        private Transform FxCenter;
        private ParticleSystem FxCircle;

        public override void OnAddCallback(BaseBrickEntity brick, byte extraData)
        {
            // The byte is read as a LaserDirection; a value outside the three cases leaves
            // FxCenter's scale as it was.
            LaserDirection = (LaserDirection)extraData;

            laserBrick      = GameRoot.Pool.Spawn(PoolId.BrickLaser, brick.Position);
            laserBrickTrans = laserBrick.transform;
            var tf = laserBrick.transform;
            // If the brick animates, OnUpdate makes the visual follow it; otherwise the visual
            // stays where it spawned.
            isFollowParent = brick.Data.IsAnim;
            FxCenter       = tf.FindByPath("FxCenter");
            FxCircle       = tf.FindByPath<ParticleSystem>("FxCircle");

            switch (LaserDirection)
            {
                case LaserDirection.Horizontal: FxCenter.localScale = new Vector3(2, 1, 1); break;
                case LaserDirection.Vertical: FxCenter.localScale = new Vector3(1, 2, 1); break;
                case LaserDirection.Random: FxCenter.localScale = new Vector3(1, 1, 1); break;
            }

            LineRenderer1 = tf.FindByPath<LineRenderer>("LineRenderer1");
            LineRenderer2 = tf.FindByPath<LineRenderer>("LineRenderer2");
        }

        public override void OnUpdate(BaseBrickEntity brick)
        {
            if (!isFollowParent)
                return;

            //同步砖块
            laserBrickTrans.position = brick.Position;
            laserBrickTrans.rotation = brick.Rotation;
        }

        public override void Call(BaseBrickEntity brick, BaseBallEntity ball, OnTakeDamageData data)
        {
            // The flag is set here and a timer clears it after 0.5 s, so any further laser-caused
            // damage in that window starts no new beam. Damage from other sources always starts
            // one.
            if (data.Source is BrickType brickType && brickType == BrickType.Laser)
            {
                if (hasHitByLaser)
                    return;
                hasHitByLaser = true;
                Timer.Timer.Register(0.5f, () => hasHitByLaser = false);
            }

            // Marks the beam as running, so Clear defers the despawn until StartLaser finishes.
            isFxOver = false;
            var  damage   = data.Damage;
            Timing.RunCoroutine(StartLaser(brick, damage));
        }

        private IEnumerator<float> StartLaser(BaseBrickEntity brick, int damage)
        {
            // The position is taken before the wait, so the rays start where the brick was when
            // hit even if it moves.
            var position = brick.Position;

            FxCircle.Play();
            yield return Timing.WaitForSeconds(0.25f);

            var direction1 = Vector3.zero;
            var direction2 = Vector3.zero;
            switch (LaserDirection)
            {
                case LaserDirection.Vertical: direction1  = Vector2.up; direction2      = Vector2.down; break;
                case LaserDirection.Horizontal: direction1 = Vector2.left; direction2   = Vector2.right; break;
                // A random direction of length one, so the drawn beam is 20 units as for the others.
                case LaserDirection.Random: direction1 = Random.insideUnitCircle.normalized; direction2 = -direction1; break;
            }


            // Rays reach 50 units on the brick layer but the drawn beams stop at 20, so bricks
            // past the drawn end can still be hit.
            var hits1  = Physics2D.RaycastNonAlloc(position, direction1, raycastHit2D1, 50f, Constant.Layer.BrickShift);
            var hits2  = Physics2D.RaycastNonAlloc(position, direction2, raycastHit2D2, 50f, Constant.Layer.BrickShift);
            var end1   = position + direction1 * 20f;
            var end2   = position + direction2 * 20f;

            if (hits1 > 0)
            {
                Timing.RunCoroutine(ShootLaser(raycastHit2D1, brick, damage, hits1));
            }

            if (hits2 > 0)
            {
                Timing.RunCoroutine(ShootLaser(raycastHit2D2, brick, damage, hits2));
            }
            
            LineRenderer1.positionCount = 2;
            LineRenderer1.SetPosition(0, position);
            LineRenderer1.SetPosition(1, end1);

            LineRenderer2.positionCount = 2;
            LineRenderer2.SetPosition(0, position);
            LineRenderer2.SetPosition(1, end2);

            // Both beams start 0.5 wide and shrink to zero over 0.5 s. The wait matches the
            // tweens, so isFxOver turns true as they end.
            LineRenderer1.startWidth = 0.5f;
            LineRenderer1.endWidth   = 0.5f;
            LineRenderer2.startWidth = 0.5f;
            LineRenderer2.endWidth   = 0.5f;

            DOTween.To(() => LineRenderer1.startWidth, x => LineRenderer1.startWidth = x, 0f, 0.5f);
            DOTween.To(() => LineRenderer1.endWidth, x => LineRenderer1.endWidth     = x, 0f, 0.5f);
            DOTween.To(() => LineRenderer2.startWidth, x => LineRenderer2.startWidth = x, 0f, 0.5f);
            DOTween.To(() => LineRenderer2.endWidth, x => LineRenderer2.endWidth     = x, 0f, 0.5f);
            yield return Timing.WaitForSeconds(0.5f);
            isFxOver = true;
        }

        /// <summary>
        /// Damages one brick per frame, skipping the source brick that the ray starts inside. The
        /// hits are copied out of the shared buffer at once, so a later ray cannot change them.
        /// </summary>
        private static IEnumerator<float> ShootLaser(RaycastHit2D[] raycastHit2Ds, BaseBrickEntity selfBrick, int damage, int count)
        {
            IEnumerable<BaseBrickEntity> enumerable = raycastHit2Ds.Take(count)
                .Select(_collider => _collider.collider.GetComponent<BaseBrickEntity>())
                .Where(brick => brick != selfBrick)
                .ToArray();

            foreach (var brickEntity in enumerable)
            {
                // Each damage is tagged with the Laser source, which is what Call's 0.5 s guard
                // checks.
                var data  = OnTakeDamageData.Acquire(damage, BrickType.Laser);
                brickEntity.TakeDamage(data);
                yield return float.NegativeInfinity;
            }
        }

        public override void Clear()
        {
            // If the beam has ended, the visual goes back now; otherwise CheckOver waits for
            // isFxOver and then despawns.
            if (isFxOver)
                Despawn();
            else
                Timing.RunCoroutine(CheckOver());

            base.Clear();
        }

        private IEnumerator<float> CheckOver()
        {
            yield return Timing.WaitUntilTrue(() => isFxOver);
            
            Despawn();
        }

        /// <summary>
        /// Empties both lines, returns the visual to the pool and leaves isFxOver true.
        /// </summary>
        private void Despawn()
        {
            LineRenderer1.positionCount = 0;
            LineRenderer2.positionCount = 0;
            GameRoot.Pool.Despawn(laserBrick);
            laserBrick = null;

            isFxOver = true;
        }
    }
}
