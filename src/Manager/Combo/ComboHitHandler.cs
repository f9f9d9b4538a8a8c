/*
 * Applies a Hit combo one frame after it is added. It records the highest streak in PlayManager,
 * shows the count on the UIComboHit widget and plays a sound in both modes. Only LevelMode also
 * adds the combo as score, so a fifth hit in a row adds 5 points.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Fight;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Game.UI;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Utility;
using MEC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Combo
{
    public class ComboHitHandler : IComboTypeHandler
    {
        public IEnumerator<float> AddCombo(int combo)
        {
            yield return Timing.WaitForOneFrame;

            if (GameManager.Mode == GameMode.LevelMode)
            {
                // Keeps the highest hit streak of the round.
                MonoSingleton<PlayManager>.Instance.CountHighestCombo = Mathf.Max(MonoSingleton<PlayManager>.Instance.CountHighestCombo, combo);

                MonoSingleton<UIManager>.Instance.UIComboHit.SetComboCount(combo);
                MonoSingleton<GameManager>.Instance.AddScore(combo);
            }
            else
            {
                // Same as the LevelMode branch except that no score is added.
                MonoSingleton<PlayManager>.Instance.CountHighestCombo = Mathf.Max(MonoSingleton<PlayManager>.Instance.CountHighestCombo, combo);
                MonoSingleton<UIManager>.Instance.UIComboHit.SetComboCount(combo);
            }

            GameRoot.Audio.PlayEffect(SoundList.sound_play_sfx_ball_comback);
        }
    }
}
