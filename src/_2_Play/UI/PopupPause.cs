/*
 * Pause popup that freezes play while it is open. Open clears PlayManager's IsPlaying and sets the
 * game speed to zero, and Close restores both. Exit restores the speed but leaves play stopped,
 * then ends the run and fires a change to the Home scene. IsOn tracks whether the popup counts as
 * open.
 */
using App.Scripts.Custom.Common.Popup;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Player;

namespace App.Scripts.Custom._2_Play.UI
{
    /// <summary>
    /// Pause screen: stops the game while open; Resume closes it, Exit ends the run and goes home.
    /// </summary>
    public class PopupPause : PopupBase
    {
        public ButtonBase ButtonResume;
        public ButtonBase ButtonExit;

        public bool IsOn { get; private set; }

        private void Awake()
        {
            ButtonResume.onClick.AddListener(ClickResume);
            ButtonExit.onClick.AddListener(ClickExit);
        }

        /// <summary>
        /// The hidden start state that Open grows from.
        /// </summary>
        public void UIReset()
        {
            IsOn = false;
            CanvasGroup.alpha = 0;
            Popup.LocalScale(0);
            this.Hide();
        }

        public override void Open()
        {
            IsOn = true;
            PlayManager.Instance.IsPlaying = false;
            GameRoot.Base.GameSpeed = 0;
            base.Open();
        }

        public override void Close()
        {
            IsOn = false;
            PlayManager.Instance.IsPlaying = true;
            GameRoot.Base.ResetNormalGameSpeed();
            base.Close();
        }

        public void ClickResume()
        {
            Close();
        }

        public void ClickExit()
        {
            // Close is not called on this path, so the normal speed is restored here directly,
            // while IsPlaying is left false rather than set true as Close does.
            IsOn = false;
            PlayManager.Instance.IsPlaying = false;
            GameRoot.Base.ResetNormalGameSpeed();
            GameManager.ExitGame();
            ChangeSceneEventArgs.Acquire(SceneType.Home).Fire(null);
        }
    }
}
