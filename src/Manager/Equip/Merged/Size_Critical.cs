/*
 * On a critical hit, deals 1 damage with an effect to a random brick, which may be the one just
 * hit. Nothing happens when there is no brick.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Pool;

namespace App.Scripts.Custom.Manager.Equip.Merged
{
    public class Size_Critical : OnBallCritical
    {
        public override void Call(BaseBrickEntity brick, BaseBallEntity ball)
        {
            base.Call(brick, ball);

            var toBrick = GameRoot.Brick.GetRandomBrick();
            if (toBrick == null)
            {
                return;
            }

            GameRoot.Pool.Spawn(PoolId.FxEquip_SizeCritical, toBrick.Position, 1f);
            var onTakeDamageData = OnTakeDamageData.Acquire(1);
            toBrick.TakeDamage(onTakeDamageData);
        }
    }
}
