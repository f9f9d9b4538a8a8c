using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.Popup;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Level;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Utility;
using UnityEngine;

namespace App.Scripts.Custom._1_Home
{
    /// <summary>
    /// The Home scene: opens the mode and skin panels and starts a stage.
    /// </summary>
    public class HomeManager : MonoSingleton<HomeManager>
    {
        public PanelBallSkin panelBallSkin;
        public PanelLevelMode PanelLevelMode;
        public PanelInfiniteMode PanelInfiniteMode;

        public PopupBallStat PopupBallStat;
        public PopupBuy PopupBuy;
        public PopupConfirmLevel PopupConfirmLevel;

        [SerializeField]
        private ButtonBase ButtonLevelMode;

        [SerializeField]
        private ButtonBase ButtonInfiniteMode;

        [SerializeField]
        private ButtonBase ButtonBallSkin;

        private void Start()
        {
            ButtonLevelMode.onClick.AddListener(ClickLevelMode);
            ButtonInfiniteMode.onClick.AddListener(ClickInfiniteMode);
            ButtonBallSkin.onClick.AddListener(ClickBallSkin);

            PopupBuy.UIReset();
            // The Play and Result scenes hide the coins and gems bar; Home shows it.
            CommonUI.Instance.UIWealth.Show();

            // Back from a round, the panel of the mode just played opens again.
            if (PlayManager.Instance.IsPlayToHome)
            {
                PlayManager.Instance.IsPlayToHome = false;
                if (GameManager.Mode == GameMode.InfiniteMode) ClickInfiniteMode();
                else ClickLevelMode();
            }
        }

        public void ClickLevelMode() => OpenPanel(PanelLevelMode);

        public void ClickInfiniteMode() => OpenPanel(PanelInfiniteMode);

        public void ClickBallSkin() => OpenPanel(panelBallSkin);

        private static void OpenPanel(PanelBase panel)
        {
            panel.SetData();
            panel.Open();
        }

        /// <summary>
        /// Spends the energy and goes to the Loading scene, which then starts the stage set in
        /// GameRoot.Level.
        /// </summary>
        public void ClickPlay(int energy)
        {
            if (GameData.Energy < energy)
            {
                CommonUI.Instance.SetToast("Toast.NoMoreEnergy");
                return;
            }

            GameData.Energy -= energy;
            ChangeSceneEventArgs.Acquire(SceneType.Loading).Fire();
        }
    }
}
