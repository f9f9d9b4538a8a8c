/*
 * Attaches lightning to a brick. When the brick takes damage, a glow plays, and after 0.25 s bolts
 * strike random bricks, each dealing the damage of that hit. The extra byte adds bolts beyond the
 * first, and the visual follows the brick if it animates.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Pool;
using MEC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Brick.Entity
{
    public class LightningOnTakeDamage : OnTakeDamage
    {
        private GameObject     lightningBrick;
        private Transform lightningBrickTrans;
        private int       lightningCount;   //闪点数量
        
        private ParticleSystem FxCircle;

        /// <summary>
        /// One bolt plus one for each extra: a byte of 2 gives 3 bolts.
        /// </summary>
        public override void OnAddCallback(BaseBrickEntity brick, byte extraData)
        {
            lightningBrick      = GameRoot.Pool.Spawn(PoolId.BrickLightning, brick.Position);
            lightningBrickTrans = lightningBrick.transform;

            FxCircle = lightningBrick.transform.FindByPath<ParticleSystem>("FxCircle");

            //extraData 是额外闪点数量
            lightningCount = extraData + 1;

            if (brick.Data.IsAnim)
            {
                //跟随砖块
                isFollowParent = true;
                return;
            }
            isFollowParent = false;
        }

        public override void OnUpdate(BaseBrickEntity brick)
        {
            if (!isFollowParent)
                return;

            //同步砖块
            lightningBrickTrans.position = brick.Position;
            lightningBrickTrans.rotation = brick.Rotation;
        }

        public override void Call(BaseBrickEntity brick, BaseBallEntity ball, OnTakeDamageData data)
        {
            var damage   = data.Damage;
            // Position and damage are captured now, so every bolt starts where the brick was when
            // it was hit.
            var position = brick.Position;
            Timing.RunCoroutine(ShootLightning(position, damage));
        }

        private System.Collections.Generic.IEnumerator<float> ShootLightning(Vector2 position, int damage)
        {
            FxCircle.Play();
            yield return Timing.WaitForSeconds(0.25f);

            for (int i = 0; i < lightningCount; i++)
            {
                FireLightning(position, damage);
            }
        }

        private static void FireLightning(Vector2 startPosition, int damage)
        {
            // Each bolt picks its own target. If no brick can be picked, that bolt is skipped and
            // no effect spawns.
            BaseBrickEntity target = GameRoot.Brick.GetRandomBrick();
            
            if (target == null)
                return;

            // The bolt effect spawns at the origin; its start and end points decide where it is
            // drawn.
            var entity = GameRoot.Pool.Spawn(PoolId.FxLightningBrickLightning, Vector3.zero, 1.5f).GetComponent<LightningBolt2D>();
            
            entity.startPoint = startPosition;
            entity.endPoint   = target.Position;
            entity.FireOnce();

            var data = OnTakeDamageData.Acquire(damage, BrickType.Lightning);
            target.TakeDamage(data);
        }

        /// <summary>
        /// Returns the visual at once and, unlike the laser, does not wait for a pending
        /// ShootLightning.
        /// </summary>
        public override void Clear()
        {
            GameRoot.Pool.Despawn(lightningBrick);
            lightningBrick = null;
        }
    }
}
