/*
 * When a ball destroys a brick, sends lightning bolts from that brick to random bricks, one per
 * frame, and each bolt deals 1 damage. No bolts fire when no ball caused the destruction.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Pool;
using MEC;
using System.Collections.Generic;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Equip.Merged
{
    public class Damage2 : OnBrickDestroyed
    {
        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            base.Call(brick, ball);
            if (ball == null)
            {
                return;
            }
            
            Timing.RunCoroutine(GenLightnings(brick.Position, (int)ball.Damage));
        }
        
        private static IEnumerator<float> GenLightnings(Vector3 position, int ballDamage)
        {
            // Makes ballDamage − 1 attempts; for example, damage 3 gives up to two bolts and
            // damage 1 gives none.
            for (int i = 0; i < ballDamage - 1; i++)
            {
                var brickEntity = GameRoot.Brick.GetRandomBrick();
                // A missing or dead pick skips that attempt without waiting a frame, so fewer
                // bolts can fire. The same brick can be picked more than once.
                if (brickEntity != null && !brickEntity.Data.IsDead)
                {
                    var lightningBolt2D = GameRoot.Pool.Spawn(PoolId.FxDamage2Lightning, Vector3.zero, 1f).GetComponent<LightningBolt2D>();
                    //将闪电起点和终点和两个脚本连接
                    lightningBolt2D.startPoint = position;
                    lightningBolt2D.endPoint = brickEntity.Position;
                    //发射闪电
                    lightningBolt2D.FireOnce();

                    var onTakeDamageData = OnTakeDamageData.Acquire(1);
                    brickEntity.TakeDamage(onTakeDamageData);
                    yield return Timing.WaitForOneFrame;
                }
            }
        }
    }
}
