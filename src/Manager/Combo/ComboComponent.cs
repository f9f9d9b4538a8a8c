/*
 * Keeps a running combo count for each combo type. Each count is guarded by a timer that clears it
 * if no new event arrives within that type's interval. AddCombo is a MEC coroutine: it raises the
 * count, restarts the existing timer or registers a new one, yields once to the scheduler, then
 * passes the count to the handler for hit or destroy combos. The component also returns combo
 * sprites, with the count used as the array index.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Manager.Timer;
using MEC;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace App.Scripts.Custom.Manager.Combo {
    using Timer = App.Scripts.Custom.Manager.Timer.Timer;

    public class ComboComponent : GameFrameworkComponent {
        [SerializeField]
        Sprite[] LevelModeScoreSprites;
        [SerializeField]
        Sprite[] InfiniteModeScoreSprites;

        /// <summary>
        /// Count for each type. The first event of a streak stores 0, so the value is one less than
        /// the number of events in the streak.
        /// </summary>
        Dictionary<ComboType, int> ComboCountMap = new Dictionary<ComboType, int>();
        /// <summary>
        /// At most one live timer per type. When it expires, the streak is cleared, so the next
        /// AddCombo starts again at 0 with a fresh timer.
        /// </summary>
        Dictionary<ComboType, Timer> ComboTimerMap = new Dictionary<ComboType, Timer>();

        static IComboTypeHandler ComboHitHandler = new ComboHitHandler();
        static IComboTypeHandler ComboDestroyHandler = new ComboDestroyHandler();

        const float DestroyBrickInterval = 3f;
        const float HitBrickInterval = 1.5f;

        public IEnumerator<float> AddCombo(ComboType comboType) {
            yield return float.NegativeInfinity;
            // Example: three Hit calls, each within 1.5 s of the last, store 0, 1 and 2.
            if (!this.ComboCountMap.TryGetValue(comboType, out var comboCount)) {
                comboCount = 0;
                this.ComboCountMap.Add(comboType, comboCount);
            }
            else {
                this.ComboCountMap[comboType] = ++comboCount;
            }

            // Restarting a pending timer extends the streak until one full interval passes with no
            // new event.
            if (this.ComboTimerMap.TryGetValue(comboType, out var timer)) {
                timer.ResetTimer();
            }
            else {
                float duration;
                switch (comboType) {
                    case ComboType.Hit:
                        duration = HitBrickInterval;
                        break;
                    case ComboType.DestroyBrick:
                        duration = DestroyBrickInterval;
                        break;
                    default:
                        duration = 1f;
                        break;
                }

                // The expiry callback removes both the count and the timer entry, which sends the
                // next event for this type down the new-streak path.
                var timer2 = Timer.Register(duration, () => {
                    this.ResetCombo(comboType);
                    this.ComboTimerMap.Remove(comboType);
                });
                ComboTimerMap.Add(comboType, timer2);
            }

            yield return float.NegativeInfinity;
            switch (comboType) {
                case ComboType.Hit:
                    // The first hit of a streak is not reported. DestroyBrick passes its count
                    // even when it is 0.
                    if (comboCount != 0) {
                        Timing.RunCoroutine(ComboHitHandler.AddCombo(comboCount));
                    }
                    break;
                case ComboType.DestroyBrick:
                    Timing.RunCoroutine(ComboDestroyHandler.AddCombo(comboCount));
                    break;
            }
        }

        public void ResetCombo(ComboType comboType) {
            ComboCountMap.Remove(comboType);
            if (ComboTimerMap.TryGetValue(comboType, out var timer)) {
                timer.Cancel();
                ComboTimerMap.Remove(comboType);
            }
        }

        /// <summary>
        /// The count is the array index, so it must be below the length of the serialized array.
        /// </summary>
        public Sprite GetLevelModeComboSprite(int count) {
            return this.LevelModeScoreSprites[count];
        }

        public Sprite GetInfiniteModeComboSprite(int count) {
            return this.InfiniteModeScoreSprites[count];
        }
    }
}
