/*
 * Shows level progress as a slider with three star markers placed at the score thresholds. SetData
 * places each star by moving the slider to that threshold's share of the third threshold and
 * copying the pointer's x position, then resets the slider to zero. UpdateScore tweens the slider
 * and lights the stars that were passed. Awake must run before SetData, since it caches the star
 * images and labels.
 */
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.UI;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom._2_Play.UI {    
    public class ScoreBar : MonoBehaviour
    {
        [SerializeField]
        private Slider ScoreBars;
        [SerializeField]
        private Transform Pointer;
        [SerializeField]
        private Transform Star1;
        [SerializeField]
        private Transform Star2;
        [SerializeField]
        private Transform Star3;

        private Image ImageStar1;
        private Image ImageStar2;
        private Image ImageStar3;

        private TextMeshProUGUI TextCriteria1;
        private TextMeshProUGUI TextCriteria2;
        private TextMeshProUGUI TextCriteria3;
        
        private int Criteria1;
        private int Criteria2;
        private int Criteria3;
        
        /// <summary>
        /// Fractions of Criteria3; the third star always sits at 1.
        /// </summary>
        private float star1Ratio;
        private float star2Ratio;


        private void Awake()
        {
            ImageStar1 = Star1.GetComponent<Image>();
            ImageStar2 = Star2.GetComponent<Image>();
            ImageStar3 = Star3.GetComponent<Image>();
            TextCriteria1 = Star1.GetComponentInChildren<TextMeshProUGUI>();
            TextCriteria2 = Star2.GetComponentInChildren<TextMeshProUGUI>();
            TextCriteria3 = Star3.GetComponentInChildren<TextMeshProUGUI>();
        }

        public void SetData(int criteria1, int criteria2, int criteria3)
        {
            ImageStar1.ColorAlpha(0.5f);
            ImageStar2.ColorAlpha(0.5f);
            ImageStar3.ColorAlpha(0.5f);
            Criteria1 = criteria1;
            Criteria2 = criteria2;
            Criteria3 = criteria3;
            TextCriteria1.text = criteria1.ToString();
            TextCriteria2.text = criteria2.ToString();
            TextCriteria3.text = criteria3.ToString();
            // Example: criteria 100, 200, 400 give ratios 0.25 and 0.5.
            star1Ratio = (float)criteria1 / (float)criteria3;
            star2Ratio = (float)criteria2 / (float)criteria3;
            // The pointer serves as a ruler: each star takes its x after the slider is set to that
            // star's ratio, and the slider ends at zero for the new level.
            ScoreBars.value = star1Ratio;
            Star1.SetPositionX(Pointer.position.x);
            ScoreBars.value = star2Ratio;
            Star2.SetPositionX(Pointer.position.x);
            ScoreBars.value = 1;
            Star3.SetPositionX(Pointer.position.x);
            ScoreBars.value = 0;
        }

        public void UpdateScore(int score)
        {
            // The ratio is clamped to 0..1 so scores past Criteria3 keep the bar full; 300 of 400
            // gives 0.75.
            var ratio = Mathf.Clamp(score / (float)Criteria3,0,1);
            ScoreBars.DOValue(ratio, 0.2f);
            // Stars light only when the score strictly exceeds a threshold, so exactly 400 of 400
            // lights stars 1 and 2 but not 3; stars are never dimmed here, only SetData resets
            // them to half alpha.
            if (score > Criteria3)
            {
                ImageStar3.ColorAlpha(1);
                ImageStar2.ColorAlpha(1);
                ImageStar1.ColorAlpha(1);
                return;
            }
            if (score > Criteria2)
            {
                ImageStar2.ColorAlpha(1);
                ImageStar1.ColorAlpha(1);
                return;
            }
            if (score > Criteria1)
            {
                ImageStar1.ColorAlpha(1);
            }
        }
    }
    
}
