/*
 * Gives a brick the ball-spawning effect. When added it places a pooled marker on the brick
 * showing the player's selected ball skin, and the marker tracks the brick each update only if the
 * brick is animated. Each hit starts a coroutine that, after 0.1 seconds and unless the game is
 * already all clear, shows a new ball of the selected kind at the brick's position heading in a
 * random direction. Clear returns the marker to the pool.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Utility;
using MEC;
using UnityEngine;
using Random = GameFramework.Utility.Random;

namespace App.Scripts.Custom.Manager.Brick.Entity
{
	public class BallGenOnTakeDamage : OnTakeDamage
	{
		private BrickBallGen BrickBallGen;
		private Transform    BrickBallGenTrans;

		public override void OnAddCallback(BaseBrickEntity brick, byte extraData)
		{
			var position = brick.Position;
			BrickBallGen = GameRoot.Pool.Spawn(PoolId.BrickBallGen, position)
								   .GetComponent<BrickBallGen>();

			BrickBallGen.SetBallSprite((BallEnum)GameData.SelectBallId);
			BrickBallGenTrans = BrickBallGen.transform;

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

			BrickBallGenTrans.position = brick.Position;
			BrickBallGenTrans.rotation = brick.Rotation;
		}

		public override void Call(BaseBrickEntity         brick,
								  BaseBallEntity          ball,
								  OnTakeDamageData        data)
		{
			Timing.RunCoroutine(CoNewBall(brick));
		}
		

		IEnumerator<float> CoNewBall(BaseBrickEntity brick)
		{
			yield return Timing.WaitForSeconds(0.1f);
			// Checked after the delay, so a hit that clears the level spawns no ball into the
			// clear sequence.
			if (MonoSingleton<GameManager>.Instance.IsAllClear) yield break;
			NewBall(brick.Position);
		}

		private static async void NewBall(Vector3 position)
		{
			// Rotates up by a whole number of degrees to get the launch direction.
			var rotated = Quaternion.Euler(0, 0, Random.GetRandom(0, 360))
			* Vector2.up;
			var direction = rotated.ToVector2();
			var ball
				= await GameRoot.Ball.AwaitShowBall(
					(BallEnum)GameData.SelectBallId,
					position,
					direction);
			ball.SleepToBrick();
		}

		public override void Clear()
		{
			GameRoot.Pool.Despawn(BrickBallGen.gameObject);
			BrickBallGen = null;
		}
	}
}
