/*
 * Shows the end-of-run popup that freezes play, counts the score up and offers ways to continue or
 * leave. Open stops play, sets game speed to zero, picks which texts and buttons appear for the
 * game mode, and starts a realtime coroutine so the count-up still runs while paused. In level
 * mode the player can continue for gems or a rewarded video, or decline and go to the result
 * scene. In infinite mode only a return-home button shows, and a new best score is saved. Each
 * path that resumes play or changes scene restores normal game speed first.
 */
using System;
using System.Collections.Generic;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.Popup;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Level;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Custom.Utility;
using App.Scripts.Utility;
using DG.Tweening;

using MEC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom._2_Play.UI
{
    public class PopupContinue : PopupBase
    {
        public TextMeshProUGUI TextContinue;
        public TextMeshProUGUI TextGameOver;
        public TextMeshProUGUI TextScore;
        public GameObject iconAds;
        public ButtonBase ButtonNoThanks;
        public ButtonBase ButtonContinueAd;
        public ButtonBase ButtonContinueGem;
        public ButtonBase ButtonShare;
        public ButtonBase ButtonReturn;

        /// <summary>
        /// Puts the popup in its hidden starting state: fully transparent, with the popup and the
        /// No Thanks button at zero scale so they can be tweened in; ScoreAnimCo later grows No
        /// Thanks back to full size in level mode.
        /// </summary>
        public void UIReset()
        {
            CanvasGroup.alpha = 0;
            ButtonNoThanks.transform.LocalScale(0);
            Popup.LocalScale(0);
        }

        public override void Open()
        {
            GameRoot.Audio.PlayEffect(SoundList.sound_continue_sfx_default);
            // The RealtimeUpdate segment lets this coroutine advance even though the game speed is
            // set to zero just below.
            Timing.RunCoroutine(ScoreAnimCo(), Segment.RealtimeUpdate);
            {
                PlayManager.Instance.IsPlaying = false;
                GameRoot.Base.GameSpeed = 0;
            }
            // A mode other than these two leaves every button as it was, while ScoreAnimCo throws
            // for such a mode.
            switch (GameManager.Mode)
            {
                case GameMode.LevelMode:
                {
                    TextContinue.Show();
                    TextGameOver.Hide();
                    ButtonNoThanks.Show();
                    ButtonContinueAd.Show();
                    ButtonContinueGem.Show();
                    ButtonShare.Hide();
                    ButtonReturn.Hide();
                    break;
                }
                case GameMode.InfiniteMode:
                {
                    TextContinue.Hide();
                    TextGameOver.Show();
                    ButtonNoThanks.Hide();
                    ButtonContinueAd.Hide();
                    ButtonContinueGem.Hide();
                    ButtonShare.Hide();
                    ButtonReturn.Show();
                    break;
                }
            }
            base.Open();
        }

        /// <summary>
        /// Counts the shown score from zero up to the mode's target over half a second of unscaled
        /// time, then, after one more second, reveals No Thanks in level mode.
        /// </summary>
        private IEnumerator<float> ScoreAnimCo()
        {
            var score = 0;
            int targetScore;

            switch (GameManager.Mode)
            {
                case GameMode.LevelMode:
                {
                    targetScore = LevelComponent.LevelScore;
                    break;
                }
                case GameMode.InfiniteMode:
                {
                    targetScore = LevelComponent.InfiniteFinalScore;
                    // A best score is stored only when strictly higher than the saved best for the
                    // current infinite level id; an equal score leaves it unchanged.
                    if (targetScore > GameData.GetBestInfiniteModeScore(LevelComponent.CurrentInfinite.Id))
                    {
                        GameData.SetBestInfiniteModeScore(LevelComponent.CurrentInfinite.Id,targetScore);
                    }
                    break;
                }
                default:
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
            var time = 0.5f;
            // The tween writes into the local score through the setter lambda, and SetUpdate(true)
            // makes it ignore the time scale; the loop below reads that value each frame.
            DOTween.To(() => score, x => score = x, targetScore, time).SetUpdate(true).SetEase(Ease.Linear);
            GameRoot.Audio.PlayEffectLoop(SoundList.sound_result_sfx_score);
            // The loop keeps its own 0.5 second countdown, matching the tween, so its last frame
            // may show a value short of the target; the exact target is written right after.
            while (time > 0)
            {
                time -= Time.unscaledDeltaTime;
                TextScore.text = AppUtility.ChangeThousandsSeparator(score);
                yield return Timing.WaitForOneFrame;
            }
            GameRoot.Audio.StopEffectLoop();
            TextScore.text = AppUtility.ChangeThousandsSeparator(targetScore);

            // No Thanks, scaled to zero by UIReset, grows in only one second after the count-up
            // ends.
            yield return Timing.WaitForSeconds(1f);
            switch (GameManager.Mode)
            {
                case GameMode.LevelMode:
                {
                    ButtonNoThanks.transform.DOScale(1, 0.25f).SetUpdate(true).SetEase(Ease.OutCubic);
                    break;
                }
                case GameMode.InfiniteMode:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Speed is restored here too, so closing the popup by any route does not leave the game
        /// frozen.
        /// </summary>
        public override void Close()
        {
            GameRoot.Base.ResetNormalGameSpeed();
            base.Close();
        }

        /// <summary>
        /// A continue costs 2 gems: with 3 gems the player keeps 1 and the wealth display
        /// refreshes; with fewer than 2 only a toast appears and the popup stays open with play
        /// stopped.
        /// </summary>
        public void ClickContinueGem()
        {
            var GemPerContinueInf = 2;
            if(GameData.Gem >= GemPerContinueInf)
            {
                PlayManager.Instance.IsPlaying = true;
                GameData.Gem -= GemPerContinueInf;
                CommonUI.Instance.UIWealth.SetGem();
                GameRoot.Base.ResetNormalGameSpeed();
                GameManager.Continue();
                return;
            }
            
            CommonUI.Instance.SetToast("Toast.NotEnoughGem", 1.5f);
        }

        /// <summary>
        /// The first callback resumes play after a finished video; the second restores game speed
        /// but leaves IsPlaying false and shows a toast, so the popup stays in place.
        /// </summary>
        public void ClickContinueAd()
        {
            GameRoot.Advertisement.ShowRewardedVideo(() =>
            {
                PlayManager.Instance.IsPlaying = true;
                GameRoot.Base.ResetNormalGameSpeed();
                GameManager.Continue();
            }, () =>
            {
                GameRoot.Base.ResetNormalGameSpeed();
                CommonUI.Instance.SetToast("Toast.HaveNotFinishedAd", 1.5f);
            });
        }

        public void ClickNoThanks()
        {
            PlayManager.Instance.IsPlaying = false;
            GameRoot.Base.ResetNormalGameSpeed();
            // The run is marked failed, with its score, before the result scene loads.
            PlayManager.Instance.IsResultSucceed = false;
            // No Thanks is shown only in level mode, so the level score is the one handed to the
            // result scene.
            PlayManager.Instance.Score = LevelComponent.LevelScore;
            ChangeSceneEventArgs.Acquire(SceneType.Result).Fire(null);
        }

        /// <summary>
        /// Goes straight to the home scene without setting result fields on PlayManager.
        /// </summary>
        public void ClickReturn()
        {
            GameRoot.Base.ResetNormalGameSpeed();
            ChangeSceneEventArgs.Acquire(SceneType.Home).Fire(null);
        }
    }
}
