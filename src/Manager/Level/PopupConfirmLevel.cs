/*
 * Confirmation popup for starting a stage or an infinite-mode run. The two Show methods store the
 * chosen number and title text and open the popup. Its two buttons then set the current level or
 * infinite id on GameRoot.Level before calling HomeManager.ClickPlay.
 */
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.Popup;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom._1_Home;
using App.Scripts.Utility;
using TMPro;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Level
{
    public class PopupConfirmLevel : PopupBase
    {
        [SerializeField] private TextMeshProUGUI TextLevelNumber;
        [SerializeField] private ButtonBase Button;
        [SerializeField] private ButtonBase ButtonAd;

        /// <summary>
        /// Both numbers are kept between openings; the click handlers pick one by GameManager.Mode,
        /// not by which Show method opened the popup.
        /// </summary>
        private int levelNumber;
        private int InfiniteNumber;

        public void ShowPopupLevelMode(int _levelNumber)
        {
            levelNumber = _levelNumber;
            TextLevelNumber.text = string.Format("Stage {0}", _levelNumber);
            Open();
        }

        public void ShowPopupInfiniteMode(int infiniteId, string text)
        {
            InfiniteNumber = infiniteId;
            TextLevelNumber.text = text;
            Open();
        }

        private void Awake()
        {
            Button.onClick.AddListener(ClickLevel);
            ButtonAd.onClick.AddListener(ClickLevelAd);
        }

        /// <summary>
        /// Costs no energy, so the check passes for any non-negative Energy; the level is set and
        /// play starts inside the callback passed to ShowRewardedVideo.
        /// </summary>
        private void ClickLevelAd()
        {
            int energy = 0;
            if (GameData.Energy >= energy)
            {
                GameRoot.Advertisement.ShowRewardedVideo(() =>
                {
                    if (GameManager.Mode == GameMode.LevelMode) GameRoot.Level.CurrentLevelNumber = levelNumber;
                    else GameRoot.Level.CurrentInfiniteNumber = InfiniteNumber;
                    MonoSingleton<HomeManager>.Instance.ClickPlay(energy);
                }, null);
            }
            else
            {
                CommonUI.Instance.SetToast("Toast.NoMoreEnergy");
            }
        }

        private void ClickLevel()
        {
            // A normal start needs at least 2 energy, and ClickPlay receives the same cost.
            int energy = 2;
            if (GameData.Energy >= energy)
            {
                if (GameManager.Mode == GameMode.LevelMode) GameRoot.Level.CurrentLevelNumber = levelNumber;
                else GameRoot.Level.CurrentInfiniteNumber = InfiniteNumber;
                
                MonoSingleton<HomeManager>.Instance.ClickPlay(energy);
            }
            else
            {
                CommonUI.Instance.SetToast("Toast.NoMoreEnergy");
            }
        }
    }
}
