/*
 * Pooled missile that flies straight up and acts on its first qualifying trigger: it explodes
 * against a brick, bursts on an obstacle, or vanishes at the top border. A brick hit damages up to
 * 10 bricks within Radius of the struck brick's position, one per frame. The damage runs in an MEC
 * coroutine that is not tied to this GameObject, so it continues after the missile is despawned.
 */
using System.Collections.Generic;
using System.Linq;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Utility;
using MEC;
using UnityEngine;
namespace App.Scripts.Custom.Manager.Prop {
    public class Missile : MonoBehaviour {
        private Rigidbody2D Rigidbody2D;

        private Transform CachedTransform;

        private const float Radius = 1.2f;
        
        public float Speed = 7f;
        
        /// <summary>
        /// Shared buffer for the overlap query; at most 10 bricks are damaged per hit, any beyond
        /// that are ignored. Each hit copies its bricks out at once.
        /// </summary>
        private Collider2D[] collider2Ds = new Collider2D[10];

        /// <summary>
        /// Set by the first qualifying trigger so that later triggers do nothing; OnEnable resets
        /// it for each reuse from the pool.
        /// </summary>
        private bool isDespawned;

        private static Quaternion quaternion = Quaternion.Euler(-90, 0, 0);

        private void Awake()
        {
            CachedTransform = transform;
            Rigidbody2D = GetComponent<Rigidbody2D>();
        }

        private void OnEnable() {
            isDespawned = false;
            // Runs on every enable, so a reused missile restarts with velocity (0, Speed), for
            // example (0, 7).
            Rigidbody2D.velocity = Vector2.up * Speed;
        }

        private void OnTriggerEnter2D(Collider2D other) {
            if (other.gameObject.layer.IsBrick() && !isDespawned)
            {
                isDespawned = true;
                GameRoot.Pool.Spawn(PoolId.MissileHit, CachedTransform.position,
                    quaternion, 0.5f);
                var count = Physics2D.OverlapCircleNonAlloc(other.GetComponent<BaseBrickEntity>().Position, Radius, collider2Ds,
                    Constant.Layer.BrickShift);
                if (count > 0)
                    Timing.RunCoroutine(Explode(count));
                GameRoot.Pool.Despawn(gameObject);
            }
            else if (other.gameObject.layer.IsObstacle() && !isDespawned) {
                isDespawned = true;
                GameRoot.Pool.Spawn(PoolId.MissileHit, CachedTransform.position,
                    quaternion, 0.5f);
                GameRoot.Pool.Despawn(gameObject);
            }
            else if (other.gameObject.CompareTag("TopBorder") && !isDespawned) {
                isDespawned = true;
                GameRoot.Pool.Despawn(gameObject);
            }
        }

        private IEnumerator<float> Explode(int count) {
            foreach (var e in collider2Ds.Take(count).Select(c => c.GetComponent<BaseBrickEntity>()).ToArray()) {
                // Damage is the truncated stat plus one, so a Damage of 3.7 gives 4.
                e.TakeDamage(Callbacks.OnTakeDamageData.Acquire((int) GameRoot.Stat.Damage + 1));
                yield return Timing.WaitForOneFrame;
            }
        }
    }
}
