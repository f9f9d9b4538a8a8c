/*
 * Base for pooled equipment pickups that fall once shown. OnShow takes userData as EquipData and
 * turns its Speed into a downward impulse on the Rigidbody2D. A trigger with a board-layer
 * collider offers the entity to EquipBox, and only an accepted add spawns a burst effect and plays
 * a sound. Touching an "InTrigger" collider releases the entity instead. While enabled it listens
 * for the level ending and releases itself if it is still active, and on hide its EquipData is
 * released and cleared.
 */
using App.Scripts.Custom.Manager.Cache;
using App.Scripts.Custom.Manager.Level;
using App.scripts.Custom.Utility;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Utility;
using UnityEngine;
using UnityEngine.Serialization;
using App.Scripts.Custom.Common.Data;

namespace App.Scripts.Custom.Manager.Equip
{
    public abstract class BaseEquipEntity : BaseEntity
    {
        public abstract EquipEnum EquipEnum { get; }
        public Rigidbody2D Rigidbody2D;
        public Sprite EquipSprite;
        public EquipData Data; //ex. speed
        public abstract void AddEquip();
        public abstract void RemoveEquip();

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            Rigidbody2D = GetComponent<Rigidbody2D>();
            EquipSprite = transform.FindByPath<SpriteRenderer>("EquipSprite").sprite;
        }

        private void OnEnable()
        {
            // The static event handler is added in OnEnable and removed in OnDisable, so inactive
            // pooled copies never react to the level ending.
            LevelComponent.OnLevelFinished += OnLevelFinished;
        }
        private void OnDisable()
        {
            LevelComponent.OnLevelFinished -= OnLevelFinished;
        }

        
        private void OnLevelFinished()
        {
            // Only an entity that still exists and is active in the hierarchy is released when the
            // level ends.
            if (gameObject && gameObject.activeInHierarchy)
            {                
                Release();
            }
        }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
            Data = (EquipData) userData;
            Rigidbody2D.AddForce(Vector2.down * Data.Speed, ForceMode2D.Impulse);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (LayerUtil.IsBoard(other.gameObject.layer))
            {
                // The board contact has an effect only when EquipBox accepts the entity. A refused
                // add leaves the entity falling.
                if (EquipBox.AddEquip(this))
                {
                    GameRoot.Pool.Spawn(PoolId.FxBlockBoom, Position);
                    GameRoot.Audio.PlayEffect(SoundList.sound_play_sfx_addball);
                }
            }
            else if (other.CompareTag("InTrigger"))
            {
                Release();
            }
        }

        protected override void OnHide(bool isShutdown, object userData)
        {
            base.OnHide(isShutdown, userData);
            // The data is released before the reference is dropped. OnShow must supply fresh
            // EquipData before the next OnHide, or the Release call here meets null.
            Data.Release();
            Data = null;
        }
    }
}
