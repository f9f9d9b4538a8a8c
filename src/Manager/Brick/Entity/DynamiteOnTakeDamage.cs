/*
 * Gives a brick an explosive effect. When added it spawns a pooled dynamite marker with a circle
 * child, following the brick only if animated. Each hit shrinks the circle, and a quarter second
 * later plays an explosion and damages up to ten other bricks whose colliders overlap a circle of
 * radius 1.2 on the brick layer, one brick per frame. Clear keeps the marker until the explosion
 * coroutine has set isFxOver, so the effect is not returned to the pool mid-explosion.
 */
using System.Collections.Generic;
using System.Linq;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Timer;
using App.Scripts.Utility;
using DG.Tweening;
using MEC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Brick.Entity
{
	public class DynamiteOnTakeDamage : OnTakeDamage
	{
		private const float Radius = 1.2f;
		/// <summary>
		/// Fixed buffer for the overlap query; at most 10 colliders are reported per blast.
		/// </summary>
		private readonly Collider2D[] collider2Ds = new Collider2D[10];

		private GameObject dynamiteBrick;

		private Transform dynamiteBrickTrans;

		private Transform dynamiteCircle;

		/// <summary>
		/// Set when hit by another dynamite blast and cleared by a timer after 0.5 seconds, so
		/// chained blasts between neighboring dynamite bricks trigger this one at most once in that
		/// window.
		/// </summary>
		private bool hasHitByDynamite;

		public override void OnAddCallback(BaseBrickEntity brick, byte extraData)
		{
			dynamiteBrick      = GameRoot.Pool.Spawn(PoolId.BrickDynamite, brick.Position);
			dynamiteBrickTrans = dynamiteBrick.transform;
			dynamiteCircle     = dynamiteBrick.transform.FindByPath("FxCircle");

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

			dynamiteBrickTrans.position = brick.Position;
			dynamiteBrickTrans.rotation = brick.Rotation;
		}

		public override void Call(BaseBrickEntity brick,
			BaseBallEntity ball,
			OnTakeDamageData data)
		{
			if (data.Source is BrickType type && type == BrickType.Dynamite)
			{
				if (hasHitByDynamite) return;
				hasHitByDynamite = true;
				Timer.Timer.Register(0.5f, () => { hasHitByDynamite = false; });
			}

			// Marks the effect as busy so Clear waits instead of despawning during the explosion.
			isFxOver = false;
			Timing.RunCoroutine(Explode(data.Damage, brick.Position, brick.gameObject));
		}

		private IEnumerator<float> Explode(int          damage,
										   Vector3      position,
										   Object       selfObject)
		{
			dynamiteCircle.DOKill();
			dynamiteCircle.DOScale(0, 0.5f);

			yield return Timing.WaitForSeconds(0.25f);

			GameRoot.Pool.Spawn(PoolId.FxDynamiteBrickExplosion, position, 1f);
			var count = Physics2D.OverlapCircleNonAlloc(position, Radius, collider2Ds, Constant.Layer.BrickShift);
			if (count > 0)
			{
				// Filters out empty slots and the exploding brick itself.
				var bricks =
					collider2Ds
						.Take(count)
						.Where(_collider => _collider != null && _collider.gameObject != selfObject)
						.Select(_collider => _collider.GetComponent<BaseBrickEntity>())
						.ToArray();
				// Each yield spreads the work over frames, one damaged brick per frame; the bricks
				// were copied out of the shared buffer above, so a later blast cannot change them.
				yield return float.NegativeInfinity;
				foreach (var brickEntity in bricks)
				{
					// Damage scales with distance over Radius from 0.25 to 1 of the hit damage,
					// truncated and held between 1 and 10. With damage 4 and a brick 0.6 away, t
					// is 0.5, the factor 0.625, and 2.5 truncates to 2. Mathf.Lerp clamps t, so a
					// brick whose center lies past the radius takes the full factor.
					var dmg = Mathf.Clamp(
						(int)(Mathf.Lerp(0.25f, 1, (brickEntity.Position - position).magnitude / Radius) * damage),
						1, 10);
					var damageData = OnTakeDamageData.Acquire(dmg, BrickType.Dynamite);
					brickEntity.TakeDamage(damageData);
					yield return float.NegativeInfinity;
				}
			}


			// Leaves a second for the explosion effect before the marker may be despawned.
			yield return Timing.WaitForSeconds(1f);

			isFxOver = true;
		}

		public override void Clear()
		{
			if (isFxOver)
			{
				Despawn();
			}
			else
			{
				// The explosion is still running, so despawning is deferred until it sets
				// isFxOver.
				Timing.RunCoroutine(CheckOver());
			}

			base.Clear();
		}

		private IEnumerator<float> CheckOver()
		{
			yield return Timing.WaitUntilTrue(() => isFxOver);
			Despawn();
		}

		private void Despawn()
		{
			GameRoot.Pool.Despawn(dynamiteBrick);

			dynamiteBrick  = null;
			dynamiteCircle = null;

			isFxOver = true;
		}
	}
}
