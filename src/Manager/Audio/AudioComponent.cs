using UnityEngine;

namespace App.Scripts.Custom.Manager.Audio
{
    /// <summary>
    /// Plays the game's sounds by name. This machine has no sound device, so each sound is logged
    /// and the component keeps the state of the music and of the looping effect itself.
    /// </summary>
    public class AudioComponent : GFC
    {
        public string CurrentBGM { get; private set; }

        public bool IsBGMPlaying { get; private set; }

        public bool IsBGMLoop { get; private set; }

        public string CurrentEffectLoop { get; private set; }

        public void PlayEffect(string sound)
        {
            Debug.Log($"[Audio] PlayEffect {sound}");
        }

        /// <summary>
        /// One effect loops at a time; a new loop replaces the one playing.
        /// </summary>
        public void PlayEffectLoop(string sound)
        {
            CurrentEffectLoop = sound;
            Debug.Log($"[Audio] PlayEffectLoop {sound}");
        }

        public void StopEffectLoop()
        {
            if (CurrentEffectLoop == null) return;

            Debug.Log($"[Audio] StopEffectLoop {CurrentEffectLoop}");
            CurrentEffectLoop = null;
        }

        public void PlayBGM(string sound, bool loop)
        {
            CurrentBGM = sound;
            IsBGMLoop = loop;
            IsBGMPlaying = true;
            Debug.Log($"[Audio] PlayBGM {sound} loop={loop}");
        }

        public void PauseBGM()
        {
            IsBGMPlaying = false;
            Debug.Log($"[Audio] PauseBGM {CurrentBGM}");
        }

        public void ResumeBGM()
        {
            if (CurrentBGM == null) return;

            IsBGMPlaying = true;
            Debug.Log($"[Audio] ResumeBGM {CurrentBGM}");
        }
    }
}
