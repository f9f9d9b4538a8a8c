/*
 * Spawn data for an equipment entity, carrying its table row and move speed.
 */
using App.Scripts.Custom.Manager.Entity;
using System;

namespace App.Scripts.Custom.Manager.Equip
{
    [Serializable]
    public class EquipData : EntityData
    {
        public DREquip EntityEquip;

        public float Speed { get; set; }

        public float GetValue()
        {
            // Reads the value from the attached table row.
            return EntityEquip.Value;
        }

        public override void Clear()
        {
            base.Clear();
        }
    }
}
