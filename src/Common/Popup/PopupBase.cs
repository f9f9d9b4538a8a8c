/*
 * Opens popups with a 0.2 second fade and scale-in and closes them with a 0.15 second fade and
 * scale-out, recording the open popup on PlayManager.
 */
using App.Scripts.Custom.Manager.Player;
using DG.Tweening;
using UnityEngine;

namespace App.Scripts.Custom.Common.Popup
{
    public class PopupBase : MonoBehaviour
    {
        public CanvasGroup CanvasGroup;
        public RectTransform Popup;

        public virtual void Open()
        {
            this.Show();

            PlayManager.Instance.PopupBase = this;

            // Killing running tweens lets a quick reopen cancel a pending close. SetUpdate(true)
            // lets the tweens run even when time is paused.
            CanvasGroup.DOKill();
            CanvasGroup.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.OutCubic);

            Popup.DOKill();
            Popup.DOScale(1, 0.2f).SetUpdate(true).SetEase(Ease.OutCubic);
        }

        public virtual void Close()
        {
            PlayManager.Instance.PopupBase = null;

            CanvasGroup.DOKill();
            CanvasGroup.DOFade(0, 0.15f).SetUpdate(true).SetEase(Ease.OutCubic);

            Popup.DOKill();
            // The object is hidden only when the scale-out completes; an Open call before that
            // kills the tween and cancels the hide.
            Popup.DOScale(0, 0.15f).SetUpdate(true).SetEase(Ease.OutCubic)
                .OnComplete(() =>
                {
                    this.Hide();
                });
        }
    }
}
