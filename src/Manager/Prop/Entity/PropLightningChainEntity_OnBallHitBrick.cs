/*
 * Each ball hit on a brick at a new position leaves a lightning marker there. Once four distinct
 * positions are collected, bolts link them in hit order and damage the bricks along each bolt over
 * several pulses. The position list and the marker list run in parallel, index for index. Both are
 * emptied when a chain fires, so the next four hits start a fresh chain.
 */
using System.Collections.Generic;
using System.Linq;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Timer;
using MEC;
using UnityEngine;
namespace App.Scripts.Custom.Manager.Prop.Entity
{
    public class PropLightningChainEntity_OnBallHitBrick : OnBallHitBrick
    {
        private List<Vector3> BrickList = new();
        
        private List<LightningBall> LightningBallList = new();

        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            base.Call(brick, ball);
            // Positions are compared by value, so a second hit on the same spot adds nothing and
            // does not count toward the four.
            if (BrickList.Contains(brick.Position))
                return;
            var lightningBall =GameRoot.Pool.Spawn(PoolId.LightningBall, brick.Position).GetComponent<LightningBall>();
            BrickList.Add(brick.Position);
            LightningBallList.Add(lightningBall);
            Check();
        }

        private void Check()
        {
            if (BrickList.Count == 4)
            {
                // The snapshots let both lists be cleared at once, while the timer callback below
                // still holds this chain's markers.
                var datas = BrickList.ToArray();
                var balls = LightningBallList.ToArray();
                BrickList.Clear();
                LightningBallList.Clear();
                // Four points give three bolts: from point 0 to 1, 1 to 2, and 2 to 3.
                for (var i = 0; i < datas.Length - 1; i++) {
                    var origin = datas[i];
                    var end = datas[i + 1];
                    var flash = GameRoot.Pool.Spawn(PoolId.LightningChain, Vector3.zero, 1.5f)
                        .GetComponent<LightningBolt2D>();
                    flash.startPoint = origin;
                    flash.endPoint = end;
                    flash.FireOnce();
                    Timing.RunCoroutine(TriggerDamage(origin, end));
                }

                for (var i = 0; i < balls.Length; i++)
                    balls[i].PlayLightning();

                Timer.Timer.Register(1f, () => {
                    for (var i = 0; i < balls.Length; i++)
                       GameRoot.Pool.Despawn(balls[i].gameObject);
                });
            }
        }
        
        /// <summary>
        /// Runs four pulses. Each pulse casts a ray from start along the bolt's full length,
        /// recording up to 20 brick hits, and deals 1 damage to each hit one frame apart. It then
        /// waits 0.25 seconds, and because the ray is cast again each pulse, the set of bricks hit
        /// can change between pulses.
        /// </summary>
        private IEnumerator<float> TriggerDamage(Vector3 start, Vector3 end) {
            var raycastHit2Ds = new RaycastHit2D[20];
            var direction = end - start;
            for (var i = 0; i < 4; i++) {
                var count = Physics2D.RaycastNonAlloc(start, direction, raycastHit2Ds, direction.magnitude,
                    Constant.Layer.BrickShift);
                if (count > 0) {
                    foreach (var e in raycastHit2Ds.Take(count).Select(hit2D => hit2D.collider.GetComponent<BaseBrickEntity>())) {
                        e.TakeDamage(Callbacks.OnTakeDamageData.Acquire(1));
                        yield return Timing.WaitForOneFrame;
                    }
                }

                yield return Timing.WaitForSeconds(0.25f);
            }
        }
        
        /// <summary>
        /// Drops a half-built chain: the collected positions are forgotten and their markers
        /// despawned.
        /// </summary>
        public override void Clear() {
            base.Clear();
            BrickList.Clear();
            foreach (var ball in LightningBallList)
                GameRoot.Pool.Despawn(ball.gameObject);
            LightningBallList.Clear();
        }
    }
}
