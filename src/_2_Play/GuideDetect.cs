/*
 * Draws aim guides for balls falling through this trigger. When a ball enters with zero or
 * downward vertical velocity, a pooled GuideLine is spawned under the ball and kept in a static
 * map. Each physics step while the ball stays inside, that line is refreshed and redrawn: static
 * when the ball is frozen, dynamic otherwise. A per-ball velocity subscription removes the guide
 * once the ball starts rising, and the ball-hide event and disabling this component remove guides
 * too. Every removal goes through DespawnGuildLine, which keeps the two static maps in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Scripts.Custom.Manager.Board;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using App.Scripts.Custom.Manager.Input;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Utility;
using App.Scripts.Utility;

namespace App.Scripts.Custom._2_Play
{
    public class GuideDetect : MonoSingleton<GuideDetect>
    {
        /// <summary>
        /// Static, so guides are shared by every instance of this component, with at most one guide
        /// per ball.
        /// </summary>
        private static Dictionary<BaseBallEntity, GuideLine> BallGuideMap = new Dictionary<BaseBallEntity, GuideLine>();
        /// <summary>
        /// Holds the velocity subscription for each ball that has a guide; entries are added and
        /// removed together with BallGuideMap.
        /// </summary>
        private static DictionaryDisposable<BaseBallEntity, IDisposable> Disposables = new DictionaryDisposable<BaseBallEntity, IDisposable>();

        private void OnEnable()
        {
            BaseBallEntity.OnBallHide += OnBallHide;
        }

        private void OnDisable()
        {
            BaseBallEntity.OnBallHide -= OnBallHide;

            // Keys are copied to an array first because DespawnGuildLine removes entries from the
            // map being looped over.
            foreach (var ball in BallGuideMap.Keys.ToArray())
            {
                DespawnGuildLine(ball, BallGuideMap[ball]);
            }

            Disposables.Clear();
            BallGuideMap.Clear();
        }

        private static void OnBallHide(BaseBallEntity ball)
        {
            if (BallGuideMap.TryGetValue(ball, out var guideLine))
            {
                DespawnGuildLine(ball, guideLine);
            }
        }

        private static void DespawnGuildLine(BaseBallEntity ball, GuideLine guideLine)
        {
            guideLine.GuidelineOff();
            // Disposing stops the velocity watch, so its callback does not run again for a line
            // already returned to the pool.
            Disposables[ball].Dispose();
            BallGuideMap.Remove(ball);
            Disposables.Remove(ball);
            GameRoot.Pool.Despawn(guideLine.gameObject);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!other.gameObject.layer.IsBall()) return;

            var ball = other.GetComponent<BaseBallEntity>();

            // Balls moving upward get no guide.
            if (ball.Rigidbody2D.velocity.y > 0f) return;

            if (!BallGuideMap.TryGetValue(ball, out var guideLine))
            {
                guideLine = GameRoot.Pool.Spawn(PoolId.GuideLine, ball.CachedTransform).GetComponent<GuideLine>();
                guideLine.StartPosition = ball.Position;
                guideLine.InDirection = ball.Rigidbody2D.velocity.normalized;
                guideLine.Radius = ball.Radius;
                guideLine.GuidelineOn();

                BallGuideMap.Add(ball, guideLine);
            }

            // Emits whenever "falling or still" flips. Pairwise skips the first value, so a pair
            // with Previous true means the ball just started rising (e.g. velocity.y going from -3
            // to 2), and the guide is removed.
            var subscribe = ball.ObserveEveryValueChanged(b => b.Rigidbody2D.velocity.y <= 0).Pairwise().Subscribe(pair =>
            {
                if (pair.Previous)
                {
                    DespawnGuildLine(ball, guideLine);
                }
            });

            // If the ball already has a subscription, for example because it re-entered before its
            // guide was removed, the new one is dropped so only one watch exists per ball.
            if (Disposables.TryGetValue(ball, out var disposable))
            {
                subscribe.Dispose();
            }
            else
            {
                Disposables.Add(ball, subscribe);
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (!other.gameObject.layer.IsBall()) return;

            var ball = other.GetComponent<BaseBallEntity>();

            if (ball.Rigidbody2D.velocity.y > 0f) return;

            // Only balls that got a guide on entry are redrawn.
            if (!BallGuideMap.ContainsKey(ball)) return;

            var direction = ball.Data.Direction;

            var guideLine = BallGuideMap[ball];
            guideLine.StartPosition = ball.Position;
            guideLine.InDirection = direction;
            guideLine.Radius = ball.Radius;

            // A frozen ball gets its line fixed in local space once; otherwise the bounce is
            // recalculated every step from the ball's current Data.Direction.
            if (ball.Data.IsFreeze)
            {
                guideLine.DrawStatic();
            }
            else
            {
                guideLine.DrawDynamic();
            }
        }
    }
}
