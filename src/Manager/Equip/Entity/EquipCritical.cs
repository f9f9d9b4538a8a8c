/*
 * Equipment entity for critical chance. Its BallCriticalChance value becomes a flat modifier on
 * the Critical stat while equipped and is removed on unequip.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Equip;
using App.Scripts.Custom.Manager.Statistic;
using App.Scripts.Custom.Utility;
using App.Scripts.Network.Common;
using App.Scripts.Utility;

namespace App.Scripts.Custom.Manager.Equip.Entity {
    public class EquipCritical : BaseEquipEntity {
        public override EquipEnum EquipEnum => EquipEnum.BallCriticalChance;

        public override void AddEquip() {
            GameRoot.Stat.AddModFlat(
                EquipStat.Critical,
                this.Data.GetValue(),
                GameRoot.Stat);
        }

        /// <summary>
        /// Same stat key and source as AddEquip, so the removal targets the modifier added there.
        /// </summary>
        public override void RemoveEquip() {
            GameRoot.Stat.RemoveMod(
                EquipStat.Critical,
                GameRoot.Stat);
        }
    }
}
