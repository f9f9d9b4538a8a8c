/*
 * While a MissileBoard is shown, each ball pop spawns a muzzle effect and a missile just above the
 * board's centre; the board adds the callback on show and removes it on hide.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Pool;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Board.Entity
{
    public class MissileBoardOnBoardPopBall : OnBoardPopBall
    {
        public override void Call(BaseBallEntity ball)
        {
            var position = BoardComponent.CurBoard.Position;
            // 发射导弹往上移动      位置与板顶部接近
            position.y += 0.3f;

            // The muzzle is rotated -90 degrees about x; both spawns share the position 0.3 above
            // the board centre.
            GameRoot.Pool.Spawn(PoolId.MissileMuzzle, position, Quaternion.Euler(-90f, 0, 0), 1f);

            GameRoot.Pool.Spawn(PoolId.Missile, position);
        }
    }

    public class MissileBoard : BaseBoardEntity
    {
        private AEventCallback callback;
        
        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            callback = ACallback.Acquire<MissileBoardOnBoardPopBall>();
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
