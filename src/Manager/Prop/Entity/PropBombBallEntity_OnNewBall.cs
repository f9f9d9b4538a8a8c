/*
 * Attaches a bomb effect object to a ball and records it in a static list. Because the list is
 * static, PropBombBallEntity can call the static GenBallBomb for balls already in play, and any
 * instance's Clear despawns every recorded effect and empties the list.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Pool;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Prop.Entity
{
    public class PropBombBallEntity_OnNewBall : OnNewBall
    {
        private static List<GameObject> BallBombs = new();
        
        public override void Call(BaseBallEntity ball) {
            base.Call(ball);
            GenBallBomb(ball);
        }

        public static void GenBallBomb(BaseBallEntity ball) {
            var ballBomb = GameRoot.Pool.Spawn(PoolId.BallBomb, ball.CachedTransform);
            BallBombs.Add(ballBomb);
        }
        
        public override void Clear() {
            foreach (var effect in BallBombs)
                GameRoot.Pool.Despawn(effect);
            BallBombs.Clear();
        }
    }
}
