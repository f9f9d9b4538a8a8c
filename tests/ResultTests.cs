using System;
using System.Linq;
using System.Text.RegularExpressions;
using App.Scripts.Custom.Common.Data;
using Xunit;

namespace Tests
{
    /// <summary>The result screen after a level: stars, score, rewards, and the way back to Home.</summary>
    public class ResultTests
    {
        private const string StartLevel1 = "wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2;click UIFireBall";

        private static string Last(string log) => log.Substring(log.LastIndexOf("--- screen", StringComparison.Ordinal));

        private static int Number(string screen, string name) => int.Parse(Regex.Match(screen, name + @" \([^)]*\) ""\+?(\d+)").Groups[1].Value);

        /// <summary>
        /// The reward rule of the shipped config for one clear: 0.01 exp and 0.02 coins a point, 5 exp and 10 coins a
        /// lucky bonus, 20 exp and 50 coins for the clear, 10 exp and 20 coins a play. The lucky bonuses are read back
        /// from the exp shown.
        /// </summary>
        private static (int exp, int coins) Rule(string result)
        {
            int score = Number(result, "TextScore");
            int lucky = (Number(result, "TextDeltaExp") - (int)(0.01f * score + 30f)) / 5;
            return ((int)(0.01f * score + 5f * lucky + 20f + 10f), (int)(0.02f * score + 10f * lucky + 50f + 20f));
        }

        /// <summary>
        /// Clears level 1 (a new best) with 90 exp saved, claims with the button as soon as it shows; gives the coins
        /// gained and the screens.
        /// </summary>
        private static (int coins, string result, string home, int level, float exp) ClearAndClaim(string button)
        {
            using var player = new Player();
            player.Saved(() => GameData.PlayerExp = 90);
            player.Launch();
            player.Send(StartLevel1);
            player.FollowBall("screen: Result", 120);
            string result = player.Until(button);
            player.Send($"click {button};wait 2;click ButtonClose");
            string home = player.Screen();
            player.Quit();
            return (player.Read(() => GameData.Coin) - 500, result, Last(home), player.Read(() => GameData.PlayerLevel), player.Read(() => GameData.PlayerExp));
        }

        [Fact]
        public void AClearedLevelGivesItsRewardsAndTheVideoDoublesThem()
        {
            var once = ClearAndClaim("ButtonClaim");
            var twice = ClearAndClaim("ButtonClaimX2");

            Assert.Contains("RibbonClear", once.result);
            Assert.Equal(3, Regex.Matches(once.result, @"\n\s+Star ").Count);
            int exp = Number(once.result, "TextDeltaExp");
            var rule = Rule(once.result);
            Assert.Equal(exp, rule.exp);
            Assert.Equal(once.coins, rule.coins);
            Assert.Equal(2 * once.coins, twice.coins);
            Assert.Equal(2, once.level);
            Assert.Equal(90 + exp - 100, once.exp);
            Assert.StartsWith("--- screen: Home", once.home);
            Assert.Equal(500 + once.coins, int.Parse(Regex.Match(once.home, @"TextCoin \([^)]*\) ""([\d,]+)""").Groups[1].Value.Replace(",", "")));
        }

        [Fact]
        public void ASecondClearedRoundInOneLaunchIsPaidForItsOwnCounts()
        {
            using var player = new Player();
            player.Launch();
            player.Send(StartLevel1);
            player.FollowBall("screen: Result", 120);
            player.Send("wait 4;click ButtonClaim;wait 2;click UILevelButton(Clone) 1;click Button;wait 2;click UIFireBall");
            player.FollowBall("screen: Result", 120);
            player.Send("wait 4");
            string result = Last(player.Screen());
            player.Quit();

            // The rule, with this round's one clear and its own lucky bonuses.
            var rule = Rule(result);
            Assert.Equal(Number(result, "TextDeltaExp"), rule.exp);
            Assert.Contains($"\"+{rule.coins}\"", result);
        }

        [Fact]
        public void AFailedLevelShowsItsScoreAndTheFailRibbonAndReturnsHome()
        {
            using var player = new Player();
            player.Launch();
            player.Send(StartLevel1);
            string play = player.FollowBall("TextScore (0.00, 8.00) \"1", 30);
            player.Send("wait 20;click ButtonNoThanks;wait 3");
            string result = Last(player.Screen());
            player.Send("click ButtonReturn;wait 2");
            string home = Last(player.Screen());
            string log = player.Quit();

            int score = Regex.Matches(play, @"TextScore \(0.00, 8.00\) ""(\d+)""").Select(m => int.Parse(m.Groups[1].Value)).Last();
            Assert.True(score > 0);
            Assert.Contains("RibbonFail", result);
            Assert.Equal(score, Number(result, "TextScore"));
            Assert.DoesNotContain("ButtonClaim", result);
            Assert.Contains("PanelLevelMode", home);
            Assert.DoesNotContain("Exception", log);
            Assert.Equal(0, player.Read(() => GameData.CountLevelStar(1)));
            Assert.False(player.Read(() => GameData.HasLevel(2)));
        }
    }
}
