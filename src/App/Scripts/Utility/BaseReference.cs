using GameFramework;

namespace App.Scripts.Utility
{
    /// <summary>
    /// A pooled object: Acquire takes one from the ReferencePool, Release clears it and gives it back.
    /// </summary>
    public abstract class BaseReference<T> : IReference where T : BaseReference<T>, new()
    {
        public static T Acquire()
        {
            return ReferencePool.Acquire<T>();
        }

        public void Release()
        {
            ReferencePool.Release(this);
        }

        public virtual void Clear()
        {
        }
    }
}
