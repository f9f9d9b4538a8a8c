/*
 * Drives a countdown display. A DOTween tween drains the slider linearly, while its OnUpdate
 * handler lowers the whole-second text once per elapsed second; CancelCountDown stops the tween
 * and shows zero.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace App.Scripts.Custom._2_Play.UI
{
    public class InfiniteProgressBar : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI TextCountDown;

        [SerializeField]
        private UnityEngine.UI.Slider SliderCount;

        private float totalCountDown;

        private float elapsedTime;

        private Tween tween;

        /// <summary>
        /// Restarts a linear slider drain from 1 to 0 over countDown seconds, with whole seconds
        /// shown as text.
        /// </summary>
        public void SetCountDown(float countDown)
        {
            totalCountDown = countDown;
            elapsedTime = 0;

            TextCountDown.text = countDown.ToString("F0");
            SliderCount.value = 1;
            // The previous tween is killed so two countdowns never drive the slider at once.
            tween?.Kill();
            tween = SliderCount.DOValue(0, countDown).OnUpdate(() =>
            {
                elapsedTime += Time.deltaTime;
                // Each full second lowers the shown count by one: SetCountDown(5) shows 5, then 4
                // after about a second. Time beyond one second is dropped when elapsedTime resets.
                if (elapsedTime >= 1f)
                {
                    elapsedTime = 0;
                    TextCountDown.text = (--totalCountDown).ToString("F0");
                }
            }).SetEase(Ease.Linear);
        }

        public void CancelCountDown()
        {
            tween?.Kill();

            totalCountDown = 0;

            TextCountDown.text = "0";

            SliderCount.value = 0;
        }
    }
}
