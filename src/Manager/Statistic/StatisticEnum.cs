/*
 * Stat modifier kinds spaced 100 apart, with Undefined as 0, and equipment stats, with None first.
 */
namespace App.Scripts.Custom.Manager.Statistic
{
    public enum StatModType
    {
        Undefined = 0,
        Flat = 100,
        PercentAdd = 200,
        PercentMult = 300,
    }

    public enum EquipStat
    {
        None,
        
        Damage,
        Size,
        Critical,
        Width,
        Accuracy,
        
        Velocity,
    }
}
