/*
 * Handles one DestroyBrick combo step by scoring it, showing a combo popup and playing one of six
 * destroy sounds chosen by the streak. The combo is capped at 10. In LevelMode each step is worth
 * 10 points (combo 3 gives 30), and in InfiniteMode each step is worth 1. Reaching the cap waits
 * 0.2 s, shows the lucky bonus UI, adds 200 or 20 points and increments PlayManager's lucky bonus
 * count. A combo of zero skips scoring and UI but still plays the first sound.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Fight;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Game.UI;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Utility;
using MEC;

namespace App.Scripts.Custom.Manager.Combo
{
    public class ComboDestroyHandler : IComboTypeHandler
    {
        private const int BasicBrickScore = 10;
        private const int LevelModeLuckyBonusScore = 200;
        private const int InfiniteModeLuckyBonusScore = 20;

        private const int LuckyBonusComboCount = 10;

        public IEnumerator<float> AddCombo(int combo)
        {
            // 打击次数为0就不需要做任何UI表现和音效播放了

            if (combo != 0)
            {
                // Capping here also caps the sound choice below, so combos of 10 and above share
                // the default sound.
                combo = combo > LuckyBonusComboCount ? LuckyBonusComboCount : combo;

                if (GameManager.Mode == GameMode.LevelMode)
                {
                    var c = combo * BasicBrickScore;

                    MonoSingleton<TextManager>.Instance.ShowComboText(PoolId.UIComboScore, combo, true,
                        MonoSingleton<UIManager>.Instance.UIComboParent);

                    MonoSingleton<GameManager>.Instance.AddScore(c);

                    // The capped value is exactly 10 on every destroy once the streak reaches 10,
                    // so each of those destroys earns the bonus.
                    if (combo == LuckyBonusComboCount)
                    {
                        yield return Timing.WaitForSeconds(0.2f);
                        MonoSingleton<UIManager>.Instance.LuckyBonus();
                        MonoSingleton<GameManager>.Instance.AddScore(LevelModeLuckyBonusScore);
                        MonoSingleton<PlayManager>.Instance.CountLuckyBonus++;
                    }
                }
                else
                {
                    MonoSingleton<TextManager>.Instance.ShowComboText(PoolId.UIComboScore, combo, false,
                        MonoSingleton<UIManager>.Instance.UIComboParent);

                    MonoSingleton<GameManager>.Instance.AddScore(combo);

                    if (combo == LuckyBonusComboCount)
                    {
                        yield return Timing.WaitForSeconds(0.2f);
                        MonoSingleton<UIManager>.Instance.LuckyBonus();
                        MonoSingleton<GameManager>.Instance.AddScore(InfiniteModeLuckyBonusScore);
                        MonoSingleton<PlayManager>.Instance.CountLuckyBonus++;
                    }
                }
            }

            // Sounds step in pairs: 0–1, 2–3, 4–5, 6–7 and 8–9, then the default for 10.
            switch (combo)
            {
                case 0 or 1:
                    GameRoot.Audio.PlayEffect(SoundList.sound_play_sfx_block1_destroy);
                    break;
                case 2 or 3:
                    GameRoot.Audio.PlayEffect(SoundList.sound_play_sfx_block2_destroy);
                    break;
                case 4 or 5:
                    GameRoot.Audio.PlayEffect(SoundList.sound_play_sfx_block3_destroy);
                    break;
                case 6 or 7:
                    GameRoot.Audio.PlayEffect(SoundList.sound_play_sfx_block4_destroy);
                    break;
                case 8 or 9:
                    GameRoot.Audio.PlayEffect(SoundList.sound_play_sfx_block5_destroy);
                    break;
                default:
                    GameRoot.Audio.PlayEffect(SoundList.sound_play_sfx_block6_dsstory);

                    break;
            }
        }
    }
}
