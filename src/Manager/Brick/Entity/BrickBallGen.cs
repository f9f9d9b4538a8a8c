using App.Scripts.Custom.Manager.Ball;
using UnityEngine;
using App.Scripts.Utility;

namespace App.Scripts.Custom.Manager.Brick.Entity
{
	/// <summary>
	/// Marker shown on a ball-spawning brick; Awake finds its child BallSprite renderer, and
	/// SetBallSprite swaps in the skin sprite for the given ball kind.
	/// </summary>
	public class BrickBallGen : MonoBehaviour
	{
		private SpriteRenderer SpriteBall;

		private void Awake()
		{
			SpriteBall = transform.FindByPath<SpriteRenderer>("BallSprite");
		}

		public void SetBallSprite(BallEnum ballEnum)
		{
			SpriteBall.sprite = GameRoot.Ball.GetBallSkinSprite(ballEnum);
		}
	}
}
