using System;
using System.Linq;
using System.Text.RegularExpressions;
using App.Scripts.Custom.Common.Data;
using Xunit;

namespace Tests
{
    /// <summary>Special bricks, combos and floating texts in level mode. Level 2 has a row of the five special
    /// bricks; the first shot hits the dynamite in its middle, whose blast sets off the others.</summary>
    public class BrickTests : IDisposable
    {
        private readonly Player player = new Player();

        /// <summary>Level 2 from Home with level 1 cleared; the ball fired and followed until the text or the time.</summary>
        private string PlayLevel2(float seconds, string until = "--- never")
        {
            player.Saved(() => GameData.FinishLevel(1, 3));
            player.Launch();
            player.Send("wait 1;click ButtonLevelMode;click UILevelButton(Clone) 2;click Button;wait 2;click UIFireBall;wait 1");
            string log = player.FollowBall(until, seconds);
            player.Quit();
            Assert.DoesNotContain("Exception", log);
            return log;
        }

        private static int First(string log, string text)
        {
            int i = log.IndexOf(text, StringComparison.Ordinal);
            Assert.True(i >= 0, text);
            return i;
        }

        [Theory]
        // Dynamite: the blast at the brick.
        [InlineData(@"FxDynamiteBrickExplosion\(Clone\) \(0\.00, 2\.40\)")]
        // Laser (horizontal): a beam from the brick to the left.
        [InlineData(@"LineRenderer1 \(-0\.90, 2\.40\) line \(-0\.90, 2\.40\)-\(-20\.90, 2\.40\)")]
        // Lightning: a bolt to a brick.
        [InlineData(@"FxLightningBrickLightning\(Clone\)")]
        // Bullet (up): the turret's shots above it.
        [InlineData(@"BrickBulletBullet\(Clone\) \(0\.90, [3-9]")]
        // BallGen: a second ball.
        [InlineData(@"Entity Group - Ball [^\n]*\n    Ball\w+\(Clone\)[^\n]*\n(      [^\n]*\n)*    Ball\w+\(Clone\)")]
        public void EachSpecialBrickShowsItsEffectWhenHit(string effect)
        {
            Assert.Matches(effect, PlayLevel2(2.5f));
        }

        [Fact]
        public void AStreakOfHitsShowsNHitAndPaysItsBonusWhenItEnds()
        {
            string log = PlayLevel2(5f, "sound_result_sfx_levelup");

            int end = First(log, "sound_result_sfx_levelup");
            Assert.Contains("TextComboHit (0.00, 3.00) \"4 Hit\"", log.Substring(0, end));
            // 4 after the first hit lies in the band [4, 6), which pays 2: a score text of 2 over the combo image.
            Assert.Matches(@"UIComboScore\(Clone\)[^\n]*\n\s+Text [^\n]*""2""\n\s+ImageScore [^\n]*\[ComboLevel2\]", log.Substring(end));
        }

        [Fact]
        public void ADestroyStreakCountsUpToTenWithRisingSoundsAndTheTenthIsLucky()
        {
            string log = PlayLevel2(3f, "\"Lucky\"");

            // Texts of one frame stack newest first, so each image is placed by the screen it first shows on.
            var images = Enumerable.Range(1, 10).Select(n => log.LastIndexOf("--- screen", First(log, $"[ComboLevel{n}]"), StringComparison.Ordinal)).ToArray();
            Assert.Equal(images.OrderBy(i => i), images);
            var sounds = new[] { "block1_destroy", "block2_destroy", "block3_destroy", "block4_destroy", "block5_destroy", "block6_dsstory" }
                .Select(s => First(log, "PlayEffect sound_play_sfx_" + s)).ToArray();
            Assert.Equal(sounds.OrderBy(i => i), sounds);
            Assert.True(First(log, "TextLucky (0.00, 1.00) \"Lucky\"") > images[9]);
        }

        [Fact]
        public void DamageNumbersFloatOverTheBricksAndGoBackToThePool()
        {
            string log = PlayLevel2(3f);

            Assert.Matches(@"UIDamageText\(Clone\) [^\n]*\n\s+Text [^\n]*""\d+""", log);
            string last = log.Substring(log.LastIndexOf("--- screen", StringComparison.Ordinal));
            Assert.Contains("UIDamageText Pool", last);
            Assert.DoesNotContain("UIDamageText(Clone)", last);
        }

        [Fact]
        public void AClearedLevelShowsAllClearBeforeTheResult()
        {
            player.Launch();
            player.Send("wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2;click UIFireBall;wait 1");
            string log = player.FollowBall("[Scene] Result", 60);
            player.Quit();

            Assert.True(First(log, "TextAllClear (0.00, 1.00) \"All Clear\"") < First(log, "[Scene] Result"));
        }

        public void Dispose() => player.Dispose();
    }
}
