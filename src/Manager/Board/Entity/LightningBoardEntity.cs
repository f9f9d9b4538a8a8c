/*
 * While a LightningBoard is shown, its pop-ball callback keeps a lightning turret parented to the
 * current board. On each pop it plays the turret's circle effect, waits 0.25 seconds and strikes
 * one random brick for 1 damage, with a bolt effect from board to brick. The turret is spawned
 * when the callback is added and despawned in Clear.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Brick;
using MEC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Board.Entity
{
    public class LightningBoardOnBoardPopBall : OnBoardPopBall
    {
        private GameObject lightningBrick;
        private ParticleSystem fxCircle;

        public override void OnAddCallback()
        {
            // Spawned at the board's position and parented to it, so it moves with the board;
            // fxCircle is looked up on this instance.
            lightningBrick = GameRoot.Pool.Spawn(PoolId.BrickLightning, BoardComponent.CurBoard.Position);
            lightningBrick.transform.Parent(BoardComponent.CurBoard);

            fxCircle = lightningBrick.transform.FindByPath<ParticleSystem>("FxCircle");
        }

        public override void Call(BaseBallEntity ball)
        {
            // Runs as an MEC coroutine, so the strike lands after the firing delay instead of
            // during the pop.
            ShootLightning().RunCoroutine();
        }
        
        private IEnumerator<float> ShootLightning()
        {
            // 开始炮台的粒子
            fxCircle.Play();
            
            // 等到开火动画播放 开始发射
            yield return Timing.WaitForSeconds(0.25f);

            // 计算伤害
            var damage = 1;
            
            FireLightning(damage);
        }

        private static void FireLightning(int damage)
        {
            var brick = GameRoot.Brick.GetRandomBrick();
            // With no brick available the strike does nothing, though the circle effect has
            // already played.
            if (brick == null) return;

            var fx = GameRoot.Pool.Spawn(PoolId.FxLightningBrickLightning, Vector3.zero, 1.5f).GetComponent<LightningBolt2D>();
            fx.startPoint = BoardComponent.CurBoard.Position;
            fx.endPoint = brick.Position;
            fx.FireOnce();

            var data = OnTakeDamageData.Acquire(damage);
            brick.TakeDamage(data);
        }

        /// <summary>
        /// Returns the turret to its pool when the callback is removed with its board.
        /// </summary>
        public override void Clear()
        {
            GameRoot.Pool.Despawn(lightningBrick);
            lightningBrick = null;
            fxCircle = null;
        }
    }

    public class LightningBoard : BaseBoardEntity
    {
        private AEventCallback callback;

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            callback = ACallback.Acquire<LightningBoardOnBoardPopBall>();
            ACallbacks.AddCallback(callback);
        }

        protected override void OnHide(bool isShutdown, object userData)
        {
            base.OnHide(isShutdown, userData);

            ACallbacks.RemoveCallback(callback);
            callback = null;
        }
    }
}
