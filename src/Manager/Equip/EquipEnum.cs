/*
 * Bit flags for equipment effects, combined with OR; for example, BallDamage | BoardWidth gives 2
 * + 16 = 18.
 */
using System;

namespace App.Scripts.Custom.Manager.Equip
{
    [Flags]
    public enum EquipEnum
    {
        Merge = 1 << 0,

        BallDamage = 1 << 1,
        BallSize = 1 << 2,
        BallCriticalChance = 1 << 3,

        BoardWidth = 1 << 4,
        Accuracy = 1 << 5,
    }
}
