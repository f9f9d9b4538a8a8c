/*
 * Lets pulse balls strike a random brick anywhere when they hit, through a hit callback that is
 * registered on show and removed on hide.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Brick;
using GameFramework.Entity;

namespace App.Scripts.Custom.Manager.Ball.Entity
{
    public class BallPulseOnBallHitBrick : OnBallHitBrick
    {
        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            // A 10% chance per hit. The target is a random brick from the brick manager, not the
            // struck one, and nothing happens when no brick is returned.
            if (GameFramework.Utility.Random.GetRandomDouble() < 0.1f)
            {
                var rndBrick = GameRoot.Brick.GetRandomBrick();
                if (rndBrick == null) return;

                GameRoot.Pool.Spawn(PoolId.FxBallPulse, rndBrick.Position);
                // Always deals 1 damage, whatever the ball's stats.
                var data = OnTakeDamageData.Acquire(1);
                rndBrick.TakeDamage(data);
            }
        }
    }

    public class BallPulse : BaseBallEntity
    {
        private AEventCallback callback;

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            callback = ACallback.Acquire<BallPulseOnBallHitBrick>();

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
