/*
 * Keeps a base value and a list of typed modifiers, and recomputes Value on every read; only the
 * change notification is cached, through lastValue. Acquire builds a top-level stat with two
 * sub-stats whose owner is that stat, so a change to Max or to the amplifier also runs the owner's
 * Changed. Sub-stats get no Max or amplifier of their own, so their Value is uncapped and their
 * PercentAdd sum is unscaled. The stat releases the modifiers it holds and its sub-stats on
 * removal or Clear.
 */
using System.Collections.Generic;
using GameFramework;

namespace App.Scripts.Custom.Manager.Statistic
{
    /// <summary>
    /// Pooled stat: Value = (base + flat) * (1 + percentAdd * amplifier) * product of
    /// (1 + percentMult), capped by Max. Max and PercentAddAmplifier are stats of their own;
    /// a PercentAdd of 0.1 on Max raises a cap of 10 to 11. The event fires when Value changes.
    /// </summary>
    public class Stat : IReference
    {
        public event OnStatValueChanged OnStatValueChanged;

        public float BaseValue { get; private set; }

        /// <summary>
        /// The cap; without SetMax it is infinite.
        /// </summary>
        public Stat Max { get; private set; }

        /// <summary>
        /// Scales the sum of PercentAdd modifiers; its base is 1.
        /// </summary>
        public Stat PercentAddAmplifier { get; private set; }

        private readonly List<StatModifier> modifiers = new List<StatModifier>();

        private Stat owner;
        private float lastValue;

        public float Value => Calculate();

        public static Stat Acquire(float baseValue)
        {
            var stat = AcquireSub(baseValue, null);
            stat.Max = AcquireSub(float.PositiveInfinity, stat);
            stat.PercentAddAmplifier = AcquireSub(1f, stat);
            // AcquireSub set lastValue to the bare base; recomputing it here, once the sub-stats
            // exist, makes the first Changed compare against the full formula.
            stat.lastValue = stat.Value;
            return stat;
        }

        private static Stat AcquireSub(float baseValue, Stat owner)
        {
            var stat = ReferencePool.Acquire<Stat>();
            stat.BaseValue = baseValue;
            stat.owner = owner;
            stat.lastValue = baseValue;
            return stat;
        }

        public Stat SetMax(float max)
        {
            Max.BaseValue = max;
            Changed();
            return this;
        }

        public void AddModifier(StatModifier modifier)
        {
            modifiers.Add(modifier);
            Changed();
        }

        public bool RemoveModifier(StatModifier modifier)
        {
            // List.Remove drops only the first matching entry, and the modifier is released only
            // when it was found.
            if (!modifiers.Remove(modifier)) return false;
            modifier.Release();
            Changed();
            return true;
        }

        public void ClearAllModifiers()
        {
            if (modifiers.Count == 0) return;
            foreach (var modifier in modifiers)
                modifier.Release();
            modifiers.Clear();
            Changed();
        }

        public bool RemoveAllModifiersFromSource(object source)
        {
            var removed = false;
            // Walks backwards so that RemoveAt does not shift entries not yet visited. Source is
            // compared by reference, so only the very same object matches.
            for (var i = modifiers.Count - 1; i >= 0; i--)
            {
                if (modifiers[i].Source != source) continue;
                modifiers[i].Release();
                modifiers.RemoveAt(i);
                removed = true;
            }

            if (removed) Changed();
            return removed;
        }

        public int CountModifiers(object source)
        {
            var count = 0;
            foreach (var modifier in modifiers)
                if (modifier.Source == source) count++;
            return count;
        }

        /// <summary>
        /// Sets a new value on every modifier from this source.
        /// </summary>
        public void UpdateModifier(object source, float newValue)
        {
            // Changed runs even when no modifier matched, but the event still fires only if the
            // value moved.
            foreach (var modifier in modifiers)
                if (modifier.Source == source) modifier.Value = newValue;
            Changed();
        }

        /// <summary>
        /// Example: base 10, one Flat 2, PercentAdd 0.2 and 0.3, one PercentMult 0.1, amplifier 1
        /// gives (10 + 2) * (1 + 0.5 * 1) * 1.1 = 19.8. With Max at 15 the result is 15, and an
        /// infinite Max never caps.
        /// </summary>
        private float Calculate()
        {
            var flat = 0f;
            var percentAdd = 0f;
            var percentMult = 1f;
            foreach (var modifier in modifiers)
            {
                switch (modifier.Type)
                {
                    case StatModType.Flat:
                        flat += modifier.Value;
                        break;
                    case StatModType.PercentAdd:
                        percentAdd += modifier.Value;
                        break;
                    case StatModType.PercentMult:
                        percentMult *= 1 + modifier.Value;
                        break;
                }
            }

            var amplifier = PercentAddAmplifier != null ? PercentAddAmplifier.Value : 1f;
            var value = (BaseValue + flat) * (1 + percentAdd * amplifier) * percentMult;
            if (Max != null)
            {
                var max = Max.Value;
                if (value > max) value = max;
            }

            return value;
        }

        private void Changed()
        {
            // The comparison is exact float inequality. The owner is notified whether or not this
            // value moved, and it then makes its own comparison.
            var value = Value;
            if (value != lastValue)
            {
                lastValue = value;
                OnStatValueChanged?.Invoke();
            }

            owner?.Changed();
        }

        public void Release()
        {
            ReferencePool.Release(this);
        }

        public void Clear()
        {
            // For a sub-stat, Max and PercentAddAmplifier are already null, so the release goes no
            // deeper than one level.
            foreach (var modifier in modifiers)
                modifier.Release();
            modifiers.Clear();
            Max?.Release();
            PercentAddAmplifier?.Release();
            Max = null;
            PercentAddAmplifier = null;
            OnStatValueChanged = null;
            owner = null;
            BaseValue = 0;
            lastValue = 0;
        }
    }
}
