/*
 * Covers the continue popup that appears after a missed ball, as well as the pause popup. Saved
 * sets GameData before a run and Read checks it afterwards: gems spent on a continue, gems kept
 * when short or paid by ad, and the chosen ball and board. The helpers slice the screen dumps
 * between "--- screen" markers and match the ball line under the "Entity Group - Ball" header.
 * They tell whether a ball is in play and where it is. The long streak test drives the paddle away
 * from the ball frame by frame until the popup shows.
 */
using System;
using System.Text.RegularExpressions;
using App.Scripts.Custom.Common.Data;
using Xunit;

namespace Tests
{
    /// <summary>The continue popup after a missed ball, and the pause popup.</summary>
    public class ContinueTests : IDisposable
    {
        /// <summary>
        /// Starts level 1, fires and then waits 20 s with the paddle untouched, so the ball is
        /// missed and the continue popup is up.
        /// </summary>
        private const string MissTheBall = "wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2;click UIFireBall;wait 20";

        private readonly Player player = new Player();

        private static string Last(string log) => log.Substring(log.LastIndexOf("--- screen", StringComparison.Ordinal));

        /// <summary>
        /// True only when a Ball…(Clone) line comes right after the ball group's header line, so a
        /// live ball entity is on screen.
        /// </summary>
        private static bool HasBall(string screen) => Regex.IsMatch(screen, @"Entity Group - Ball [^\n]*\n\s+Ball\w+\(Clone\)");

        [Fact]
        public void TwoGemsBringTheBallBack()
        {
            string screen = Last(player.Run(MissTheBall + ";wait 2;click ButtonContinueGem;wait 1;screen"));

            Assert.True(HasBall(screen));
            Assert.DoesNotContain("PopupContinue", screen);
            // 5 − 2 = 3; 5 is the count that the ad continue below leaves unchanged.
            Assert.Equal(3, player.Read(() => GameData.Gem));
        }

        /// <summary>The dynamite ball back after a continue, and the lightning board in a second round, each carry one effect.</summary>
        [Fact]
        public void ABallOrBoardShownAgainCarriesItsEffectOnce()
        {
            player.Saved(() =>
            {
                GameData.SelectBallId = 8;
                GameData.SelectBoardId = 7;
            });
            string log = player.Run(MissTheBall + ";wait 2;click ButtonContinueGem;wait 1;screen;click ButtonPause;click ButtonExit;wait 1;" +
                "click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2;screen");
            // screens[0] is the log before the first dump, screens[1] runs from the dump after the
            // continue to the next one, and screens[2] is the second round.
            string[] screens = log.Split("--- screen");

            // Assert.Single needs exactly one match, so an effect added a second time when the
            // ball comes back fails here.
            Assert.Single(Regex.Matches(screens[1], @"FxBallDynamite\(Clone\)"));
            Assert.Single(Regex.Matches(screens[2], @"BrickLightning\(Clone\)"));
        }

        [Fact]
        public void WithoutTwoGemsTheToastShowsAndThePopupStays()
        {
            player.Saved(() => GameData.Gem = 1);

            // No wait after the click: the toast is read on the very next screen.
            string screen = Last(player.Run(MissTheBall + ";wait 2;click ButtonContinueGem;screen"));

            Assert.Contains("\"Not enough gems!\"", screen);
            Assert.Contains("PopupContinue", screen);
            Assert.False(HasBall(screen));
            // Still 1 gem: nothing is taken when there are fewer than two.
            Assert.Equal(1, player.Read(() => GameData.Gem));
        }

        [Fact]
        public void ARewardedVideoBringsTheBallBack()
        {
            string log = player.Run(MissTheBall + ";wait 2;click ButtonContinueAd;wait 1;screen");

            Assert.Contains("ATRewardedVideo.showAd", log);
            Assert.True(HasBall(Last(log)));
            Assert.Equal(5, player.Read(() => GameData.Gem));
        }

        [Fact]
        public void PauseStopsThePlayAndResumeGoesOn()
        {
            player.Launch();
            // The pause comes 0.3 s after firing, while the ball is moving.
            player.Send("wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2;click UIFireBall;wait 0.3;click ButtonPause;wait 0.5");
            string paused = player.Screen();
            player.Send("wait 1");
            string later = player.Screen();
            player.Send("click ButtonResume;wait 0.5");
            string resumed = player.Screen();
            // Escape during play opens the pause popup again.
            player.Send("key Escape;wait 0.5");
            string back = player.Screen();
            player.Send("click ButtonExit;wait 1");
            string home = player.Screen();
            player.Quit();

            Assert.Contains("PopupPause", paused);
            // Equal ball text 1 s apart shows the ball frozen while paused; after Resume it must
            // differ.
            Assert.Equal(BallAt(paused), BallAt(later));
            Assert.DoesNotContain("PopupPause", resumed);
            Assert.NotEqual(BallAt(later), BallAt(resumed));
            Assert.Contains("PopupPause", back);
            // The first "--- screen" marker of this screen text must be Home's.
            Assert.StartsWith("--- screen: Home", home.Substring(home.IndexOf("--- screen", StringComparison.Ordinal)));
            // Home shows the coins and gems bar that the Play scene hid.
            Assert.Contains("UIWealth", home);
        }

        [Fact]
        public void ARoundLostDuringAHitStreakGoesOnToResultAndHome()
        {
            player.Saved(() => GameData.FinishLevel(1, 3));
            player.Launch();
            // Level 2's first shot sets off long streaks of hits; the paddle kept away from the ball lets it fall
            // while one runs (its 2 s timer stops with the game under the continue popup).
            player.Send("wait 1;click ButtonLevelMode;click UILevelButton(Clone) 2;click Button;wait 2;click UIFireBall;down 0 -3.2");
            // Starts empty, so the first pass sends only a wait.
            string lost = "";
            // At most 300 steps of 0.1 s, that is 30 s, stopping as soon as the popup shows.
            for (int i = 0; i < 300 && !lost.Contains("PopupContinue"); i++)
            {
                Match ball = Regex.Match(lost, @"Entity Group - Ball [^\n]*\n\s+\w+\(Clone\) \((-?[\d.]+)");
                // Moves the paddle to the side away from the ball at y −3.2: x 3 when the ball's x
                // is negative, −3 otherwise, so the ball falls past it.
                player.Send((ball.Success ? $"move {(ball.Groups[1].Value.StartsWith("-") ? 3 : -3)} -3.2;" : "") + "wait 0.1");
                lost = player.Screen();
            }
            // No Thanks turns down the continue, then Return on the result screen goes back Home.
            player.Send("click ButtonNoThanks;wait 3;click ButtonReturn;wait 2");
            string home = player.Screen();
            player.Quit();

            Assert.Contains("PopupContinue", lost);
            Assert.StartsWith("--- screen: Home", home.Substring(home.IndexOf("--- screen", StringComparison.Ordinal)));
            Assert.DoesNotContain("Exception", home);
        }

        /// <summary>
        /// The ball's name and "(x, y)" text; empty when no ball is shown, so two screens without a
        /// ball compare equal.
        /// </summary>
        private static string BallAt(string screen) =>
            Regex.Match(screen, @"Entity Group - Ball [^\n]*\n\s+(Ball\w+\(Clone\) \([^)]*\))").Groups[1].Value;

        public void Dispose() => player.Dispose();
    }
}
