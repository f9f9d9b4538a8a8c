using System;
using System.Text.RegularExpressions;
using App.Scripts.Custom.Common.Data;
using Xunit;

namespace Tests
{
    /// <summary>The continue popup after a missed ball, and the pause popup.</summary>
    public class ContinueTests : IDisposable
    {
        private const string MissTheBall = "wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2;click UIFireBall;wait 20";

        private readonly Player player = new Player();

        private static string Last(string log) => log.Substring(log.LastIndexOf("--- screen", StringComparison.Ordinal));

        private static bool HasBall(string screen) => Regex.IsMatch(screen, @"Entity Group - Ball [^\n]*\n\s+Ball\w+\(Clone\)");

        [Fact]
        public void TwoGemsBringTheBallBack()
        {
            string screen = Last(player.Run(MissTheBall + ";wait 2;click ButtonContinueGem;wait 1;screen"));

            Assert.True(HasBall(screen));
            Assert.DoesNotContain("PopupContinue", screen);
            Assert.Equal(3, player.Read(() => GameData.Gem));
        }

        [Fact]
        public void WithoutTwoGemsTheToastShowsAndThePopupStays()
        {
            player.Saved(() => GameData.Gem = 1);

            string screen = Last(player.Run(MissTheBall + ";wait 2;click ButtonContinueGem;screen"));

            Assert.Contains("\"Not enough gems!\"", screen);
            Assert.Contains("PopupContinue", screen);
            Assert.False(HasBall(screen));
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
            player.Send("wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2;click UIFireBall;wait 0.3;click ButtonPause;wait 0.5");
            string paused = player.Screen();
            player.Send("wait 1");
            string later = player.Screen();
            player.Send("click ButtonResume;wait 0.5");
            string resumed = player.Screen();
            player.Send("key Escape;wait 0.5");
            string back = player.Screen();
            player.Send("click ButtonExit;wait 1");
            string home = player.Screen();
            player.Quit();

            Assert.Contains("PopupPause", paused);
            Assert.Equal(BallAt(paused), BallAt(later));
            Assert.DoesNotContain("PopupPause", resumed);
            Assert.NotEqual(BallAt(later), BallAt(resumed));
            Assert.Contains("PopupPause", back);
            Assert.StartsWith("--- screen: Home", home.Substring(home.IndexOf("--- screen", StringComparison.Ordinal)));
        }

        private static string BallAt(string screen) =>
            Regex.Match(screen, @"Entity Group - Ball [^\n]*\n\s+(Ball\w+\(Clone\) \([^)]*\))").Groups[1].Value;

        public void Dispose() => player.Dispose();
    }
}
