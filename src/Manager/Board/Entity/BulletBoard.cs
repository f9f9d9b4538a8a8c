/*
 * Gives the board a pop effect. While the board is shown, each ball it pops fires one machine-gun
 * bullet straight up from just above the current board.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Prop;
using MEC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Board.Entity
{
    public class BulletBoardOnBoardPopBall : OnBoardPopBall
    {
        public override void Call(BaseBallEntity ball)
        {
            // Uses the static current board, not the ball, so the shot starts 0.3 units above the
            // paddle's centre.
            var position = BoardComponent.CurBoard.CachedTransform.position;
            position.y += 0.3f;
            GameRoot.Pool.Spawn(PoolId.MachineGunMuzzle, position, 0.5f);

            var bullet= GameRoot.Pool.Spawn(PoolId.MachineGunBullet, position).GetComponent<MachineGunBullet>();
            bullet.Direction = Vector2.up;
            bullet.HitId     = PoolId.MachineGunHit;
            bullet.HitRotation = Quaternion.identity;
            bullet.Shoot();
        }
    }

    public class BulletBoard : BaseBoardEntity
    {
        AEventCallback callback;
        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
            // Registered on show and removed on hide, so the effect lasts only while this board is
            // up.
            callback = ACallback.Acquire<BulletBoardOnBoardPopBall>();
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
