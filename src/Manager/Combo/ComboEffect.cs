/*
 * Plays a combo pop-up. Both sprite renderers take the given sprite, the main image shrinks from
 * 1.5 to 1.0 scale with a bounce, and both images fade to transparent.
 */
using DG.Tweening;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Combo {
    public class ComboEffect : MonoBehaviour {
        public SpriteRenderer imageCombo;
        public SpriteRenderer imageCombo_overlay;

        Transform CachedTransform;

        /// <summary>
        /// SetCombo scales this cached transform, so it must not run before Awake.
        /// </summary>
        void Awake() {
            this.CachedTransform = this.imageCombo.transform;
        }

        public void SetCombo(int count, Sprite comboSprite) {
            this.imageCombo.sprite = comboSprite;
            this.imageCombo_overlay.sprite = comboSprite;

            this.CachedTransform.LocalScale(1.5f);
            this.CachedTransform.DOScale(1.0f, 0.15f).SetEase(Ease.OutBounce);

            var imageComboColor = this.imageCombo.color;
            imageComboColor.a = 1.0f;
            this.imageCombo.color = imageComboColor;
            // The main image waits for the 0.15 s bounce to finish before fading. The overlay fade
            // below starts at once, so the overlay clears first.
            this.imageCombo.DOFade(endValue: 0, duration: 1.0f).SetEase(Ease.Linear).SetDelay(delay: 0.15f);

            imageComboColor = this.imageCombo_overlay.color;
            imageComboColor.a = 1.0f;
            this.imageCombo_overlay.color = imageComboColor;
            this.imageCombo_overlay.DOFade(endValue: 0, duration: 1.0f).SetEase(Ease.Linear);
        }
    }
}
