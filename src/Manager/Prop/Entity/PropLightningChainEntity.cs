/*
 * Lightning-chain prop. While it is active, a ball-hits-brick callback and a new-ball callback are
 * registered globally, and every ball already in play gets the lightning effect at once. The two
 * fields hold the handles RemoveAbility needs to unregister, so AddAbility must run first; the
 * fields are nulled afterwards.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball.Callbacks;
using App.Scripts.Custom.Manager.Brick.Callbacks;
using GameFramework;
namespace App.Scripts.Custom.Manager.Prop.Entity
{
    public class PropLightningChainEntity : BasePropEntity
    {
        private AEventCallback onHitBrick;
        
        private AEventCallback onNewBall;

        public override PropEnum PropEnum => PropEnum.LightningChain;

        public override void AddAbility()
        {
            base.AddAbility();
            onHitBrick = ACallback.Acquire<PropLightningChainEntity_OnBallHitBrick>();
            ACallbacks.AddCallback(onHitBrick);
            onNewBall = ACallback.Acquire<PropLightningChainEntity_OnNewBall>();
            ACallbacks.AddCallback(onNewBall);
            foreach (var ball in GameRoot.Ball.GetBalls()) 
                PropLightningChainEntity_OnNewBall.GenBallLightning(ball);
        }

        public override void RemoveAbility()
        {
            base.RemoveAbility();
            ACallbacks.RemoveCallback(onHitBrick);
            ACallbacks.RemoveCallback(onNewBall);
            onHitBrick = null;
            onNewBall = null;
        }
    }
}
