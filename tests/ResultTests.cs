using System;
using App.Scripts.Custom.Common.Data;
using Xunit;

namespace Tests
{
    /// <summary>The result screen after a level: stars, score, rewards, and the way back to Home.</summary>
    public class ResultTests
    {
        private const string StartLevel1 = "wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2;click UIFireBall";

        private static string Last(string log) => log.Substring(log.LastIndexOf("--- screen", StringComparison.Ordinal));

        /// <summary>Clears level 1, claims with the button, and gives the coins gained and the result screen.</summary>
        private static (int coins, string result, string home) ClearAndClaim(string button)
        {
            using var player = new Player();
            player.Launch();
            player.Send(StartLevel1);
            player.FollowBall("screen: Result", 120);
            player.Send("wait 4");
            string result = player.Screen();
            player.Send($"click {button};wait 2");
            string home = player.Screen();
            player.Quit();
            return (player.Read(() => GameData.Coin) - 500, result, home);
        }

        [Fact]
        public void AClearedLevelShowsItsStarsAndTheVideoDoublesTheCoins()
        {
            var once = ClearAndClaim("ButtonClaim");
            var twice = ClearAndClaim("ButtonClaimX2");

            Assert.Contains("RibbonClear", once.result);
            Assert.DoesNotContain("RibbonFail", once.result);
            Assert.True(once.coins > 0);
            Assert.Equal(2 * once.coins, twice.coins);
            Assert.StartsWith("--- screen: Home", Last(once.home));
            Assert.Contains("PanelLevelMode", once.home);
        }

        [Fact]
        public void AFailedLevelShowsTheFailRibbonAndReturnsHome()
        {
            using var player = new Player();
            string log = player.Run(StartLevel1 + ";wait 20;click ButtonNoThanks;wait 3;screen;click ButtonReturn;wait 2;screen");

            string result = log.Substring(log.IndexOf("--- screen: Result", StringComparison.Ordinal));
            Assert.Contains("RibbonFail", result);
            Assert.DoesNotContain("ButtonClaim", result.Substring(0, result.IndexOf("--- end", StringComparison.Ordinal)));
            Assert.Contains("PanelLevelMode", Last(log));
            Assert.DoesNotContain("Exception", log);
            Assert.Equal(0, player.Read(() => GameData.CountLevelStar(1)));
            Assert.False(player.Read(() => GameData.HasLevel(2)));
        }
    }
}
