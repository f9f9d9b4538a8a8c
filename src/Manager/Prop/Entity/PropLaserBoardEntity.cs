/*
 * Laser-board prop: pickup sets the LaserBoard singleton's Interval from the prop's table Value
 * and then shows it, while removal only hides it and leaves Interval as last set.
 */
using App.Scripts.Utility;

namespace App.Scripts.Custom.Manager.Prop.Entity
{
    public class PropLaserBoardEntity : BasePropEntity {
        public override PropEnum PropEnum => PropEnum.LaserBoard;

        public override void AddAbility() {
            base.AddAbility();
            MonoSingleton<LaserBoard>.Instance.Interval = Data.GetValue();
            MonoSingleton<LaserBoard>.Instance.Show();
        }

        public override void RemoveAbility() {
            base.RemoveAbility();
            MonoSingleton<LaserBoard>.Instance.Hide();
        }
    }
}
