/*
 * Moves a pooled bullet and decides what each trigger contact does. Shoot sets a fixed velocity;
 * OnTriggerEnter2D checks the layer in order: brick, then obstacle, then border or the InTrigger
 * tag. The first match sets isDespawned before the bullet returns to the pool. A brick spawns the
 * HitId effect and takes 1 damage, an obstacle only gets the effect, and a border or InTrigger
 * contact just despawns.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Utility;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Prop
{
    /// <summary>
    /// Pooled bullet: Shoot sends it along Direction; the first brick it meets takes 1 damage and
    /// the HitId effect is spawned there with HitRotation.
    /// </summary>
    public class MachineGunBullet : MonoBehaviour
    {
        public float Speed = 10f;

        public Vector2 Direction;

        public PoolId HitId = PoolId.MachineGunHit;

        public Quaternion HitRotation = Quaternion.identity;

        protected Transform CachedTransform;

        protected Rigidbody2D Rigidbody2D;

        /// <summary>
        /// Stops a second trigger in the same step from despawning or damaging twice.
        /// </summary>
        protected bool isDespawned;

        private void Awake()
        {
            CachedTransform = transform;
            Rigidbody2D = GetComponent<Rigidbody2D>();
        }

        private void OnEnable()
        {
            isDespawned = false;
        }

        public void Shoot()
        {
            // Cleared here too, so the guard is open for each shot even when the bullet did not
            // pass through OnEnable.
            isDespawned = false;
            // Direction is normalized, so Speed alone sets the pace: a Direction of (3,4) at Speed
            // 10 gives velocity (6,8).
            Rigidbody2D.velocity = Direction.normalized * Speed;
        }

        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            if (isDespawned) return;
            var otherGo = other.gameObject;

            if (otherGo.layer.IsBrick())
            {
                // Set first, so any later trigger on this bullet returns at the guard until it is
                // reused.
                isDespawned = true;
                GameRoot.Pool.Spawn(HitId, CachedTransform.position, HitRotation, 0.5f);
                otherGo.GetComponent<BaseBrickEntity>().TakeDamage(OnTakeDamageData.Acquire(1));
                GameRoot.Pool.Despawn(gameObject);
            }
            else if (otherGo.layer.IsObstacle())
            {
                isDespawned = true;
                GameRoot.Pool.Spawn(HitId, CachedTransform.position, HitRotation, 0.5f);
                GameRoot.Pool.Despawn(gameObject);
            }
            else if (otherGo.layer.IsBorder() || other.CompareTag("InTrigger"))
            {
                isDespawned = true;
                GameRoot.Pool.Despawn(gameObject);
            }
        }
    }
}
