/*
 * Each test runs one script through the per-test Player, sometimes after seeding saved data with
 * Saved, then checks the text screen dumps and reads GameData back. Open opens the ball skin shop.
 * StartLevel1 closes it and starts level 1, so a chosen skin or upgraded stat shows in play. Last
 * cuts a log down to its final dump.
 */
using System;
using System.Text.RegularExpressions;
using App.Scripts.Custom.Common.Data;
using Xunit;

namespace Tests
{
    /// <summary>The Home skin shop: the panel, buying, selecting and upgrading skins.</summary>
    public class ShopTests : IDisposable
    {
        private const string Open = "wait 1;click ButtonBallSkin;wait 0.5";
        private const string StartLevel1 = "click ButtonClose;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2";

        private readonly Player player = new Player();

        private static string Last(string log) => log.Substring(log.LastIndexOf("--- screen", StringComparison.Ordinal));

        [Fact]
        public void BuyingACoinSkinTakesTheCoinsAndUnlocksIt()
        {
            player.Saved(() => GameData.Coin = 1500);
            string log = player.Run(Open + ";screen;click ButtonCost 1;click ButtonOK;wait 0.5;screen");

            // Everything before the last dump is the first dump, which holds 27 ball items; the
            // last dump shows 7 board items.
            Assert.Equal(27, Regex.Matches(log.Substring(0, log.LastIndexOf("--- screen", StringComparison.Ordinal)), @"BallItem\(Clone\)").Count);
            Assert.Equal(7, Regex.Matches(Last(log), @"BoardItem\(Clone\)").Count);
            // 1500 - 300 shows the first cost skin took 1200 coins.
            Assert.Contains("TextCoin (-2.00, 9.00) \"300\"", Last(log));
            Assert.Equal(300, player.Read(() => GameData.Coin));
            Assert.True(player.Read(() => GameData.IsBallUnlock(2)));
            Assert.DoesNotContain("Exception", log);
        }

        [Fact]
        public void TooDearSkinsShowTheToastAndThreeVideosUnlockAnAdSkin()
        {
            // These are three separate runs from the default save, which holds 500 coins and 5
            // gems, as the later check shows.
            string coin = player.Run(Open + ";click ButtonCost 1;screen");
            string gem = player.Run(Open + ";click ButtonCost 2;screen");
            // The screen command comes after two videos, so Last(ads) is that dump, and the third
            // video shows only in the saved unlock.
            string ads = player.Run(Open + ";click ButtonAds 1;wait 1;click ButtonAds 1;wait 1;screen;click ButtonAds 1;wait 1");

            Assert.Contains("\"Not enough coins!\"", Last(coin));
            Assert.Contains("\"Not enough gems!\"", Last(gem));
            Assert.Contains("1/3", Last(ads));
            Assert.Equal((500, 5), player.Read(() => (GameData.Coin, GameData.Gem)));
            Assert.False(player.Read(() => GameData.IsBallUnlock(2) || GameData.IsBallUnlock(3)));
            Assert.True(player.Read(() => GameData.IsBallUnlock(4)));
        }

        [Fact]
        public void ASelectedSkinIsTheBallOfTheNextLevel()
        {
            player.Saved(() => GameData.UnlockBall(8));
            string log = player.Run(Open + ";click ButtonInfo 8;click ButtonSelect;wait 0.5;" + StartLevel1 + ";screen");

            Assert.Equal(8, player.Read(() => GameData.SelectBallId));
            Assert.Contains("BallDynamite(Clone)", Last(log));
            Assert.DoesNotContain("BallBasic(Clone)", Last(log));
        }

        [Fact]
        public void AnUpgradeRaisesTheStatTakesTheCoinsAndTheBallDealsIt()
        {
            player.Saved(() => GameData.Coin = 1000);
            // 1000 - 500 left on screen puts one upgrade at 500 coins; the call command prints the
            // damage of the fired ball.
            string log = player.Run(Open + ";click ButtonInfo 1;click ButtonStatAdd 1;screen;click ButtonClose 2;" + StartLevel1 + ";click UIFireBall;wait 0.5;call BallBasic(Clone) get_Damage");

            Assert.Matches(@"StatDamage [^\n]*\n\s+TextStat [^\n]*""2""", log);
            Assert.Contains("TextCoin (-2.00, 9.00) \"500\"", Last(log));
            // What the ball of the next level deals a hit.
            Assert.Matches(@"\[Scene\] Play[\s\S]*\n2\r?\n", log);
            Assert.DoesNotContain("Exception", log);
        }

        [Fact]
        public void AnUpgradeNeedsTheCoinsAndStopsAtTheLimit()
        {
            // One coin short of the 500 an upgrade costs here.
            player.Saved(() => GameData.Coin = 499);
            string poor = player.Run(Open + ";click ButtonInfo 1;click ButtonStatAdd 1;screen");
            player.Saved(() =>
            {
                GameData.Coin = 5000;
                ES3.Save("BallStat_1_Damage", 9f);
            });
            // The first click raises damage from 9 to 10 for 500 coins, taking 5000 to 4500; the
            // second click is refused at 10.
            string max = player.Run(Open + ";click ButtonInfo 1;click ButtonStatAdd 1;click ButtonStatAdd 1;screen");

            Assert.Contains("\"Not enough coins to upgrade!\"", Last(poor));
            Assert.Matches(@"StatDamage [^\n]*\n\s+TextStat [^\n]*""10""", Last(max));
            Assert.Contains("\"Already at the highest level.\"", Last(max));
            Assert.Equal(4500, player.Read(() => GameData.Coin));
        }

        public void Dispose() => player.Dispose();
    }
}
