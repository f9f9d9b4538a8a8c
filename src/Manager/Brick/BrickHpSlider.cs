/*
 * Draws a brick's hp as two sprite bars whose x size is the fill, with 1 as full. MoveTo snaps the
 * front bar to the new value at once, then after half a second tweens the back bar to it over 0.2
 * seconds, so the lost part stays briefly visible; it must run as a MEC coroutine.
 */
using System.Collections.Generic;
using DG.Tweening;
using MEC;
using UnityEngine;
using App.Scripts.Utility;

namespace App.Scripts.Custom.Manager.Brick
{
	public class BrickHpSlider : MonoBehaviour
	{
		private SpriteRenderer FrontBar;
		private SpriteRenderer BackBar;

		private void Awake()
		{
			FrontBar = transform.FindByPath<SpriteRenderer>("HpBarFrontSprite");
			BackBar  = transform.FindByPath<SpriteRenderer>("HpBarBackSprite");
		}

		public void ResetHp()
		{
			SetBarWidth(FrontBar, 1);
			SetBarWidth(BackBar,  1);
		}

		public IEnumerator<float> MoveTo(float percentage)
		{
			SetBarWidth(FrontBar, percentage);
			yield return Timing.WaitForSeconds(0.5f);
			DOTween.To(value => SetBarWidth(BackBar, value), BackBar.size.x, percentage, 0.2f);
		}

		private void SetBarWidth(SpriteRenderer bar, float width)
		{
			var size = bar.size;
			size.x   = width;
			bar.size = size;
		}
	}
}
