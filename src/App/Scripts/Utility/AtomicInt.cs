using System.Threading;

namespace App.Scripts.Utility
{
    /// <summary>
    /// An int that threads can change safely.
    /// </summary>
    public class AtomicInt
    {
        private int value;

        public AtomicInt(int value)
        {
            this.value = value;
        }

        public int Get()
        {
            return Volatile.Read(ref value);
        }

        public void Set(int newValue)
        {
            Interlocked.Exchange(ref value, newValue);
        }

        public int Increment()
        {
            return Interlocked.Increment(ref value);
        }

        /// <summary>Adds delta and returns the value before.</summary>
        public int GetAndAdd(int delta)
        {
            return Interlocked.Add(ref value, delta) - delta;
        }
    }
}
