/*
 * Countdown widget for one active prop. The fill image drains from full to empty over the
 * remaining time, while the text shows the whole seconds left. Adding time restarts the drain from
 * full over the new total.
 */
using App.Scripts.Utility;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace App.Scripts.Custom.Manager.Prop {
    public class UIPropCountDown : MonoBehaviour {
        
        private Image PropImage;
        private Image SliderCountDown;
        private TextMeshProUGUI TextCountDown;
        
        private float RemainingTime;
        
        private void Awake() {
            PropImage = transform.FindByPath<Image>("PropImage");
            SliderCountDown = transform.FindByPath<Image>("SliderCountDown");
            TextCountDown = transform.FindByPath<TextMeshProUGUI>("TextCountDown");
        }
        
        public void SetPropSprite(Sprite sprite) {
            PropImage.sprite = sprite;
        }
        
        public void SetTimer(float time)
        {
            RemainingTime = time;
            SliderCountDown.fillAmount = 1;
            // The cast truncates, so 4.9 seconds shows as 4.
            TextCountDown.text = ((int) RemainingTime).ToString();
            DoFillAmount();
        }
        
        private void DoFillAmount() {
            SliderCountDown.DOFillAmount(0, RemainingTime)
                .OnUpdate(() => {
                    RemainingTime -= Time.deltaTime;
                    TextCountDown.text = ((int) RemainingTime).ToString();
                }).SetEase(Ease.Linear);
        }

        /// <summary>
        /// With 3.2 seconds left and 10 added, the bar refills and drains over 13.2 seconds. Its
        /// fill therefore tracks the time since the last reset, not since pickup.
        /// </summary>
        public void AddTimer(float deltaTime)
        {
            RemainingTime += deltaTime;
            SliderCountDown.DOKill();
            SliderCountDown.fillAmount = 1;
            TextCountDown.text = ((int) RemainingTime).ToString();
           DoFillAmount();
        }
        
    }
}
