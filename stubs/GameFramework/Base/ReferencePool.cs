// Stand-in for GameFramework's ReferencePool (outside library, not served by NuGet): the members the game calls.
using System;
using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// Keeps released objects per type and hands them out again instead of allocating. Release
    /// clears the object first; releasing the same object twice without an Acquire in between is
    /// an error, since it would otherwise be handed out to two users at once.
    /// </summary>
    public static class ReferencePool
    {
        private static readonly Dictionary<Type, Stack<IReference>> s_Pools = new Dictionary<Type, Stack<IReference>>();
        private static readonly HashSet<IReference> s_Pooled = new HashSet<IReference>(ReferenceEqualityComparer.Instance);
        private static readonly object s_Lock = new object();

        /// <summary>
        /// Returns a pooled instance of T if one was released earlier, otherwise a new one.
        /// </summary>
        public static T Acquire<T>() where T : class, IReference, new()
        {
            lock (s_Lock)
            {
                if (s_Pools.TryGetValue(typeof(T), out Stack<IReference> pool) && pool.Count > 0)
                {
                    IReference reference = pool.Pop();
                    s_Pooled.Remove(reference);
                    return (T)reference;
                }
            }

            return new T();
        }

        /// <summary>
        /// Clears the object and keeps it for a later Acquire of its exact type.
        /// </summary>
        public static void Release(IReference reference)
        {
            if (reference == null)
            {
                throw new GameFrameworkException("Reference is invalid.");
            }

            lock (s_Lock)
            {
                if (s_Pooled.Contains(reference))
                {
                    throw new GameFrameworkException("The reference of type '" + reference.GetType().FullName + "' has been released already.");
                }
            }

            reference.Clear();

            lock (s_Lock)
            {
                Type type = reference.GetType();
                if (!s_Pools.TryGetValue(type, out Stack<IReference> pool))
                {
                    pool = new Stack<IReference>();
                    s_Pools.Add(type, pool);
                }

                if (!s_Pooled.Add(reference))
                {
                    throw new GameFrameworkException("The reference of type '" + type.FullName + "' has been released already.");
                }

                pool.Push(reference);
            }
        }
    }
}
