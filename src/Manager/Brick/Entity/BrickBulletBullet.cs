/*
 * Bullet fired by a bullet brick, ignoring the brick that fired it. The first qualifying trigger
 * sets isDespawned so later triggers do nothing, then: a brick takes 1 damage with a hit effect,
 * an obstacle shows a hit effect, and a border or a collider tagged InTrigger just returns the
 * bullet to the pool.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Prop;
using UnityEngine;
using UnityGameFramework.Runtime;
using App.Scripts.Custom.Utility;

namespace App.Scripts.Custom.Manager.Brick.Entity
{
	public class BrickBulletBullet : MachineGunBullet
	{
		public GameObject SelfBrick;

		protected override void OnTriggerEnter2D(Collider2D other)
		{
			var otherGo = other.gameObject;

			// Without this check the bullet could damage the brick that fired it.
			if (otherGo == SelfBrick)
			{
				return;
			}

			if (otherGo.layer.IsBrick() && isDespawned == false)
			{
				isDespawned = true;
				
				GameRoot.Pool.Spawn(HitId, CachedTransform.position, 0.5f);
				var brick      = otherGo.GetComponent<BaseBrickEntity>();
				var damageData = OnTakeDamageData.Acquire(1);
				brick.TakeDamage(damageData);
				
				GameRoot.Pool.Despawn(gameObject);
			
				return;
			}

			if (otherGo.layer.IsObstacle() && isDespawned == false)
			{
				isDespawned = true;
				
				GameRoot.Pool.Spawn(HitId, CachedTransform.position, 0.5f);
				GameRoot.Pool.Despawn(gameObject);
				
				return;
			}

			if (otherGo.layer.IsBorder() && isDespawned == false)
			{
				isDespawned = true;
				GameRoot.Pool.Despawn(gameObject);
				return;
			}

			if (other.CompareTag("InTrigger") && isDespawned == false)
			{
				isDespawned = true;
				GameRoot.Pool.Despawn(gameObject);
				return;
			}
		}
	}
}
