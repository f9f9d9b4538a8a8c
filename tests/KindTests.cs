/*
 * Tests for ball kinds, board kinds and the Stat arithmetic behind them. Play writes the chosen
 * ball, board and unlocked levels into the save, then launches and starts the level. It then polls
 * the screen every 0.1 s of game time, keeping the finger under the first listed ball and popping
 * the paddle as the ball falls. Each test checks that the log shows an effect's clone or sound,
 * and some read coins or gems back from the save. The Stat test builds a stat in memory and traces
 * its value through modifiers, a cap and removal.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Statistic;
using Xunit;

namespace Tests
{
    /// <summary>Ball and board kinds in play from the start, and the stats behind them.</summary>
    public class KindTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one Player per test, so saves never carry over between tests.
        /// </summary>
        private readonly Player player = new Player();

        /// <summary>
        /// The level with that ball and board: the paddle follows the ball and pops it (pull down, let go) as it comes
        /// down; the probe runs after each pop. Stops when the text shows, at the result or after the seconds; gives all it printed.
        /// </summary>
        private string Play(int ball, int board, string until, float seconds, int level = 1, Action save = null, string probe = "")
        {
            player.Saved(() =>
            {
                GameData.SelectBallId = ball;
                GameData.SelectBoardId = board;
                // Levels below the chosen one are saved as cleared with 3 stars, so the chosen
                // level's button can be confirmed.
                for (int i = 1; i < level; i++) GameData.FinishLevel(i, 3);
                save?.Invoke();
            });
            player.Launch();
            // The finger goes down at (0, -3.2), right after firing, so every later move command
            // drags the paddle.
            player.Send($"wait 1;click ButtonLevelMode;click UILevelButton(Clone) {level};click Button;wait 2;click UIFireBall;down 0 -3.2");
            var log = new StringBuilder();
            float lastY = 0f;
            // Each pass advances the game 0.1 s, so `seconds` bounds game time rather than wall
            // time.
            for (float t = 0; t < seconds; t += 0.1f)
            {
                string screen = player.Screen();
                log.Append(screen);
                // A Result screen also ends the loop, so a level cleared before the effect shows
                // still returns a log.
                if (screen.Contains(until) || screen.Contains("screen: Result")) break;
                // Captures the clone name and position of the first entry under the ball group;
                // other balls are ignored.
                Match m = Regex.Match(screen, @"Entity Group - Ball [^\n]*\n\s+(\w+\(Clone\)) \((-?[\d.]+), (-?[\d.]+)\)");
                if (m.Success)
                {
                    string x = m.Groups[2].Value;
                    float y = float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
                    player.Send($"move {x} -3.2");
                    // A pop fires only for a falling ball between y -2.6 and -1.6. lastY starts at
                    // 0, so a ball first seen at y -2.0 pops at once. The probe then runs with
                    // BALL replaced by that clone name.
                    if (y < lastY && y < -1.6f && y > -2.6f) player.Send($"move {x} -3.5;up {x} -3.5;down {x} -3.2;{probe.Replace("BALL", m.Groups[1].Value)}");
                    lastY = y;
                }
                player.Send("wait 0.1");
            }
            log.Append(player.Quit());
            Assert.DoesNotContain("Exception", log.ToString());
            // Carriage returns are stripped so that expectations written with \n also hold on
            // Windows.
            return log.ToString().Replace("\r", "");
        }

        [Theory]
        [InlineData(1, "BallBasic(Clone)")]
        [InlineData(8, "FxBallDynamiteExplosion(Clone)")]
        [InlineData(11, "FxBallLaser(Clone)")]
        [InlineData(7, "FxBallPulse(Clone)")]
        public void EachBallKindShowsItsEffect(int ball, string effect)
        {
            // Board 5 is used for every ball kind, and each run stops as soon as the effect's name
            // shows.
            Assert.Contains(effect, Play(ball, 5, effect, 15));
        }

        [Fact]
        public void TheCoinBallAddsCoinsForADestroyedBrick()
        {
            // Coin ball 16 on level 2; the saved coin total must end at exactly 600 once the run
            // quits.
            Assert.Contains("PlayEffect sound_common_sfx_coin", Play(16, 5, "sfx_coin", 6, 2));
            Assert.Equal(500 + 100, player.Read(() => GameData.Coin));
        }

        [Fact]
        public void TheGemBallAddsAGemForADestroyedBrick()
        {
            Assert.Contains("PlayEffect sound_common_sfx_gem", Play(6, 1, "sfx_gem", 80, 3));
            Assert.Equal(5 + 1, player.Read(() => GameData.Gem));
        }

        /// <summary>With its own chance saved at 0, a critical hit comes only from the chance its hits add.</summary>
        [Fact]
        public void TheCriticalBallGainsCriticalChanceFromItsHits()
        {
            // Ball 1 and ball 9 each have their own Critical stat saved at 0, so any FxCritical
            // must come from hits. Ball 9 is expected to produce it, and ball 1 is not.
            Assert.DoesNotContain("FxCritical(Clone)", Play(1, 4, "FxCritical(", 16, 2, () => ES3.Save("BallStat_1_Critical", 0f)));
            Assert.Contains("FxCritical(Clone)", Play(9, 4, "FxCritical(", 16, 2, () => ES3.Save("BallStat_9_Critical", 0f)));
        }

        /// <summary>
        /// For board 4 the probe prints the popped ball's radius, and 0.125 must appear on a line
        /// of its own.
        /// </summary>
        [Theory]
        [InlineData(1, "BasicBoard(Clone)", "")]
        [InlineData(2, "FxDamageBoard(Clone)", "")]
        [InlineData(3, "FxCriticalBoard(Clone)", "")]
        [InlineData(4, "\n0.125\n", "call BALL get_radius")]
        [InlineData(5, "MachineGunBullet(Clone)", "")]
        [InlineData(6, "Missile(Clone)", "")]
        [InlineData(7, "FxLightningBrickLightning(Clone)", "")]
        public void EachBoardKindShowsItsEffectOnAPop(int board, string effect, string probe)
        {
            Assert.Contains(effect, Play(1, board, effect, 6, probe: probe));
        }

        /// <summary>(base + flat) * (1 + percent-add * amplifier) * (1 + percent-mult), capped by Max, itself a stat.</summary>
        [Fact]
        public void AStatAddsItsModifiersInOrderUnderItsCap()
        {
            // Trace: 2 + 1 flat = 3. The amplifier becomes 1 × (1 + 1) = 2, so 3 × (1 + 0.5 × 2) =
            // 6, and the percent-mult gives 6 × 1.5 = 9.
            var stat = Stat.Acquire(2f);
            int changes = 0;
            stat.OnStatValueChanged += () => changes++;
            stat.AddModifier(StatModifier.Acquire(1f, StatModType.Flat, this));
            stat.AddModifier(StatModifier.Acquire(0.5f, StatModType.PercentAdd, this));
            stat.PercentAddAmplifier.AddModifier(StatModifier.Acquire(1f, StatModType.PercentAdd, this));
            stat.AddModifier(StatModifier.Acquire(0.5f, StatModType.PercentMult, player));
            Assert.Equal(9f, stat.Value, 3);

            // A cap of 8 holds the value at 8. The Max stat's own 25% raises the cap to 10, so the
            // value goes back to 9.
            stat.SetMax(8f);
            Assert.Equal(8f, stat.Value, 3);
            stat.Max.AddModifier(StatModifier.Acquire(0.25f, StatModType.PercentAdd, this));
            Assert.Equal(9f, stat.Value, 3);

            // Only the modifiers whose source is the test object go. The player-sourced
            // percent-mult stays, so 2 × 1.5 = 3. The seven events are one per call after
            // subscribing.
            Assert.True(stat.RemoveAllModifiersFromSource(this));
            Assert.Equal(3f, stat.Value, 3);
            Assert.Equal(7, changes);
        }

        public void Dispose() => player.Dispose();
    }
}
