using UnityEngine;
using UnityGameFramework.Runtime;

namespace App.Scripts.Custom.Manager
{
    /// <summary>
    /// Base of the game's entities: places the entity from its EntityData on show, and hides it
    /// through GameRoot.Entity on Release.
    /// </summary>
    public abstract class BaseEntity : EntityLogic
    {
        public Vector3 Position
        {
            get => CachedTransform.position;
            set => CachedTransform.position = value;
        }

        public Quaternion Rotation
        {
            get => CachedTransform.rotation;
            set => CachedTransform.rotation = value;
        }

        public Vector3 Scale
        {
            get => CachedTransform.localScale;
            set => CachedTransform.localScale = value;
        }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
            if (userData is EntityData data)
            {
                Position = data.Position;
                Rotation = data.Rotation;
                Scale    = data.Scale;
            }
        }

        /// <summary>
        /// Hides the entity at once, so OnHide has run when this returns.
        /// </summary>
        public void Release(object userData = null)
        {
            GameRoot.Entity.HideEntity(this, userData);
        }
    }
}
