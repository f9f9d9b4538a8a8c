/*
 * New balls get penetration enabled plus an effect object, tracked in static maps keyed by ball.
 * When the callback is cleared, a ball not overlapping a brick loses penetration at once. A ball
 * still inside a brick instead gets a PenetrationOnBallMove callback, which checks again on every
 * move and ends penetration only once the ball is clear.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Pool;
using UnityEngine;
namespace App.Scripts.Custom.Manager.Prop.Entity
{
    public class PenetrationOnBallMove : OnBallMove
    {
        public Collider2D[] Collider2Ds;
        
        public ContactFilter2D ContactFilter2D;
        
        public GameObject EffectObject;

        public override void Call(BaseBallEntity ball)
        {
            base.Call(ball);
            // An overlap count of 0 means no brick overlaps the ball, so penetration ends, the
            // effect is despawned and this callback unregisters itself from the ball.
            if (ball.CircleCollider2D.OverlapCollider(ContactFilter2D, Collider2Ds) == 0) {
                ball.DisablePenetration();
                GameRoot.Pool.Despawn(EffectObject);
                ACallbacks.RemoveCallback(ball, this);
            }
        }

        public override void Clear()
        {
            EffectObject = null;
        }
    }
    
    public class PropPenetrationBallEntity_OnNewBall : OnNewBall
    {
        private static Dictionary<BaseBallEntity, GameObject> BallPenetrations = new();
        
        /// <summary>
        /// Keeps one one-slot buffer per ball across Clear calls; a single slot is enough because
        /// only zero versus non-zero overlap matters.
        /// </summary>
        private static Dictionary<BaseBallEntity, Collider2D[]> ballColliderMap = new();

        public override void Call(BaseBallEntity ball)
        {
            base.Call(ball);
            GenBallPenetration(ball);
        }

        public static void GenBallPenetration(BaseBallEntity ball)
        {
            ball.EnablePenetration();
            var ballPenetration = GameRoot.Pool.Spawn(PoolId.BallPenetration, ball.CachedTransform);
            // Dictionary.Add throws on a ball that is already present, so each ball can be given
            // penetration only once between Clear calls.
            BallPenetrations.Add(ball, ballPenetration);
        }

        public override void Clear()
        {
            var filter = new ContactFilter2D();
            filter.SetLayerMask(Constant.Layer.BrickShift);
            foreach (var kv in BallPenetrations)
            {
                var ball = kv.Key;
                var effect = kv.Value;
                if (!ballColliderMap.TryGetValue(ball, out var colliders))
                {
                    colliders = new Collider2D[1];
                    ballColliderMap.Add(ball, colliders);
                }
                if (ball.CircleCollider2D.OverlapCollider(filter, colliders) ==
                    0)
                {
                    if (ball.Data != null)
                    {
                        ball.DisablePenetration();
                        GameRoot.Pool.Despawn(effect);
                    }
                }
                else
                {
                    // The ball's buffer, the filter and the effect are handed to the per-move
                    // callback, which finishes the cleanup once the ball leaves the brick.
                    var onBallMove = ACallback.Acquire<PenetrationOnBallMove>();
                    onBallMove.Collider2Ds = colliders;
                    onBallMove.ContactFilter2D = filter;
                    onBallMove.EffectObject = effect;
                    ACallbacks.AddCallback(ball, onBallMove);
                }
            }

            BallPenetrations.Clear();
        }
    }
}
