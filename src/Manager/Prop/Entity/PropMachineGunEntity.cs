/*
 * Machine-gun prop: pickup shows the MachineGun singleton and removal hides it; nothing is read
 * from the prop's data.
 */
using App.Scripts.Utility;
namespace App.Scripts.Custom.Manager.Prop.Entity {
    public class PropMachineGunEntity : BasePropEntity {
        public override PropEnum PropEnum => PropEnum.MachineGun;

        public override void AddAbility() {
            base.AddAbility();
            MonoSingleton<MachineGun>.Instance.Show();
        }

        public override void RemoveAbility() {
            base.RemoveAbility();
            MonoSingleton<MachineGun>.Instance.Hide();
        }
    }
}
