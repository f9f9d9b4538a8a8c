/*
 * Prop that makes the board catch balls. While it is active, each ball that hits the board is
 * frozen on top of it and follows the board's movement. A fire-ball UI then waits for a click or a
 * 10-second countdown, and either one releases all caught balls. Caught balls and their follow
 * subscriptions live in a static map shared by all instances. Releasing disposes each subscription
 * and launches the ball in the board's reflect direction. Removing the prop releases the balls
 * before its event handlers are unhooked.
 */
using System;
using System.Collections.Generic;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Game.UI;
using UniRx;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Prop.Entity
{
    public class PropStickyBoardEntity : BasePropEntity
    {
        public override PropEnum PropEnum => PropEnum.StickyBoard;
        /// <summary>
        /// Static, so every instance shares it. A ball appears in it at most once, and it leaves
        /// when it hides or when balls are fired.
        /// </summary>
        static Dictionary<BaseBallEntity, IDisposable> AttachedMap = new Dictionary<BaseBallEntity, IDisposable>();

        public override void AddAbility()
        {
            base.AddAbility();
            BaseBallEntity.OnBallHide += OnBallHide;
            BaseBoardEntity.OnHitBoard += OnHitBoard;
        }

        static void OnBallHide(BaseBallEntity ball)
        {
            // Removing the ball and disposing its subscription stops a hidden ball from following
            // the board.
            if (AttachedMap.TryGetValue(ball, out var disposable))
            {
                AttachedMap.Remove(ball);
                disposable.Dispose();
            }
        }

        public override void RemoveAbility()
        {
            base.RemoveAbility();
            // Releasing the balls here means none stay frozen on the board after the prop ends.
            OnFireBalls();
            BaseBallEntity.OnBallHide -= OnBallHide;
            BaseBoardEntity.OnHitBoard -= OnHitBoard;
        }

        static void OnHitBoard(BaseBallEntity ball, BaseBoardEntity boardEntity)
        {
            // Hitting the board again while already attached changes nothing about the ball, but
            // the countdown below still restarts.
            AttachBall(ball, boardEntity);


            // Each hit restarts the 10-second countdown. The click listener is added only when the
            // UI is first shown, so one click fires once.
            if (UIManager.Instance.UIFireBall.IsActive())
            {
                // uiFireBall刷新倒计时
                UIManager.Instance.UIFireBall.GetComponent<UIFireBallCountDown>().SetTimer(10, OnFireBalls);
            }
            else
            {
                // uiFireBall开启倒计时
                UIManager.Instance.UIFireBall.Show();
                UIManager.Instance.UIFireBall.GetComponent<UIFireBallCountDown>().SetTimer(10, OnFireBalls);
                // uiFireBall开启添加点击按钮监听
                UIManager.Instance.UIFireBall.onClick.AddListener(OnFireBalls);
            }
        }
        
        static void AttachBall(BaseBallEntity ball, BaseBoardEntity boardEntity)
        {
            if (!AttachedMap.ContainsKey(ball))
            {
                ball.Rigidbody2D.velocity = Vector2.zero;
                ball.Data.IsFreeze = true;
                // Sets the ball's centre one radius above the board's top. For example, TopY 2 and
                // radius 0.25 place it at y 2.25.
                ball.CachedTransform.SetPositionY(boardEntity.TopY + ball.Radius);
                // The offset is taken after the vertical snap, so the ball keeps its place
                // relative to the board while the board moves.
                var offsetPosition = ball.Position - boardEntity.CachedTransform.position;
                // ObserveEveryValueChanged polls the board position each frame and emits when it
                // changes. The ball is then moved to the new position plus the offset.
                var disposable = ball.ObserveEveryValueChanged(_ => boardEntity.CachedTransform.position)
                    .Subscribe(position =>
                    {
                        ball.Position = position + offsetPosition;
                    });
                AttachedMap.Add(ball, disposable);
            }
        }

        static void DetachBalls()
        {
            if (AttachedMap.Count > 0)
            {
                foreach (var keyValuePair in AttachedMap)
                {
                    var ball = keyValuePair.Key;
                    ball.Data.IsFreeze = false;
                    keyValuePair.Value.Dispose();
                    // The board's reflect value at the ball's x, multiplied with world up, gives
                    // each ball its launch direction.
                    var dir = BoardComponent.CurBoard.CalculateReflectDirection(ball.Position.x) * Vector3.up;
                    ball.UpdateVelocity();
                    ball.ChangeVelocityDir(dir);
                }
                // Entries are cleared only after the loop, because removing them during foreach
                // would invalidate the enumerator.
                AttachedMap.Clear();
            }
        }

        /// <summary>
        /// Serves as the timer callback, the click listener and the removal step. When nothing is
        /// attached, it only closes the UI.
        /// </summary>
        static void OnFireBalls()
        {
            // uiFireBall关闭添加点击按钮监听
            UIManager.Instance.UIFireBall.onClick.RemoveAllListeners();
            // uiFireBall关闭倒计时
            UIManager.Instance.UIFireBall.GetComponent<UIFireBallCountDown>().CancelTimer();
            // uiFireBall隐藏
            UIManager.Instance.UIFireBall.Hide();
            
            DetachBalls();
        }
        
    }
}
