/*
 * Gives gem balls a chance of a gem whenever a brick is destroyed. Showing the ball takes a pooled
 * callback and registers it; hiding unregisters it and drops the reference, so the reward only
 * rolls while the ball is out.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Brick;
using GameFramework.Entity;

namespace App.Scripts.Custom.Manager.Ball.Entity
{
    public class BallGemOnBrickDestroyed : OnBrickDestroyed
    {
        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            // A 2% chance per call of one gem, so about one gem per fifty calls.
            if (GameFramework.Utility.Random.GetRandomDouble() < 0.02f)
            {
                GameData.Gem += 1;
                GameRoot.Audio.PlayEffect(SoundList.sound_common_sfx_gem);
            }
        }
    }

    public class BallGem : BaseBallEntity
    {
        private BallGemOnBrickDestroyed callback;

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            callback = ACallback.Acquire<BallGemOnBrickDestroyed>();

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
