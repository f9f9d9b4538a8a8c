/*
 * Extension methods attach, update and remove stat modifiers on a ball. Modifiers are pooled
 * StatModifier objects tagged with a source object. OutStat maps an EquipStat value to one of the
 * ball's four Stat fields, and update and removal find modifiers by that same source. The last
 * group edits a given Stat's Max or PercentAddAmplifier rather than the stat itself.
 */
using System;
using App.Scripts.Custom.Manager.Statistic;

namespace App.Scripts.Custom.Manager.Ball
{
    public static class BallStatEx
    {
        /// <summary>
        /// The Flat, PercentAdd and PercentMult wrappers differ only in the StatModType they pass
        /// to AddMod.
        /// </summary>
        public static void AddModFlat(this BaseBallEntity ball, EquipStat equipStat, float value, object source)
        {
            ball.AddMod(equipStat, StatModType.Flat, value, source);
        }
        
        public static void AddModPercentAdd(this BaseBallEntity ball, EquipStat equipStat, float value, object source)
        {
            ball.AddMod(equipStat, StatModType.PercentAdd , value, source);
        }
        
        public static void AddModPercentMult(this BaseBallEntity ball, EquipStat equipStat, float value, object source)
        {
            ball.AddMod(equipStat, StatModType.PercentMult , value, source);
        }


        /// <summary>
        /// Each call adds a new modifier, so two calls with one source stack two; UpdateMod changes
        /// existing ones instead of adding.
        /// </summary>
        public static void AddMod(this BaseBallEntity ball, EquipStat equipStat, StatModType type, float value, object source)
        {
            var modifier = StatModifier.Acquire(value, type, source);
            OutStat(ball, equipStat, out var stat);

            stat.AddModifier(modifier);
        }

        public static void UpdateMod(this BaseBallEntity ball, EquipStat equipStat, StatModType type, float newValue, object source)
        {
            OutStat(ball, equipStat, out var stat);

            // Changes the modifiers already registered for source. A new one of the given type is
            // added only when none exist, so the type is ignored on update.
            if (stat.CountModifiers(source) > 0)
            {
                stat.UpdateModifier(source, newValue);
            }
            else
            {
                stat.AddModifier(StatModifier.Acquire(newValue, type, source));
            }
        }

        
        public static bool RemoveMod(this BaseBallEntity ball, EquipStat equipStat, object source)
        {
            OutStat(ball, equipStat, out var stat);
            
            // Passes back the Stat's result for removing every modifier tagged with source.
            return stat.RemoveAllModifiersFromSource(source);
        }


        /// <summary>
        /// Throws ArgumentOutOfRangeException for any EquipStat other than Damage, Size, Critical
        /// and Velocity.
        /// </summary>
        private static void OutStat(BaseBallEntity ball, EquipStat equipStat, out Stat stat)
        {
            switch (equipStat)
            {
                case EquipStat.Damage:
                    stat = ball.Stat_Damage;
                    break;
                case EquipStat.Size:
                    stat = ball.Stat_Size;
                    break;
                case EquipStat.Critical:
                    stat = ball.Stat_Critical;
                    break;
                case EquipStat.Velocity:
                    stat = ball.Stat_Velocity;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(equipStat), equipStat, null);
            }
        }




        /// <summary>
        /// Adds a PercentAdd modifier to the stat's Max rather than to its value; RemoveStatLimit
        /// drops it by the same source.
        /// </summary>
        public static void AddStatLimit(this BaseBallEntity ball, Stat stat, object source, float deltaLimit)
        {
            var modifier = StatModifier.Acquire(deltaLimit, StatModType.PercentAdd, source);
            stat.Max.AddModifier(modifier);
        }
        
        public static void AddStatAmplifier(this BaseBallEntity ball, Stat stat, object source, float deltaAmplifier)
        {
            var modifier = StatModifier.Acquire(deltaAmplifier, StatModType.PercentAdd, source);
            stat.PercentAddAmplifier.AddModifier(modifier);
        }
        
        /// <summary>
        /// Uses the same update-or-add pattern as UpdateMod, applied to the stat's
        /// PercentAddAmplifier.
        /// </summary>
        public static void UpdateStatAmplifier(this BaseBallEntity ball, Stat stat, object source, float deltaAmplifier)
        {
            if (stat.PercentAddAmplifier.CountModifiers(source) > 0)
            {
                stat.PercentAddAmplifier.UpdateModifier(source, deltaAmplifier);
            }
            else
            {
                ball.AddStatAmplifier(stat, source, deltaAmplifier);
            }
        }
        
        
        public static void RemoveStatLimit(this BaseBallEntity ball, Stat stat, object source)
        {
            stat.Max.RemoveAllModifiersFromSource(source);
        }

        public static void RemoveStatAmplifier(this BaseBallEntity ball, Stat stat, object source)
        {
            stat.PercentAddAmplifier.RemoveAllModifiersFromSource(source);
        }
    }
}
