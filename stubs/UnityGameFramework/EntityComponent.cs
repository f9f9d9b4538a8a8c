// Stand-in for UnityGameFramework's EntityComponent (outside library, not served by NuGet): shows, pools and hides entities built from prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GameFramework;
using GameFramework.Resource;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Entities by id. ShowEntity takes a hidden instance of the same prefab and logic type if one
    /// is pooled and shows it at once; otherwise it loads the prefab through ResourceComponent (a
    /// following frame), instantiates it under a child "Entity Group - {group}" of this object,
    /// uses the logic component of that type already on it or adds one, and calls OnInit once, then
    /// activates it and calls OnShow. The returned task completes with the entity when it is shown
    /// (with null if it was hidden while loading; faulted if loading or OnInit/OnShow failed).
    /// Each frame shown entities get OnUpdate. HideEntity calls OnHide(false, userData), then
    /// deactivates the instance and pools it. Priority is accepted and ignored (loads are in order).
    /// </summary>
    public class EntityComponent : GameFrameworkComponent
    {
        private readonly Dictionary<int, EntityLogic> shown = new Dictionary<int, EntityLogic>();
        private readonly Dictionary<int, TaskCompletionSource<EntityLogic>> loading = new Dictionary<int, TaskCompletionSource<EntityLogic>>();
        private readonly Dictionary<(string, Type), Stack<EntityLogic>> pool = new Dictionary<(string, Type), Stack<EntityLogic>>();
        private readonly Dictionary<string, Transform> groups = new Dictionary<string, Transform>();

        public Task<EntityLogic> ShowEntity(int entityId, Type entityLogicType, string entityAssetName, string entityGroup, object userData = null) =>
            ShowEntity(entityId, entityLogicType, entityAssetName, entityGroup, 0, userData);

        public async Task<T> ShowEntity<T>(int entityId, string entityAssetName, string entityGroup, object userData = null) where T : EntityLogic =>
            (T)await ShowEntity(entityId, typeof(T), entityAssetName, entityGroup, 0, userData);

        public Task<EntityLogic> ShowEntity(int entityId, Type entityLogicType, string entityAssetName, string entityGroup, int priority, object userData)
        {
            if (entityLogicType == null || !typeof(EntityLogic).IsAssignableFrom(entityLogicType)) throw new GameFrameworkException($"Entity logic type '{entityLogicType}' is invalid.");
            if (string.IsNullOrEmpty(entityAssetName)) throw new GameFrameworkException("Entity asset name is invalid.");
            if (string.IsNullOrEmpty(entityGroup)) throw new GameFrameworkException("Entity group name is invalid.");
            if (HasEntity(entityId) || loading.ContainsKey(entityId)) throw new GameFrameworkException($"Entity id '{entityId}' is already exist.");
            var key = (entityAssetName, entityLogicType);
            if (pool.TryGetValue(key, out Stack<EntityLogic> stack))
            {
                while (stack.Count > 0)
                {
                    EntityLogic pooled = stack.Pop();
                    if (pooled == null) continue;
                    Transform group = Group(entityGroup);
                    if (pooled.transform.parent != group) pooled.transform.SetParent(group, false);
                    Show(pooled, entityId, userData);
                    return Task.FromResult(pooled);
                }
            }
            var completion = new TaskCompletionSource<EntityLogic>();
            loading.Add(entityId, completion);
            ResourceComponent.Load(entityAssetName, typeof(GameObject),
                asset => OnPrefabLoaded(entityId, completion, key, (GameObject)asset, entityGroup, userData),
                (status, message) => OnPrefabFailed(entityId, completion, entityAssetName, status, message));
            return completion.Task;
        }

        /// <summary>Hides a shown entity, or drops one still loading; an unknown id is an error.</summary>
        public void HideEntity(int entityId, object userData = null)
        {
            if (loading.TryGetValue(entityId, out TaskCompletionSource<EntityLogic> completion))
            {
                loading.Remove(entityId);
                completion.TrySetResult(null);
                return;
            }
            if (!shown.TryGetValue(entityId, out EntityLogic logic)) throw new GameFrameworkException($"Can not find entity '{entityId}'.");
            shown.Remove(entityId);
            if (logic == null) return;
            try
            {
                logic.InternalHide(false, userData);
            }
            finally
            {
                if (logic != null)
                {
                    logic.gameObject.SetActive(false);
                    if (!pool.TryGetValue(logic.poolKey, out Stack<EntityLogic> stack)) pool[logic.poolKey] = stack = new Stack<EntityLogic>();
                    stack.Push(logic);
                }
            }
        }

        public void HideEntity(EntityLogic entity, object userData = null)
        {
            if (entity == null) throw new GameFrameworkException("Entity is invalid.");
            if (!shown.TryGetValue(entity.Id, out EntityLogic logic) || logic != entity) throw new GameFrameworkException($"Entity '{entity.Name}' ({entity.Id}) is not shown.");
            HideEntity(entity.Id, userData);
        }

        /// <summary>Hides every shown entity and drops those still loading.</summary>
        public void HideAllLoadedEntities()
        {
            foreach (int entityId in shown.Keys.Concat(loading.Keys).ToArray()) HideEntity(entityId);
        }

        public bool HasEntity(int entityId) => shown.TryGetValue(entityId, out EntityLogic logic) && logic != null;

        /// <summary>The shown entity with that id, or null.</summary>
        public EntityLogic GetEntity(int entityId) => shown.TryGetValue(entityId, out EntityLogic logic) && logic != null ? logic : null;

        private void Update()
        {
            if (shown.Count == 0) return;
            foreach (EntityLogic logic in shown.Values.ToArray())
            {
                if (logic == null || !logic.Available) continue;
                try
                {
                    logic.InternalUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private void OnPrefabLoaded(int entityId, TaskCompletionSource<EntityLogic> completion, (string, Type) key, GameObject prefab, string entityGroup, object userData)
        {
            if (this == null || !loading.TryGetValue(entityId, out var current) || current != completion) return;
            loading.Remove(entityId);
            EntityLogic logic = null;
            try
            {
                GameObject instance = Instantiate(prefab, Group(entityGroup));
                logic = (EntityLogic)(instance.GetComponent(key.Item2) ?? instance.AddComponent(key.Item2));
                logic.poolKey = key;
                logic.InternalInit(entityId, userData);
            }
            catch (Exception e)
            {
                if (logic != null) Destroy(logic.gameObject);
                Debug.LogError($"Show entity '{entityId}' ({key.Item1}): OnInit failed: {e}");
                completion.TrySetException(e);
                return;
            }
            try
            {
                Show(logic, entityId, userData);
            }
            catch (Exception e)
            {
                Debug.LogError($"Show entity '{entityId}' ({key.Item1}): OnShow failed: {e}");
                completion.TrySetException(e);
                return;
            }
            completion.TrySetResult(logic);
        }

        private void OnPrefabFailed(int entityId, TaskCompletionSource<EntityLogic> completion, string entityAssetName, LoadResourceStatus status, string message)
        {
            if (this == null || !loading.TryGetValue(entityId, out var current) || current != completion) return;
            loading.Remove(entityId);
            string error = $"Show entity '{entityId}' failure: asset '{entityAssetName}' {status}: {message}";
            Debug.LogError(error);
            completion.TrySetException(new GameFrameworkException(error));
        }

        private void Show(EntityLogic logic, int entityId, object userData)
        {
            shown[entityId] = logic;
            logic.gameObject.SetActive(true);
            logic.InternalShow(entityId, userData);
        }

        private Transform Group(string entityGroup)
        {
            if (groups.TryGetValue(entityGroup, out Transform group) && group != null) return group;
            var go = new GameObject("Entity Group - " + entityGroup);
            go.transform.SetParent(transform, false);
            return groups[entityGroup] = go.transform;
        }
    }
}
