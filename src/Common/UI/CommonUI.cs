using App.Scripts.Custom.Manager.Localization;
using TMPro;
using UnityEngine;

namespace App.Scripts.Custom.Common.UI
{
    /// <summary>
    /// The UI shared by every scene: the wealth bar and the toast. It lives under the persistent
    /// PlayManager.
    /// </summary>
    public class CommonUI : MonoBehaviour
    {
        public static CommonUI Instance { get; private set; }

        public UIWealth UIWealth;

        [SerializeField]
        private GameObject Toast;

        [SerializeField]
        private TextMeshProUGUI TextToast;

        private float toastRemain;

        private void Awake()
        {
            Instance = this;
            Toast.Hide();
        }

        /// <summary>
        /// Shows the localized term for the duration; a new toast replaces the one showing.
        /// </summary>
        public void SetToast(string term, float duration = 2f)
        {
            TextToast.text = term.Localized();
            Toast.Show();
            toastRemain = duration;
        }

        /// <summary>
        /// Counts on unscaled time, so a toast still closes while the game is paused.
        /// </summary>
        private void Update()
        {
            if (toastRemain <= 0) return;

            toastRemain -= Time.unscaledDeltaTime;
            if (toastRemain <= 0)
            {
                Toast.Hide();
            }
        }
    }
}
