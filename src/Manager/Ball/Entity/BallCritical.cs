/*
 * Raises a ball's critical chance as it keeps hitting bricks, through a hit callback that is
 * registered while the ball is shown and removed on hide.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Statistic;
using App.Scripts.Custom.Manager.Brick;
using GameFramework.Entity;

namespace App.Scripts.Custom.Manager.Ball.Entity
{
    public class BallCriticalOnBallHitBrick : OnBallHitBrick
    {
        private int hitCount;
        private int addCount;

        /// <summary>
        /// Every tenth call adds +0.05 critical, at most four times: calls 10, 20, 30 and 40 add,
        /// for +0.2 in all. From call 50 on, addCount exceeds 4 and nothing more is added.
        /// </summary>
        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            this.hitCount++;
            if (hitCount % 10 != 0) return;
            addCount++;
            if (addCount > 4) return;
            ball.AddModFlat(EquipStat.Critical, 0.05f, ball);
        }

        /// <summary>
        /// Resets both counters so a reused callback starts fresh.
        /// </summary>
        public override void Clear()
        {
            hitCount = 0;
            addCount = 0;
        }
    }

    public class BallCritical : BaseBallEntity
    {
        private AEventCallback callback;

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            callback = ACallback.Acquire<BallCriticalOnBallHitBrick>();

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
