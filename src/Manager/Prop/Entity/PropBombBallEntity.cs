/*
 * Bomb-ball prop. While it is active, two global callbacks are registered: one reacts when a ball
 * hits a brick, the other when a ball is created. Every ball already in play gets the bomb effect
 * at once. AddAbility must run before RemoveAbility, because the two fields are the only handles
 * used to unregister.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball.Callbacks;
namespace App.Scripts.Custom.Manager.Prop.Entity
{
    public class PropBombBallEntity : BasePropEntity
    {
        private AEventCallback onBallHit;
        
        private AEventCallback onNewBall;
        
        public override PropEnum PropEnum => PropEnum.BombBall;

        public override void AddAbility()
        {
            base.AddAbility();
            onBallHit = ACallback.Acquire<PropBombBallEntity_OnBallHitBrick>();
            ACallbacks.AddCallback(onBallHit);
            onNewBall = ACallback.Acquire<PropBombBallEntity_OnNewBall>();
            ACallbacks.AddCallback(onNewBall);
            // Balls that exist at pickup get the same effect that the new-ball callback gives to
            // later balls.
            foreach (var ball in GameRoot.Ball.GetBalls()) 
                PropBombBallEntity_OnNewBall.GenBallBomb(ball);
        }

        public override void RemoveAbility()
        {
            base.RemoveAbility();
            // This only unregisters the callbacks; the effect objects are despawned by
            // PropBombBallEntity_OnNewBall.Clear.
            ACallbacks.RemoveCallback(onBallHit);
            ACallbacks.RemoveCallback(onNewBall);
            onBallHit = null;
            onNewBall = null;
        }
    }
}
