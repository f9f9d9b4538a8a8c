/*
 * Holds up to six equipment entities in fixed slots and turns on a merged ability when both slots
 * of a pair are filled. Slots fill in order through curIndex, and slots 0–1, 2–3 and 4–5 form the
 * three pairs. Check runs after each add to apply pair abilities and during each removal to undo
 * them. The isMerged flags record which pairs currently have their ability applied.
 */
using App.Scripts.Custom.Manager.Equip.Merged;
using App.Scripts.Custom.Manager.Game.UI;
using App.Scripts.Utility;
using System.Linq;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Equip
{
    public static class EquipBox
    {
        #region Private Constants

        private const byte MaxEquipCount = 6;
        private const byte Slot1 = 0;
        private const byte Slot2 = 1;
        private const byte Slot3 = 2;
        private const byte Slot4 = 3;
        private const byte Slot5 = 4;
        private const byte Slot6 = 5;

        #endregion Private Constants

        #region Private Static Fields

        private static readonly BaseEquipEntity[] EquipSlots = new BaseEquipEntity[MaxEquipCount];

        private static bool isMerged1;
        private static bool isMerged2;
        private static bool isMerged3;

        /// <summary>
        /// Next slot to fill. It only grows in AddEquip and goes back to 0 in ClearAllEquip, so
        /// slots fill strictly from 0 to 5.
        /// </summary>
        private static byte curIndex;

        #endregion Private Static Fields

        #region Public Static Methods

        /// <summary>
        /// 添加装备，装备栏已满时返回false
        /// </summary>
        public static bool AddEquip(BaseEquipEntity equip)
        {
            bool canAddEquip = CanAddEquip();
            if (canAddEquip)
            {
                equip.AddEquip();

                EquipSlots[curIndex] = equip;
                // curIndex++ passes the current slot to the UI and then advances it; for example,
                // the first add shows in slot 0 and leaves curIndex at 1.
                MonoSingleton<UIManager>.Instance.UIEquipBox.SetImage(curIndex++, equip);
                Check(true);

                equip.Hide();
            }

            return canAddEquip;
        }

        private static void RemoveEquip(BaseEquipEntity equip)
        {
            equip.RemoveEquip();
            var slotIndex = System.Array.IndexOf(EquipSlots, equip);

            if (slotIndex != -1)
            {
                // Clears the flag of the pair that holds this slot, so the following Check treats
                // the pair as unmerged and undoes its ability.
                switch (slotIndex)
                {
                    case Slot1:
                    case Slot2:
                        isMerged1 = false;
                        break;

                    case Slot3:
                    case Slot4:
                        isMerged2 = false;
                        break;

                    case Slot5:
                    case Slot6:
                        isMerged3 = false;
                        break;
                }
                // Runs before the slot is emptied, because once it is null the pair no longer
                // looks full and its ability would not be undone.
                Check(false);

                EquipSlots[slotIndex] = null;
                MonoSingleton<UIManager>.Instance.UIEquipBox.ResetImage((byte)slotIndex);
                equip.Release();
            }
        }

        private static void Check(bool isAdd)
        {
            if ((!isMerged1) && EquipSlots[Slot1] && EquipSlots[Slot2])
            {
                isMerged1 = isAdd;
                // The ability is looked up by the bitwise OR of the two equipment enums and called
                // with isAdd: true applies it and false undoes it.
                MixedEquipAbility.GetMergedAbility(EquipSlots[Slot1].EquipEnum | EquipSlots[Slot2].EquipEnum)(isAdd);
            }

            if ((!isMerged2) && EquipSlots[Slot3] && EquipSlots[Slot4])
            {
                isMerged2 = isAdd;
                MixedEquipAbility.GetMergedAbility(EquipSlots[Slot3].EquipEnum | EquipSlots[Slot4].EquipEnum)(isAdd);
            }
            if ((!isMerged3) && EquipSlots[Slot5] && EquipSlots[Slot6])
            {
                isMerged3 = isAdd;
                MixedEquipAbility.GetMergedAbility(EquipSlots[Slot5].EquipEnum | EquipSlots[Slot6].EquipEnum)(isAdd);
            }
        }

        /// <summary>
        /// 能否添加一个装备
        /// </summary>
        public static bool CanAddEquip() => EquipSlots.Count(entity => entity != null) < MaxEquipCount;

        public static void ClearAllEquip()
        {
            foreach (BaseEquipEntity entity in EquipSlots.Where(entity => entity != null))
            {
                RemoveEquip(entity);
            }

            curIndex = 0;
        }

        #endregion Public Static Methods
    }
}
