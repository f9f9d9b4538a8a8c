// Stand-in for Lean Pool's LeanPool (outside library, not served by NuGet): a pool per prefab that reuses despawned clones.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    public static class LeanPool
    {
        private static readonly Dictionary<GameObject, LeanGameObjectPool> pools = new Dictionary<GameObject, LeanGameObjectPool>(ReferenceEqualityComparer.Instance);
        private static readonly Dictionary<GameObject, LeanGameObjectPool> links = new Dictionary<GameObject, LeanGameObjectPool>(ReferenceEqualityComparer.Instance);
        private static Transform poolParent;

        static LeanPool()
        {
            EngineLoop.Resetting += () =>
            {
                pools.Clear();
                links.Clear();
                poolParent = null;
            };
        }

        /// <summary>Where new pool objects are put (this project's addition to Lean Pool).</summary>
        public static void SetLeanPoolParent(Transform parent) => poolParent = parent;

        /// <summary>Makes inactive clones of the prefab until its pool holds at least the given number.</summary>
        public static void Preload(GameObject prefab, int count)
        {
            if (prefab == null) return;
            FindPool(prefab).Preload(count);
        }

        /// <summary>Spawns a clone of the prefab under the parent, at the prefab's local position and rotation.</summary>
        public static GameObject Spawn(GameObject prefab, Transform parent = null, bool worldPositionStays = false)
        {
            if (prefab == null)
            {
                Debug.LogError("Attempting to spawn a null prefab.");
                return null;
            }
            return FindPool(prefab).Spawn(parent, worldPositionStays);
        }

        /// <summary>Spawns a clone of the prefab at a world position and rotation.</summary>
        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            if (prefab == null)
            {
                Debug.LogError("Attempting to spawn a null prefab.");
                return null;
            }
            return FindPool(prefab).Spawn(position, rotation, parent);
        }

        /// <summary>Returns a spawned clone to its pool; a clone no pool made is destroyed with a warning.</summary>
        public static void Despawn(GameObject clone)
        {
            if (clone == null) return;
            if (links.TryGetValue(clone, out var pool) && pool && pool.Despawn(clone)) return;
            links.Remove(clone);
            Debug.LogWarning($"Attempting to despawn {clone.name}, but failed to find pool for it! Make sure you created it using LeanPool.Spawn!");
            Object.Destroy(clone);
        }

        /// <summary>Returns every spawned clone of every pool.</summary>
        public static void DespawnAll()
        {
            foreach (var pool in new List<LeanGameObjectPool>(pools.Values))
            {
                if (pool) pool.DespawnAll();
            }
        }

        internal static void Link(GameObject clone, LeanGameObjectPool pool) => links[clone] = pool;

        internal static void Unlink(GameObject clone) => links.Remove(clone);

        private static LeanGameObjectPool FindPool(GameObject prefab)
        {
            if (pools.TryGetValue(prefab, out var pool) && pool) return pool;
            var go = new GameObject(prefab.name + " Pool");
            if (poolParent) go.transform.SetParent(poolParent, false);
            pool = go.AddComponent<LeanGameObjectPool>();
            pool.Prefab = prefab;
            pools[prefab] = pool;
            return pool;
        }
    }
}
