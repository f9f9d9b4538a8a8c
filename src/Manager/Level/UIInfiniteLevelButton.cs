/*
 * Binds one infinite-mode entry from a DRInfinite row to a list button. Init sets the max count
 * and whether the button can be pressed. UpdateText fills the localized title and the best score
 * from GameData, and pressing the button opens the confirmation popup for that entry.
 */
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Localization;
using App.Scripts.Custom._1_Home;
using App.Scripts.Utility;
using GameFramework;
using TMPro;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Level
{
    public class UIInfiniteLevelButton : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI TextTitle;
        [SerializeField] private TextMeshProUGUI TextHighestScore;
        [SerializeField] private TextMeshProUGUI TextMaxCount;
        [SerializeField] private GameObject ComingSoon;
        [SerializeField] private ButtonBase ButtonBase;
        private DRInfinite DRInfinite;

        public void Init(DRInfinite drInfinite)
        {
            DRInfinite = drInfinite;

            TextMaxCount.text = GameFramework.Utility.Text.Format("{0}", drInfinite.MaxCount);
            // A closed entry cannot be pressed and shows the ComingSoon marker instead.
            if (DRInfinite.IsOpen)
            {
                ButtonBase.interactable = true;
                ComingSoon.Hide();
            }
            else
            {
                ButtonBase.interactable = false;
                ComingSoon.Show();
            }

            UpdateText();
        }

        /// <summary>
        /// Refreshes best score when the list reappears after a run. An enable before Init, as
        /// when the button is instantiated under an open list, waits for Init to fill the texts.
        /// </summary>
        private void OnEnable()
        {
            if (DRInfinite != null) UpdateText();
        }

        private void UpdateText()
        {
            TextTitle.text = DRInfinite.NameKey.Localized();
            // The best score is looked up by the row's Id, the same id later passed to the popup.
            TextHighestScore.text = GameFramework.Utility.Text.Format("{0}", GameData.GetBestInfiniteModeScore(DRInfinite.Id));
        }

        private bool isUnlocked = true;

        /// <summary>
        /// The localized title already on screen becomes the popup's heading text.
        /// </summary>
        public void OpenPopupConfirmLevel()
        {
            if (isUnlocked)
                MonoSingleton<HomeManager>.Instance.PopupConfirmLevel.ShowPopupInfiniteMode(DRInfinite.Id, TextTitle.text);
            else
                CommonUI.Instance.SetToast("Toast.CanNotChooseUnlockedLevel");
        }
    }
}
