/*
 * Shows or hides the loading screen's animated object and draws load progress on a slider and a
 * percent label. Awake publishes the most recently awoken instance through Instance, so callers
 * reach it without holding a reference.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom.Manager.UI
{
    /// <summary>
    /// The loading screen's animation and progress bar.
    /// </summary>
    public class LoadingAnim : MonoBehaviour
    {
        public static LoadingAnim Instance { get; private set; }

        [SerializeField]
        private GameObject Loading;

        [SerializeField]
        private Slider SliderProgress;

        [SerializeField]
        private TextMeshProUGUI TextProgress;

        private void Awake()
        {
            Instance = this;
        }

        public void SetLoading(bool isLoading)
        {
            if (isLoading) Loading.Show();
            else Loading.Hide();
        }

        /// <param name="progress">0 to 1.</param>
        public void UpdateProgress(float progress)
        {
            SliderProgress.value = progress;
            // 0.456 gives 46%, since the value is rounded to the nearest whole percent.
            TextProgress.text = $"{Mathf.RoundToInt(progress * 100)}%";
        }
    }
}
