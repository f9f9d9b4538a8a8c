/*
 * Prop tied to ball penetration. When added, it registers a PropPenetrationBallEntity_OnNewBall
 * callback and runs that class's GenBallPenetration on each ball already in play. Removal only
 * unregisters the callback; it does nothing to the balls here.
 */
using GameFramework;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Block;
using App.Scripts.Utility;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Prop.Entity
{
    public class PropPenetrationBallEntity : BasePropEntity
    {
        public override PropEnum PropEnum => PropEnum.PenetrationBall;

        private AEventCallback onNewBall;
        
        public override void AddAbility()
        {
            base.AddAbility();
            // The instance is kept so RemoveAbility can unregister exactly the callback that was
            // added.
            onNewBall = ACallback.Acquire<PropPenetrationBallEntity_OnNewBall>();
            ACallbacks.AddCallback(onNewBall);
            
            // Balls already in play get the effect right away, because the registered callback
            // only covers what it is invoked for afterwards.
            var balls = GameRoot.Ball.GetBalls();
            foreach (var ball in balls)
            {
                PropPenetrationBallEntity_OnNewBall.GenBallPenetration(ball);
            }
        }

        public override void RemoveAbility()
        {
            base.RemoveAbility();
            ACallbacks.RemoveCallback(onNewBall);
            onNewBall = null;
        }
    }
}
