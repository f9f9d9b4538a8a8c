/*
 * When a ball destroys a brick, fires a laser in a random direction and its opposite from that
 * brick. Every brick on either line takes 1 laser damage, one brick per frame. A pooled effect
 * draws the two beams, which thin from width 0.5 to nothing over 0.75 seconds. A destruction
 * without a ball does nothing.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Utility;
using App.Scripts.Utility.Extension;
using DarkTonic.MasterAudio;
using DG.Tweening;
using MEC;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Equip.Merged
{
    public class Damage_Size : OnBrickDestroyed
    {
        /// <summary>
        /// Separate hit buffers, one for each direction, each holding up to 20 hits; hits beyond 20
        /// in a direction are not damaged.
        /// </summary>
        private readonly RaycastHit2D[] raycastHit2D1 = new RaycastHit2D[20];
        private readonly RaycastHit2D[] raycastHit2D2 = new RaycastHit2D[20];

        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            if (ball == null)
            {
                return;
            }

            Vector3 position = brick.Position;
            var eFx = GameRoot.Pool.Spawn(PoolId.FxDamageSizeLaser, position, 1f).transform;

            // The effect's children are found by path, so the prefab must contain FxCircle,
            // LineRenderer1 and LineRenderer2.
            var particleSystem = eFx.FindByPath<ParticleSystem>("FxCircle");
            var lineRenderer1 = eFx.FindByPath<LineRenderer>("LineRenderer1");
            var lineRenderer2 = eFx.FindByPath<LineRenderer>("LineRenderer2");

            // Both beams are collapsed to a point before the new endpoints are set in StartLaser.
            lineRenderer1.SetPosition(0, Vector3.zero);
            lineRenderer1.SetPosition(1, Vector3.zero);
            lineRenderer2.SetPosition(0, Vector3.zero);
            lineRenderer2.SetPosition(1, Vector3.zero);

            particleSystem.Play();
            StartLaser(brick.Position, lineRenderer1, lineRenderer2);
        }

        private void StartLaser(Vector3 position, LineRenderer lineRenderer1, LineRenderer lineRenderer2)
        {
            var damage = 1;
            // A random direction of length 1, so the drawn beam below is always 20 units long; the
            // raycast itself reaches 50.
            Vector3 direction1 = Random.insideUnitCircle.normalized;
            Vector3 direction2 = -direction1;

            int raycastHitCount1 = Physics2D.RaycastNonAlloc(position, direction1, raycastHit2D1, 50f, Constant.Layer.BrickShift);
            int raycastHitCount2 = Physics2D.RaycastNonAlloc(position, direction2, raycastHit2D2, 50f, Constant.Layer.BrickShift);

            // Bricks are copied into arrays before any coroutine starts, because the hit buffers
            // are shared fields that the next laser overwrites.
            var brickEntities1 =
                raycastHit2D1
                    .Take(raycastHitCount1)
                    .Where(_collider => _collider.collider != null)
                    .Select(_collider => _collider.collider.GetComponent<BaseBrickEntity>()).ToArray();

            var brickEntities2 =
                raycastHit2D2
                    .Take(raycastHitCount2)
                    .Where(_collider => _collider.collider != null)
                    .Select(_collider => _collider.collider.GetComponent<BaseBrickEntity>()).ToArray();

            // A direction with no hits starts no coroutine.
            if (raycastHitCount1 > 0)
            {
                Timing.RunCoroutine(ShootLaser(brickEntities1, damage));
            }

            if (raycastHitCount2 > 0)
            {
                Timing.RunCoroutine(ShootLaser(brickEntities2, damage));
            }

            // For example, from (0,0) with direction (0.6,0.8), the beams end at (12,16) and
            // (-12,-16).
            var endPoint1 = position + (direction1 * 20);
            var endPoint2 = position + (direction2 * 20);

            lineRenderer1.positionCount = 2;
            lineRenderer1.SetPosition(0, position);
            lineRenderer1.SetPosition(1, endPoint1);

            lineRenderer2.positionCount = 2;
            lineRenderer2.SetPosition(0, position);
            lineRenderer2.SetPosition(1, endPoint2);

            lineRenderer1.startWidth = 0.5f;
            lineRenderer1.endWidth = 0.5f;
            lineRenderer2.startWidth = 0.5f;
            lineRenderer2.endWidth = 0.5f;

            // Each width is tweened separately, so both ends of both beams shrink together.
            DOTween.To(() => lineRenderer1.startWidth, x => lineRenderer1.startWidth = x, 0, 0.75f);
            DOTween.To(() => lineRenderer1.endWidth, x => lineRenderer1.endWidth = x, 0, 0.75f);
            DOTween.To(() => lineRenderer2.startWidth, x => lineRenderer2.startWidth = x, 0, 0.75f);
            DOTween.To(() => lineRenderer2.endWidth, x => lineRenderer2.endWidth = x, 0, 0.75f);
        }

        private static IEnumerator<float> ShootLaser(IEnumerable<BaseBrickEntity> entities, int damage)
        {
            foreach (BaseBrickEntity entity in entities)
            {
                var onTakeDamageData = OnTakeDamageData.Acquire(damage, BrickType.Laser);
                entity.TakeDamage(onTakeDamageData);
                yield return Timing.WaitForOneFrame;
            }
        }
    }
}
