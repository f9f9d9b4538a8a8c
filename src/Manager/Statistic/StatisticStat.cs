/*
 * Declares callbacks for a stat update, which names the stat, and for a value change.
 */
using GameFramework;
using UnityEngine.Bindings;

namespace App.Scripts.Custom.Manager.Statistic
{
    public delegate void OnStatUpdate(EquipStat EquipStat);
    public delegate void OnStatValueChanged();
    
}
