/*
 * String constants naming the game's sounds, grouped by prefix: play, common, skin, continue,
 * gameover and result. Each value repeats its identifier exactly. Callers pass the value, not the
 * identifier, as the sound's name, so renaming an identifier alone leaves the string passed at
 * each call unchanged.
 */
namespace App.Scripts.Custom.Common.Data
{
    /// <summary>
    /// Names of the sounds that the game plays through GameRoot.Audio.
    /// </summary>
    public static class SoundList
    {
        public const string sound_play_bgm = "sound_play_bgm";

        /// <summary>
        /// Common sounds: a button sound and effects for coin, gem, error and get_skinmp3. The last
        /// is spelled that way in both its identifier and its value.
        /// </summary>
        public const string sound_common_btn_in = "sound_common_btn_in";
        public const string sound_common_sfx_coin = "sound_common_sfx_coin";
        public const string sound_common_sfx_gem = "sound_common_sfx_gem";
        public const string sound_common_sfx_error = "sound_common_sfx_error";
        public const string sound_common_sfx_get_skinmp3 = "sound_common_sfx_get_skinmp3";

        public const string sound_skin_btn_equip = "sound_skin_btn_equip";

        /// <summary>
        /// Play-screen effects for ball events, followed by one numbered block destroy sound for
        /// each number from 1 to 6.
        /// </summary>
        public const string sound_play_common_sfx_ballcollect = "sound_play_common_sfx_ballcollect";
        public const string sound_play_sfx_addball = "sound_play_sfx_addball";
        public const string sound_play_sfx_ball = "sound_play_sfx_ball";
        public const string sound_play_sfx_ball_comback = "sound_play_sfx_ball_comback";
        public const string sound_play_sfx_ball_comback_last = "sound_play_sfx_ball_comback_last";
        public const string sound_play_sfx_block1_destroy = "sound_play_sfx_block1_destroy";
        public const string sound_play_sfx_block2_destroy = "sound_play_sfx_block2_destroy";
        public const string sound_play_sfx_block3_destroy = "sound_play_sfx_block3_destroy";
        public const string sound_play_sfx_block4_destroy = "sound_play_sfx_block4_destroy";
        public const string sound_play_sfx_block5_destroy = "sound_play_sfx_block5_destroy";
        public const string sound_play_sfx_block6_dsstory = "sound_play_sfx_block6_dsstory";

        /// <summary>
        /// The one continue sound, a default.
        /// </summary>
        public const string sound_continue_sfx_default = "sound_continue_sfx_default";

        /// <summary>
        /// Two game-over effects: a default one and one for a new high score.
        /// </summary>
        public const string sound_gameover_sfx_default = "sound_gameover_sfx_default";
        public const string sound_gameover_sfx_newhighscore = "sound_gameover_sfx_newhighscore";

        /// <summary>
        /// Result-screen sounds for score, level-up and camera.
        /// </summary>
        public const string sound_result_sfx_score = "sound_result_sfx_score";
        public const string sound_result_sfx_levelup = "sound_result_sfx_levelup";
        public const string sound_result_camera = "sound_result_camera";
    }
}
