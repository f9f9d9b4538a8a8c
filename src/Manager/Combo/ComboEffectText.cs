using System.Collections.Generic;
using DG.Tweening;
using MEC;
using TMPro;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Combo
{
    /// <summary>
    /// Big pop-up texts of the play screen: "All Clear" when a level is cleared and "Lucky" for the
    /// lucky bonus.
    /// </summary>
    public class ComboEffectText : MonoBehaviour
    {
        public TextMeshProUGUI TextAllClear;
        public TextMeshProUGUI TextLucky;

        /// <summary>
        /// Both texts start hidden.
        /// </summary>
        public void UIReset()
        {
            TextAllClear.Hide();
            TextLucky.Hide();
        }

        /// <summary>
        /// Pops the text in over 0.3 s, holds it, and hides it; done after 1.5 s.
        /// </summary>
        public IEnumerator<float> AllClear()
        {
            var trans = TextAllClear.transform;
            TextAllClear.Show();
            trans.DOKill();
            trans.LocalScale(0f);
            trans.DOScale(1f, 0.3f).SetEase(Ease.OutCubic);
            yield return Timing.WaitForSeconds(1.5f);
            TextAllClear.Hide();
        }

        /// <summary>
        /// Pops the text in over 0.2 s and scales it out again after 0.8 s.
        /// </summary>
        public void Lucky()
        {
            var trans = TextLucky.transform;
            TextLucky.Show();
            trans.DOKill();
            trans.LocalScale(0f);
            trans.DOScale(1f, 0.2f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                trans.DOScale(0f, 0.2f).SetDelay(0.8f).OnComplete(() => TextLucky.Hide());
            });
        }
    }
}
