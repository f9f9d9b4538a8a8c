/*
 * Turns a brick into a turret that fires in one of four directions. When added, the extra byte
 * picks the direction, and a pooled turret is spawned on the brick rotated to face it, with its
 * muzzle particle found by path; the turret follows the brick only if the brick is animated. Each
 * hit plays the muzzle effect and starts a coroutine firing one bullet per point of damage, 0.1
 * seconds apart. Clear returns the turret to the pool.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Utility;
using App.Scripts.Utility;
using MEC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Brick.Entity
{
	public class BulletOnTakeDamage : OnTakeDamage
	{
		private BulletDirection BulletDirection;

		private GameObject BrickBullet;
		private Transform  BrickBulletTrans;

		private ParticleSystem FxMuzzle;

		private Vector2 Direction;

		private GameObject SelfBrick;

		public override void OnAddCallback(BaseBrickEntity brick, byte extraData)
		{
			SelfBrick       = brick.gameObject;
			// The extra byte from the brick config is read as a BulletDirection value.
			BulletDirection = (BulletDirection)extraData;

			var rotateZ = 0f;
			// Right is the unrotated facing, so up turns the turret 90 degrees, down -90 and left
			// 180.
			switch (BulletDirection)
			{
				case BulletDirection.Up:
					rotateZ   = 90f;
					Direction = Vector2.up;
					break;
				case BulletDirection.Down:
					rotateZ   = -90f;
					Direction = Vector2.down;
					break;
				case BulletDirection.Left:
					rotateZ   = 180f;
					Direction = Vector2.left;
					break;
				case BulletDirection.Right:
					rotateZ   = 0;
					Direction = Vector2.right;
					break;
			}

			BrickBullet      = GameRoot.Pool.Spawn(PoolId.BrickBullet, brick.Position, Quaternion.Euler(0, 0, rotateZ));
			BrickBulletTrans = BrickBullet.transform;

			FxMuzzle = BrickBullet.transform.FindByPath<ParticleSystem>("BrickBulletMuzzle");

			if (brick.Data.IsAnim == true)
			{
				isFollowParent = true;
			}
			else
			{
				isFollowParent = false;
			}
		}

		public override void OnUpdate(BaseBrickEntity brick)
		{
			if (isFollowParent == false)
				return;

			BrickBulletTrans.position = brick.Position;
			BrickBulletTrans.rotation = brick.Rotation;
		}

		public override void Call(BaseBrickEntity         brick,
								  BaseBallEntity          ball,
								  OnTakeDamageData        data)
		{
			FxMuzzle.Play();

			var damage = data.Damage;
			Timing.RunCoroutine(Shoot(damage));
		}

		private IEnumerator<float> Shoot(int damage)
		{
			// A hit of 3 fires 3 bullets over 0.2 seconds; each spawns at the muzzle's current
			// position, so they track a moving turret.
			for (var i = 0; i < damage; i++)
			{
				var bullet = GameRoot.Pool.Spawn(PoolId.BrickBulletBullet, FxMuzzle.transform.position)
									 .GetComponent<BrickBulletBullet>();

				bullet.Speed     = 7f;
				bullet.Direction = Direction;
				// Handing over the brick lets the bullet ignore its own source.
				bullet.SelfBrick = SelfBrick;
				bullet.HitId     = PoolId.BrickBulletHit;
				bullet.Shoot();

				yield return Timing.WaitForSeconds(0.1f);
			}
		}

		public override void Clear()
		{
			GameRoot.Pool.Despawn(BrickBullet);
			BrickBullet = null;
		}
	}
}
