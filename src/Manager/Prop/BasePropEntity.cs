using App.Scripts.Custom.Manager.Level;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Utility;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Prop
{
    /// <summary>
    /// Pooled falling prop that the paddle catches; on the catch PropBox takes it over and owns its
    /// ability until its timer ends. Released when it falls out or the level finishes.
    /// </summary>
    public abstract class BasePropEntity : BaseEntity
    {
        public abstract PropEnum PropEnum { get; }
        public Rigidbody2D Rigidbody2D;
        public PropData Data;

        public Sprite PropSprite => GameRoot.Prop.GetPropSprite(PropEnum);

        public virtual void AddAbility()
        {
        }

        public virtual void RemoveAbility()
        {
        }

        /// <summary>
        /// Called when the same prop is caught again while active.
        /// </summary>
        public virtual void RefreshAbility()
        {
        }

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            Rigidbody2D = GetComponent<Rigidbody2D>();
        }

        private void OnEnable()
        {
            LevelComponent.OnLevelFinished += OnLevelFinished;
        }

        private void OnDisable()
        {
            LevelComponent.OnLevelFinished -= OnLevelFinished;
        }

        private void OnLevelFinished()
        {
            if (gameObject && gameObject.activeInHierarchy)
            {
                Release();
            }
        }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
            Data = (PropData) userData;
            // A pooled prop may come back with its old velocity.
            Rigidbody2D.velocity = Vector2.zero;
            Rigidbody2D.AddForce(Vector2.down * Data.Speed, ForceMode2D.Impulse);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (LayerUtil.IsBoard(other.gameObject.layer))
            {
                GameRoot.Pool.Spawn(PoolId.FxBlockBoom, Position);
                PropBox.AddProp(this);
            }
            else if (other.CompareTag("InTrigger"))
            {
                Release();
            }
        }

        protected override void OnHide(bool isShutdown, object userData)
        {
            base.OnHide(isShutdown, userData);
            Data.Release();
            Data = null;
        }
    }
}
