/*
 * Spawns pooled objects through LeanPool, either by PoolId or by a prefab passed in directly. Any
 * spawn can be returned automatically after a delay by an MEC coroutine. Prefabs for PoolIds
 * arrive through a PoolEventArgs; the map is copied and each pool is preloaded with the count from
 * its DRPool table row. The order is: Table is loaded in OnPreloadComplete, the event handler is
 * registered in Start, and PoolMap exists only once the event arrives. LifeTimes gives each timed
 * despawn a token, so a delay started for one spawn never returns a later reuse of the same
 * object.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Manager.Fight;
using GameFramework.DataTable;
using Lean.Pool;
using MEC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Pool
{
    /// <summary>
    /// 1、基于LeanPool和GFC，结合MEC使用
    /// 2、对象的GameObject不做加载，通过PoolDirector统一加载
    /// </summary>
    public class PoolComponent : GFC
    {
        /// <summary>
        /// Preload looks up each pool id in this table, so every id in the received map needs a
        /// row.
        /// </summary>
        IDataTable<DRPool> Table;
        Transform LeanPoolParent;
        /// <summary>
        /// Null until the pool event arrives. PoolId-based Spawn overloads and ShowUIItem read it
        /// without a null check.
        /// </summary>
        Dictionary<int, GameObject> PoolMap;
        /// <summary>
        /// The lifetime each object was last spawned with; a despawn drops it, so a lifetime left
        /// from an earlier spawn does not return the object once it is reused.
        /// </summary>
        readonly Dictionary<GameObject, int> LifeTimes = new Dictionary<GameObject, int>();
        /// <summary>
        /// Increments for each timed spawn, giving every pending despawn its own token.
        /// </summary>
        int lifeTimeCount;

        protected override void OnPreloadComplete()
        {
            base.OnPreloadComplete();
            Table = GameRoot.DataTable.GetDataTable<DRPool>();
        }

        protected override void Start()
        {
            base.Start();
            LeanPoolParent = transform;
            LeanPool.SetLeanPoolParent(LeanPoolParent);
            PoolEventArgs.Register(OnPoolPrefabsLoadComplete);
        }

        void OnPoolPrefabsLoadComplete(object sender, GameFramework.Event.GameEventArgs e)
        {
            if (e is PoolEventArgs args)
            {
                // A copy is kept, so later changes to the event's dictionary do not affect
                // lookups. Each new event replaces the whole map.
                PoolMap = new Dictionary<int, GameObject>(args.PoolMap);
                foreach (var key in PoolMap.Keys)
                {
                    Preload(key);
                }
            }
        }
        
        void Preload(int poolId)
        {
            if (PoolMap.TryGetValue(poolId, out var prefab))
            {
                // The preload count comes from the DRPool row that has the same id as the prefab.
                LeanPool.Preload(prefab, Table[poolId].PreloadCount);
            }
        }
        
        /// <summary>
        /// Returns null when the id is not in PoolMap. A lifeTime of 0 or less means the object
        /// stays until it is despawned explicitly.
        /// </summary>
        public GameObject Spawn(PoolId poolId, Transform parent, Vector3 localPosition, float lifeTime = 0)
        {
            if (PoolMap.TryGetValue((int)poolId, out var prefab))
            {
                var go = LeanPool.Spawn(prefab, parent, false);
                go.transform.localPosition = localPosition;
                go.transform.localRotation = Quaternion.identity;
                if (lifeTime > 0)
                {
                    // The realtime segment measures the lifetime in unscaled time, so
                    // Time.timeScale does not stretch or pause it.
                    Timing.RunCoroutine(Despawn(go, lifeTime), Segment.RealtimeUpdate); 
                }
                return go;
            }
            return null;
        }
        
        public GameObject Spawn(PoolId poolId, Transform parent, Vector3 localPosition, Quaternion localRotation, float lifeTime = 0)
        {
            if (PoolMap.TryGetValue((int)poolId, out var prefab))
            {
                var go = LeanPool.Spawn(prefab, parent, false);
                go.transform.localPosition = localPosition;
                go.transform.localRotation = localRotation;
                if (lifeTime > 0)
                {
                    Timing.RunCoroutine(Despawn(go, lifeTime), Segment.RealtimeUpdate); 
                }
                return go;
            }
            return null;
        }
        
        public GameObject Spawn(PoolId poolId, Transform parent, float lifeTime = 0)
        {
            if (PoolMap.TryGetValue((int)poolId, out var prefab))
            {
                var go = LeanPool.Spawn(prefab, parent, false);
                go.transform.LocalPositionIdentity();
                go.transform.LocalRotationIdentity();
                if (lifeTime > 0)
                {
                    Timing.RunCoroutine(Despawn(go, lifeTime), Segment.RealtimeUpdate); 
                }
                return go;
            }
            return null;
        }
        
        /// <summary>
        /// Position is in world space, and the object is spawned without a parent.
        /// </summary>
        public GameObject Spawn(PoolId poolId, Vector3 position, float lifeTime = 0)
        {
            return Spawn(poolId, position, Quaternion.identity, lifeTime);
        }
        
        public GameObject Spawn(PoolId poolId, Vector3 position, Quaternion rotation, float lifeTime = 0)
        {
            if (PoolMap.TryGetValue((int)poolId, out var prefab))
            {
                // Passing a null parent leaves the object unparented at the given world position
                // and rotation.
                var go = LeanPool.Spawn(prefab, position, rotation, null);
                if (lifeTime > 0)
                {
                    Timing.RunCoroutine(Despawn(go, lifeTime), Segment.RealtimeUpdate); 
                }
                return go;
            }
            return null;
        }
        
        /// <summary>
        /// Prefab overloads skip PoolMap, so they work before the pool event arrives and with
        /// prefabs that were never preloaded.
        /// </summary>
        public GameObject Spawn(GameObject prefab, Transform parent, Vector3 localPosition, float lifeTime = 0)
        {
            return Spawn(prefab, parent, localPosition, Quaternion.identity, lifeTime);
        }
        
        public GameObject Spawn(GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, float lifeTime = 0)
        {
            var go = LeanPool.Spawn(prefab, parent, false);
            go.transform.localPosition = localPosition;
            go.transform.localRotation = localRotation;
            if (lifeTime > 0)
            {
                Timing.RunCoroutine(Despawn(go, lifeTime), Segment.RealtimeUpdate); 
            }
            return go;
        }
        
        public GameObject Spawn(GameObject prefab, Transform parent, float lifeTime = 0)
        {
            var go = LeanPool.Spawn(prefab, parent, false);
            go.transform.LocalPositionIdentity();
            go.transform.LocalRotationIdentity();
            if (lifeTime > 0)
            {
                Timing.RunCoroutine(Despawn(go, lifeTime), Segment.RealtimeUpdate); 
            }
            return go;
        }
        
        public GameObject Spawn(GameObject prefab, Vector3 position, float lifeTime = 0)
        {
            return Spawn(prefab, position, Quaternion.identity, lifeTime);
        }
        
        public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, float lifeTime = 0)
        {
            var go = LeanPool.Spawn(prefab, position, rotation, null);
            if (lifeTime > 0 && go != null)
            {
                Timing.RunCoroutine(Despawn(go, lifeTime), Segment.RealtimeUpdate); 
            }
            return go;
        }

        public void Despawn(GameObject go)
        {
            // Dropping the token first makes any pending timed despawn for this object do nothing,
            // even if the object is spawned again later.
            if (go != null) LifeTimes.Remove(go);
            LeanPool.Despawn(go);
        }

        /// <summary>
        /// Delayed return used by the lifeTime argument; it returns only the spawn it was given with.
        /// </summary>
        IEnumerator<float> Despawn(GameObject go, float time)
        {
            // Example: a spawn with lifeTime 2 stores token 5. If the object is despawned and
            // respawned with lifeTime 3 before 2 s pass, the map holds 6. The first coroutine then
            // sees 6 ≠ 5 and leaves the new spawn alone.
            var lifeTime = LifeTimes[go] = ++lifeTimeCount;
            yield return Timing.WaitForSeconds(time);
            // A missing entry means an explicit Despawn or DespawnAll already ran, so this
            // coroutine does nothing.
            if (LifeTimes.TryGetValue(go, out var current) && current == lifeTime) Despawn(go);
        }

        /// <summary>
        /// Has no lifetime; the caller must despawn the item's GameObject. Returns null for an
        /// unknown id.
        /// </summary>
        public UIBaseTextItem ShowUIItem(PoolId poolId, Transform parent, UIBaseTextData data)
        {
            if (PoolMap.TryGetValue((int)poolId, out var prefab))
            {
                var go = LeanPool.Spawn(prefab, parent, false);
                // The prefab must carry a UIBaseTextItem. Otherwise item is null and the next line
                // throws.
                var item = go.GetComponent<UIBaseTextItem>();
                item.LocalScaleIdentity();
                item.OnOpen(data);
                return item;
            }
            return null;
        }

        public void DespawnAll()
        {
            // Clearing every token turns all pending timed despawns into no-ops, so none of them
            // reaches a later reuse of an object.
            LifeTimes.Clear();
            LeanPool.DespawnAll();
        }
    }
}
