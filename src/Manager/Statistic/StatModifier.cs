using GameFramework;

namespace App.Scripts.Custom.Manager.Statistic
{
    /// <summary>
    /// Pooled stat modifier; Source tags who added it so it can be removed or updated by source.
    /// </summary>
    public class StatModifier : IReference
    {
        public float       Value;
        public StatModType Type;
        public object      Source;

        public static StatModifier Acquire(float value, StatModType type, object source)
        {
            var modifier = ReferencePool.Acquire<StatModifier>();
            modifier.Value  = value;
            modifier.Type   = type;
            modifier.Source = source;
            return modifier;
        }

        public void Release()
        {
            ReferencePool.Release(this);
        }

        public void Clear()
        {
            Value  = 0;
            Type   = StatModType.Undefined;
            Source = null;
        }
    }
}
