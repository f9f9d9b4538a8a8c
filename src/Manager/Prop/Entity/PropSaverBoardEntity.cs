/*
 * Prop that, when added, calls SaverBoard.Instance.On(false). It does not override RemoveAbility.
 */
using GameFramework;

namespace App.Scripts.Custom.Manager.Prop.Entity
{
    public class PropSaverBoardEntity : BasePropEntity
    {
        public override PropEnum PropEnum => PropEnum.SaverBoard;

        public override void AddAbility()
        {
            base.AddAbility();
            SaverBoard.Instance.On(false);
        }
    }
}
