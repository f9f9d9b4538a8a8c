/*
 * Detects a double tap on this UI element and toggles a bottom bar between two local Y positions.
 * The tap timing uses realtimeSinceStartup and the tweens use SetUpdate(true), so both keep
 * working while Time.timeScale is zero.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace App.Scripts.Custom.Manager.Game.UI
{
    public class UIDoubleClickCheck : MonoBehaviour, IPointerClickHandler
    {
        #region UIDoubleClick

        private float firstTap;
        private float secondTap;
        private bool isBottomBarShowing;

        public Transform BottomBar;

        public TextMeshProUGUI TextHint;
        #endregion

        private void Start()
        {
            TextHint.DOFade(0.0f, 1f).SetDelay(3f).SetUpdate(true);
        }

        #region DoubleClickToShow

        public void OnPointerClick(PointerEventData eventData)
        {
            secondTap = Time.realtimeSinceStartup;

            // Two clicks less than 0.2 s apart, for example at 1.00 and 1.15, toggle the bar.
            // Because firstTap is updated on every click, a quick third tap toggles it again.
            if (secondTap - firstTap < 0.2f)
            {
                if (isBottomBarShowing) FingerSlideDown();
                else FingerSlideUp();
            }

            firstTap = secondTap;
        }

        private void FingerSlideUp()
        {
            isBottomBarShowing = true;
            BottomBar.DOLocalMoveY(-925, .25f).SetUpdate(true).SetEase(Ease.OutCubic);
        }

        private void FingerSlideDown()
        {
            isBottomBarShowing = false;
            BottomBar.DOLocalMoveY(-1145, .25f).SetUpdate(true).SetEase(Ease.OutCubic);
        }

        #endregion
    }
}
