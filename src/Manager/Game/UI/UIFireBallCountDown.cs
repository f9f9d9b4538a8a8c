/*
 * Drains an image's fill from full to empty at a linear rate over the given seconds, then runs the
 * callback.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom.Manager.Game.UI
{
    public class UIFireBallCountDown : MonoBehaviour
    {
        private Image SliderCountDown;
        private float RemainingTime;

        private void Awake()
        {
            SliderCountDown = transform.FindByPath<Image>("SliderCountDown");
        }

        public void SetTimer(float time, Action action)
        {
            // Killing the old tween first means a restarted timer never fires the earlier
            // callback. CancelTimer likewise stops the fill without invoking the callback.
            SliderCountDown.DOKill();
            RemainingTime = time;
            SliderCountDown.fillAmount = 1;
            SliderCountDown.DOFillAmount(0, RemainingTime).SetEase(Ease.Linear)
                .OnComplete(() => { action.Invoke(); });
        }

        public void CancelTimer()
        {
            SliderCountDown.DOKill();
        }
    }
}
