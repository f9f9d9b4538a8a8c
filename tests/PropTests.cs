/*
 * Each test drives the game through one Player, sending semicolon-separated command scripts and
 * reading its text screen dumps. It then checks prop countdowns, effects and saved counts. Use is
 * the shared path: it launches, starts level 1, clicks one prop button, runs any extra commands,
 * dumps, waits, dumps again, quits, and fails if the log holds an exception. xUnit builds a new
 * instance for each test, so each test gets a fresh Player, which Dispose releases.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Prop;
using Xunit;

namespace Tests
{
    /// <summary>Props: used from the play screen's buttons or caught from a brick's drop, each for its time.</summary>
    public class PropTests : IDisposable
    {
        /// <summary>
        /// Leaves level 1 on its play screen with the ball not yet fired; tests that need the ball
        /// in flight add click UIFireBall themselves.
        /// </summary>
        private const string StartLevel1 = "wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2";

        private readonly Player player = new Player();

        /// <summary>
        /// Only the countdown at (-2.00, 5.00) counts. A dump without one gives an empty array,
        /// which is how the tests see that a countdown has ended.
        /// </summary>
        private static string[] CountDowns(string screen) =>
            Regex.Matches(screen, @"TextCountDown \(-2\.00, 5\.00\) ""(\d+)""").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>Starts level 1, spends one stored prop, and gives the screen then and after the given time.</summary>
        private (string during, string after) Use(string prop, string thenDuring, float seconds)
        {
            player.Launch();
            player.Send(StartLevel1 + $";click Prop{prop};{thenDuring}");
            string during = player.Screen();
            player.Send($"wait {seconds}");
            string after = player.Screen();
            string log = player.Quit();
            Assert.DoesNotContain("Exception", log);
            return (during, after);
        }

        [Theory]
        [InlineData("BombBall", "BallBomb(Clone)", 10, true)]
        [InlineData("LightningChain", "BallLightning(Clone)", 10, true)]
        [InlineData("PenetrationBall", "BallPenetration(Clone)", 8, true)]
        [InlineData("MachineGun", "\nMachineGun (", 8, true)]
        [InlineData("LaserBoard", "\nLaserBoard (", 8, true)]
        // The saver board stays until a ball hits it: nothing turns it off when its time ends.
        [InlineData("SaverBoard", "\nSaverBoard (", 15, false)]
        public void AStoredPropShowsItsEffectAndCountdownUntilItsTimeRunsOut(string prop, string effect, int seconds, bool ends)
        {
            // The wait is half a second past the prop's time, for example 10 + 0.5 = 10.5, so the
            // after dump falls just past its end.
            var (during, after) = Use(prop, "", seconds + 0.5f);

            Assert.Contains(effect, during);
            Assert.Equal(new[] { seconds.ToString() }, CountDowns(during));
            // The count text beside the prop button reads 0 once the stored prop is spent.
            Assert.Matches($@"Prop{prop} \([^)]*\)\s+TextCount \([^)]*\) ""0""", during);
            Assert.Empty(CountDowns(after));
            // When ends is true the effect must be gone from the after dump; SaverBoard passes
            // false, so its board must still be there.
            Assert.Equal(!ends, after.Contains(effect));
            Assert.Equal(0, player.Read(() => GameData.GetPropCount(Enum.Parse<PropEnum>(prop))));
        }

        [Fact]
        public void SplitBallAddsTwoBallsForEachBallAndHasNoCountdown()
        {
            var (during, _) = Use("SplitBall", "wait 0.1", 0);

            Assert.Equal(3, Regex.Matches(during, @"BallBasic\(Clone\)").Count);
            Assert.Empty(CountDowns(during));
        }

        [Fact]
        public void StickyBoardHoldsTheBallOnThePaddleUntilItsTimeRunsOut()
        {
            var (during, after) = Use("StickyBoard", "click UIFireBall;wait 3", 7.5f);

            Assert.Contains("BallBasic(Clone) (0.00, -3.00)", during);
            Assert.Contains("UIFireBall (", during);
            Assert.DoesNotContain("BallBasic(Clone) (0.00, -3.00)", after);
            Assert.DoesNotContain("UIFireBall (", after);
        }

        [Fact]
        public void APropCaughtFromABrickDropRunsItsCountdown()
        {
            player.Launch();
            player.Send("wait 1;click ButtonInfiniteMode;click UIInfiniteLevelButton(Clone) 1;click Button;wait 2;click UIFireBall");
            // The log up to the countdown's appearance, bounded by 60, must show the falling prop
            // entity.
            string log = player.FollowBall("UIPropCountDown(Clone)", 60);
            string caught = player.Screen();
            player.Quit();

            Assert.Contains("PropStickyBoardEntity(Clone)", log);
            Assert.DoesNotContain("PropStickyBoardEntity(Clone)", caught);
            Assert.Equal(new[] { "9" }, CountDowns(caught));
            Assert.DoesNotContain("Exception", log);
        }

        [Fact]
        public void ASecondUseStacksItsTimeOnTheRunningCountdown()
        {
            // With one more stored, two uses leave 0, so the saved count starts at one.
            player.Saved(() => GameData.AddPropCount(PropEnum.BombBall, 1));
            player.Launch();
            player.Send(StartLevel1 + ";click PropBombBall;wait 2;click PropBombBall");
            string stacked = player.Screen();
            player.Send("wait 8.5");
            string later = player.Screen();
            player.Quit();

            // 8 s left plus 10 s: one countdown from 18, and the bomb outlives its first 10 s.
            Assert.Equal(new[] { "18" }, CountDowns(stacked));
            // 18 - 8.5 = 9.5 seconds left, shown as 9; 10.5 s after the first use the bomb is
            // still present.
            Assert.Equal(new[] { "9" }, CountDowns(later));
            Assert.Contains("BallBomb(Clone)", later);
            Assert.Equal(0, player.Read(() => GameData.GetPropCount(PropEnum.BombBall)));
        }

        [Fact]
        public void AnEmptyPropButtonOnlyShowsAToast()
        {
            // Takes the saved count down so that the button starts empty.
            player.Saved(() => GameData.AddPropCount(PropEnum.MachineGun, -1));
            // A single run ending in a screen command puts the dump in the log, which must show no
            // countdown and no gun.
            string log = player.Run(StartLevel1 + ";click PropMachineGun;wait 0.5;screen");

            Assert.Contains("\"Sorry, you have no more of that prop.\"", log);
            Assert.Empty(CountDowns(log));
            Assert.DoesNotContain("\nMachineGun (", log);
            Assert.Equal(0, player.Read(() => GameData.GetPropCount(PropEnum.MachineGun)));
        }

        public void Dispose() => player.Dispose();
    }
}
