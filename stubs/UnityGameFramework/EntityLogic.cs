// Stand-in for UnityGameFramework's EntityLogic (outside library, not served by NuGet): the behaviour of a shown entity, driven by EntityComponent.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Base of the game's entities. EntityComponent adds it to an instance of the entity's prefab
    /// and calls OnInit once per instance, OnShow each time it is shown (after activating it),
    /// OnUpdate every frame while shown and OnHide when hidden (then deactivates it and keeps it for
    /// the next show of the same prefab and type). The base methods do nothing.
    /// </summary>
    public abstract class EntityLogic : MonoBehaviour
    {
        private Transform cachedTransform;
        internal (string assetName, System.Type logicType) poolKey;

        /// <summary>The entity id given to ShowEntity, for the current show.</summary>
        public int Id { get; private set; }

        public string Name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public Transform CachedTransform => cachedTransform != null ? cachedTransform : cachedTransform = transform;

        /// <summary>Shown: true from just before OnShow until OnHide has run.</summary>
        public bool Available { get; private set; }

        /// <summary>Whether the shown entity's GameObject is active; setting it while not shown is ignored with a warning.</summary>
        public bool Visible
        {
            get => Available && gameObject.activeSelf;
            set
            {
                if (!Available)
                {
                    Debug.LogWarning($"Entity '{Name}' is not available.");
                    return;
                }
                gameObject.SetActive(value);
            }
        }

        protected virtual void OnInit(object userData)
        {
        }

        protected virtual void OnShow(object userData)
        {
        }

        protected virtual void OnHide(bool isShutdown, object userData)
        {
        }

        protected virtual void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }

        internal void InternalInit(int id, object userData)
        {
            Id = id;
            cachedTransform = transform;
            OnInit(userData);
        }

        internal void InternalShow(int id, object userData)
        {
            Id = id;
            Available = true;
            OnShow(userData);
        }

        internal void InternalHide(bool isShutdown, object userData)
        {
            try
            {
                OnHide(isShutdown, userData);
            }
            finally
            {
                Available = false;
            }
        }

        internal void InternalUpdate(float elapseSeconds, float realElapseSeconds) => OnUpdate(elapseSeconds, realElapseSeconds);
    }
}
