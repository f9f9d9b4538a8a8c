/*
 * Gives coin balls a chance of a coin reward whenever a brick is destroyed. Showing the ball takes
 * a pooled callback and registers it; hiding unregisters it and drops the reference, so the reward
 * only rolls while the ball is out.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Brick;
using GameFramework.Entity;

namespace App.Scripts.Custom.Manager.Ball.Entity
{
    public class BallCoinOnBrickDestroyed : OnBrickDestroyed
    {
        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            // A 5% chance per call of 100 coins, which averages 5 coins per call.
            if (GameFramework.Utility.Random.GetRandomDouble() < 0.05f)
            {
                GameData.Coin += 100;
                GameRoot.Audio.PlayEffect(SoundList.sound_common_sfx_coin);
            }
        }
    }

    public class BallCoin : BaseBallEntity
    {
        private BallCoinOnBrickDestroyed callback;

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            callback = ACallback.Acquire<BallCoinOnBrickDestroyed>();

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
