/*
 * Attaches a lightning effect object to a ball and records it in a static list. Because the list
 * is static, PropLightningChainEntity can call the static GenBallLightning for balls already in
 * play, and any instance's Clear despawns every recorded effect and empties the list.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Pool;
using UnityEngine;
namespace App.Scripts.Custom.Manager.Prop.Entity
{
    public class PropLightningChainEntity_OnNewBall : OnNewBall
    {
        private static List<GameObject> BallLightnings = new();

        public override void Call(BaseBallEntity ball) {
            base.Call(ball);
            GenBallLightning(ball);
        }

        public static void GenBallLightning(BaseBallEntity ball) {
            var ballLightning = GameRoot.Pool.Spawn(PoolId.BallLightning, ball.CachedTransform);
            BallLightnings.Add(ballLightning);
        }

        public override void Clear() {
            foreach (var effect in BallLightnings)
                GameRoot.Pool.Despawn(effect);
            BallLightnings.Clear();
        }
    }
}
