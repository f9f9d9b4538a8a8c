/*
 * Covers rewarded videos, each test with its own Player, disposed after the test. With zero
 * energy, a video started from level 1's confirm popup loads the Play scene and energy stays at 0.
 * With the ANYTHINK_FAIL variable set, one run checks the two ad toasts, that no scene loads, and
 * that no energy or ad skin is granted. A second run of the same test then misses the ball and
 * checks that a continue by ad brings no ball back and leaves the gems at 5.
 */
using System;
using App.Scripts.Custom.Common.Data;
using Xunit;

namespace Tests
{
    /// <summary>Rewarded videos that pay for a level without energy and for ad skins, and what a failed ad gives.</summary>
    public class AdTests : IDisposable
    {
        /// <summary>
        /// Goes from Home to level 1's confirm popup; each caller appends the button it presses
        /// there.
        /// </summary>
        private const string ConfirmLevel1 = "wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1";

        private readonly Player player = new Player();

        /// <summary>
        /// Keeps the log from its last "--- screen" marker on, so asserts see only the final
        /// screen; with no marker, LastIndexOf gives -1 and Substring throws.
        /// </summary>
        private static string Last(string log) => log.Substring(log.LastIndexOf("--- screen", StringComparison.Ordinal));

        [Fact]
        public void AVideoOpensALevelWithoutEnergy()
        {
            player.Saved(() => GameData.Energy = 0);

            string log = player.Run(ConfirmLevel1 + ";click ButtonAd;wait 3;screen");

            Assert.Contains("ATRewardedVideo.showAd", log);
            Assert.Contains("[Scene] Loading", log);
            Assert.StartsWith("--- screen: Play", Last(log));
            // Energy still 0 after the Play scene loaded: the video paid for the level in place of
            // energy.
            Assert.Equal(0, player.Read(() => GameData.Energy));
        }

        [Fact]
        public void WhenAdsFailToLoadTheToastsShowAndNothingIsGranted()
        {
            // Set before Launch, so the whole run has it; the asserts below expect every ad in
            // this test to fail.
            player.Variables["ANYTHINK_FAIL"] = "1";
            player.Saved(() => GameData.Energy = 0);

            player.Launch();
            player.Send(ConfirmLevel1 + ";click ButtonAd");
            // Read straight after the click, before any wait, to catch the first toast; the second
            // one is read 1 s later.
            string notReady = player.Screen();
            player.Send("wait 1");
            string failed = player.Screen();
            player.Send("wait 2;click ButtonClose;click ButtonClose;click ButtonBallSkin;wait 0.5;click ButtonAds 1;wait 2");
            string skins = player.Screen();
            string log = player.Quit();
            // Read after Quit and before Saved puts energy back to 10 for the second run, so the
            // value is the one the failed ads left.
            int energy = player.Read(() => GameData.Energy);
            player.Saved(() => GameData.Energy = 10);
            // A second run with energy: starts level 1, fires, waits 22 s so the ball is missed,
            // then asks for a continue by ad.
            string play = player.Run(ConfirmLevel1 + ";click Button;wait 2;click UIFireBall;wait 22;click ButtonContinueAd;wait 1;screen");

            Assert.Contains("TextToast (0.00, 0.00) \"The reward video is not ready yet.\"", notReady);
            Assert.Contains("TextToast (0.00, 0.00) \"The ad failed to load.\"", failed);
            Assert.DoesNotContain("[Scene] Loading", log);
            Assert.Equal(0, energy);
            Assert.Contains("3/3", skins);
            Assert.False(player.Read(() => GameData.IsBallUnlock(4)));
            Assert.Contains("PopupContinue", Last(play));
            // No ball line under the ball group on the last screen: the failed ad did not bring
            // the ball back.
            Assert.DoesNotMatch(@"Entity Group - Ball [^\n]*\n\s+Ball\w+\(Clone\)", Last(play));
            Assert.Equal(5, player.Read(() => GameData.Gem));
            Assert.DoesNotContain("Exception", log + play);
        }

        public void Dispose() => player.Dispose();
    }
}
