/*
 * Shows the running hit count and turns a finished streak into bonus score. Each SetComboCount
 * call stores the count, replays a pop and fade on the label, and starts or resets a 2 s timer.
 * When no hit arrives for 2 s, the timer calls ComboHitOver. It clears the timer, resets the Hit
 * combo in GameRoot.Combo and maps the final count to a bonus. A non-zero bonus is shown, plays a
 * sound and is added to the score.
 */
using App.Scripts.Custom.Common.Config;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Fight;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Game.UI;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Timer;
using App.Scripts.Utility;
using DG.Tweening;
using GameFramework;
using TMPro;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Combo
{
    public class UIComboHit : MonoBehaviour
    {
        /// <summary>
        /// comboGaps[i] is the lowest streak that earns comboValues[i], and each bracket runs up to
        /// the next gap. A streak of 7 falls in [6, 8) for 3 points, 15 or more earns 10, and below
        /// 2 earns nothing.
        /// </summary>
        private int[] comboGaps = {2, 4, 6, 8, 10, 11, 12, 13, 14, 15};
        private int[] comboValues = {1, 2, 3, 4, 5, 6, 7, 8, 9, 10};

        [SerializeField]
        private TextMeshProUGUI Text;

        /// <summary>
        /// Null while no streak is running. ComboHitOver cancels and clears it, so the next hit
        /// registers a fresh timer.
        /// </summary>
        private Timer.Timer ComboHitTimer;
        private int m_Combo;

        private Transform CachedTrans;
        private CanvasGroup CanvasGroup;

        private void Awake()
        {
            CachedTrans = transform;
            CanvasGroup = GetComponent<CanvasGroup>();
        }

        public void SetComboCount(int count)
        {
            m_Combo = count;

            Text.text = GameFramework.Utility.Text.Format("{0} Hit", count);

            CachedTrans.DOKill();
            CachedTrans.LocalScale(1.3f);
            CachedTrans.DOScale(1f, 0.25f);

            CanvasGroup.DOKill();
            CanvasGroup.alpha = 0;

            // Fades in over 0.25 s, then fades out over 2 s.
            CanvasGroup.DOFade(1, 0.25f).OnComplete(() => { CanvasGroup.DOFade(0, 2f); });

            if (ComboHitTimer == null)
            {
                ComboHitTimer = Timer.Timer.Register(2f, ComboHitOver, null, false, false, null);
                ComboHitTimer.Name = "ComboHit";
            }
            else
            {
                ComboHitTimer.ResetTimer();
            }
        }

        /// <summary>
        /// Cancels the timer first so it cannot fire again for the streak being closed, then reads
        /// and zeroes the stored count.
        /// </summary>
        public void ComboHitOver()
        {
            if (ComboHitTimer != null)
            {
                ComboHitTimer.CancelUseRealTime();
                ComboHitTimer = null;
            }

            var c = m_Combo;
            m_Combo = 0;

            // The Hit combo is reset whether or not the streak earns a bonus.
            GameRoot.Combo.ResetCombo(ComboType.Hit);

            int score;
            if (c >= comboGaps[0] && c < comboGaps[1])
                score = comboValues[0];
            else if (c >= comboGaps[1] && c < comboGaps[2])
                score = comboValues[1];
            else if (c >= comboGaps[2] && c < comboGaps[3])
                score = comboValues[2];
            else if (c >= comboGaps[3] && c < comboGaps[4])
                score = comboValues[3];
            else if (c >= comboGaps[4] && c < comboGaps[5])
                score = comboValues[4];
            else if (c >= comboGaps[5] && c < comboGaps[6])
                score = comboValues[5];
            else if (c >= comboGaps[6] && c < comboGaps[7])
                score = comboValues[6];
            else if (c >= comboGaps[7] && c < comboGaps[8])
                score = comboValues[7];
            else if (c >= comboGaps[8] && c < comboGaps[9])
                score = comboValues[8];
            else if (c >= comboGaps[9])
                score = comboValues[9];
            else
                score = 0;


            // Streaks under 2 end with no popup, sound or score.
            if (score == 0) return;

            CachedTrans.DOKill();
            CachedTrans.DOScale(1.5f, 0.25f);

            CanvasGroup.DOKill();
            CanvasGroup.DOFade(0, 0.25f).OnComplete(() => { CanvasGroup.DOFade(0, 2f); });

            switch (GameManager.Mode)
            {
                case GameMode.LevelMode:
                    MonoSingleton<TextManager>.Instance.ShowComboText(PoolId.UIComboScore, score, true,
                        MonoSingleton<UIManager>.Instance.UIComboParent);
                    break;
                case GameMode.InfiniteMode:
                    MonoSingleton<TextManager>.Instance.ShowComboText(PoolId.UIComboScore, score, false,
                        MonoSingleton<UIManager>.Instance.UIComboParent);
                    break;
            }

            GameRoot.Audio.PlayEffect(SoundList.sound_result_sfx_levelup);

            MonoSingleton<GameManager>.Instance.AddScore(score);
        }
    }
}
