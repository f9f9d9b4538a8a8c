// Stand-in for Lean Pool's LeanGameObjectPool (outside library, not served by NuGet): the clones of one prefab, spawned or kept inactive.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    public class LeanGameObjectPool : MonoBehaviour
    {
        /// <summary>The prefab this pool clones.</summary>
        public GameObject Prefab;

        private readonly List<GameObject> spawned = new List<GameObject>();
        private readonly List<GameObject> despawned = new List<GameObject>();

        /// <summary>Clones out in the scene.</summary>
        public int Spawned
        {
            get
            {
                spawned.RemoveAll(c => !c);
                return spawned.Count;
            }
        }

        /// <summary>Clones kept inactive for reuse.</summary>
        public int Despawned
        {
            get
            {
                despawned.RemoveAll(c => !c);
                return despawned.Count;
            }
        }

        public int Total => Spawned + Despawned;

        /// <summary>Reuses a kept clone or makes a new one, placed at the prefab's local place under the parent.</summary>
        public GameObject Spawn(Transform parent, bool worldPositionStays = false)
        {
            GameObject clone = TakeDespawned();
            if (clone == null)
            {
                clone = Instantiate(Prefab, parent, worldPositionStays);
            }
            else
            {
                Transform t = clone.transform, p = Prefab.transform;
                t.SetParent(parent, false);
                if (parent != null && !worldPositionStays)
                {
                    t.localPosition = p.localPosition;
                    t.localRotation = p.localRotation;
                }
                else
                {
                    t.position = p.position;
                    t.rotation = p.rotation;
                }
            }
            return Activate(clone);
        }

        /// <summary>Reuses a kept clone or makes a new one at a world position and rotation.</summary>
        public GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject clone = TakeDespawned();
            if (clone == null)
            {
                clone = parent != null ? Instantiate(Prefab, position, rotation, parent) : Instantiate(Prefab, position, rotation);
            }
            else
            {
                Transform t = clone.transform;
                t.SetParent(parent, false);
                t.SetPositionAndRotation(position, rotation);
            }
            return Activate(clone);
        }

        /// <summary>Deactivates a spawned clone and keeps it under the pool for reuse.</summary>
        public bool Despawn(GameObject clone)
        {
            if (!spawned.Remove(clone)) return false;
            clone.SetActive(false);
            clone.transform.SetParent(transform, false);
            despawned.Add(clone);
            LeanPool.Unlink(clone);
            return true;
        }

        /// <summary>Despawns every clone of this pool.</summary>
        public void DespawnAll()
        {
            foreach (var clone in spawned.ToArray())
            {
                if (clone) Despawn(clone);
            }
            spawned.RemoveAll(c => !c);
        }

        /// <summary>Makes inactive clones until the pool holds at least the given number.</summary>
        public void Preload(int count)
        {
            while (Total < count)
            {
                GameObject clone = Instantiate(Prefab, transform, false);
                clone.SetActive(false);
                despawned.Add(clone);
            }
        }

        private GameObject TakeDespawned()
        {
            despawned.RemoveAll(c => !c);
            if (despawned.Count == 0) return null;
            GameObject clone = despawned[despawned.Count - 1];
            despawned.RemoveAt(despawned.Count - 1);
            return clone;
        }

        private GameObject Activate(GameObject clone)
        {
            spawned.Add(clone);
            LeanPool.Link(clone, this);
            clone.SetActive(true);
            return clone;
        }
    }
}
