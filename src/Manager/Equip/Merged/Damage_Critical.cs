/*
 * When a ball destroys a brick, fires eight machine-gun bullets outward from that brick in a ring,
 * each with a muzzle effect. A destruction without a ball fires nothing.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Prop;
using App.Scripts.Custom.Manager.Pool;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Equip.Merged
{
    public class Damage_Critical : OnBrickDestroyed
    {
        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            base.Call(brick, ball);
            
            if (ball == null)
            {
                return;
            }

            var position = brick.Position;
            int bulletCount = 8;
            // 360 / 8 gives 45° between shots.
            float angle = 360f / bulletCount;

            for (int i = 0; i < bulletCount; i++)
            {
                var rot = Quaternion.Euler(0f, 0f, angle * i);
                GameRoot.Pool.Spawn(PoolId.MachineGunMuzzle, position, rot, 0.5f);
                var bullet = GameRoot.Pool.Spawn(PoolId.MachineGunBullet, position, rot, 0f).GetComponent<MachineGunBullet>();
                // Rotating up by the shot's angle gives its heading; for example, i = 2 is 90° and
                // points along (-1,0).
                bullet.Direction = rot * Vector3.up;
                bullet.HitId = PoolId.MachineGunHit;
                bullet.HitRotation = rot;
                bullet.Shoot();
            }
        }
    }
}
