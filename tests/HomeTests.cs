/*
 * Tests of the Home scene and the way into a level, each driven through a Player that launches a
 * fresh game process, sends it semicolon-separated device commands and returns what the game
 * printed. Assertions run on that screen text, using literal counts and regexes that tie a stage
 * label to the Number line printed directly under it. Some tests write the save with Player.Saved
 * before launching, and read it back with Player.Read after the game quits. The last test needs no
 * process and parses one level data row directly.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using App.Scripts.Custom;
using App.Scripts.Custom.Common.Data;
using Xunit;

namespace Tests
{
    /// <summary>Boot, Home and the way to Play, as a player does it.</summary>
    public class HomeTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own Player and
        /// its own save folder.
        /// </summary>
        private readonly Player player = new Player();

        /// <summary>
        /// The part is escaped, so a dot or bracket in a clone name matches only itself.
        /// </summary>
        private static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void BootOpensHomeWithOneButtonALevel()
        {
            string screen = player.Run("wait 1;click ButtonLevelMode;screen");

            Assert.Contains("[Scene] Home", screen);
            Assert.DoesNotContain("Exception", screen);
            // Three level buttons are expected on Home with an empty save.
            Assert.Equal(3, Count(screen, "UILevelButton(Clone)"));
            // The pattern only matches when the Number line directly follows the StageCurrent
            // line, so exactly one current stage must show "1".
            Assert.Single(Regex.Matches(screen, "StageCurrent[^\n]*\n\\s*Number[^\n]*\"1\""));
            // The character class [23] accepts "2" or "3", so the two locked stages are counted
            // together.
            Assert.Equal(2, Regex.Matches(screen, "StageUnlock[^\n]*\n\\s*Number[^\n]*\"[23]\"").Count);
        }

        [Fact]
        public void ConfirmingALevelSpendsEnergyAndGoesThroughLoadingToPlay()
        {
            // The 0.72 s wait catches the Loading scene at 100%. The further 2 s lets it reach
            // Play before the second screen.
            string log = player.Run("wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 0.72;screen;wait 2;screen");

            Assert.Contains("[Scene] Loading", log);
            Assert.Contains("TextProgress (0.00, -3.00) \"100%\"", log);
            // Only the text after the last Play screen header is searched, so an earlier screen
            // cannot satisfy the ScoreBar check. If no such header exists, LastIndexOf gives -1
            // and Substring throws.
            string play = log.Substring(log.LastIndexOf("--- screen: Play", StringComparison.Ordinal));
            Assert.Contains("ScoreBar", play);
            Assert.DoesNotContain("InfiniteBar", play);
            // Read runs after Run has quit, so the value comes from what the game saved.
            Assert.Equal(8, player.Read(() => GameData.Energy));
        }

        [Fact]
        public void ConfirmingWithoutEnergyShowsTheToastAndStaysHome()
        {
            // The save starts with 1 energy, and the test expects that to be too little to start
            // level 1.
            player.Saved(() => GameData.Energy = 1);

            string screen = player.Run("wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 1;screen");

            Assert.Contains("\"Not enough energy!\"", screen);
            Assert.DoesNotContain("[Scene] Loading", screen);
            Assert.Equal(1, player.Read(() => GameData.Energy));
        }

        [Fact]
        public void AClearedLevelShowsItsStarsAndOpensTheNext()
        {
            player.Saved(() =>
            {
                GameData.InitLevel();
                // Level 1 is recorded as cleared with 2 stars before launch.
                GameData.FinishLevel(1, 2);
            });

            string screen = player.Run("wait 1;click ButtonLevelMode;screen");

            // Takes the StageComplete line and the four lines under it; the cleared stage's "1"
            // must appear in that block.
            var complete = Regex.Match(screen, "StageComplete[^\n]*\n(\\s+[^\n]*\n){4}").Value;
            Assert.Contains("\"1\"", complete);
            Assert.Single(Regex.Matches(screen, "StageCurrent[^\n]*\n\\s*Number[^\n]*\"2\""));
            Assert.Single(Regex.Matches(screen, "StageUnlock[^\n]*\n\\s*Number[^\n]*\"3\""));
            Assert.Equal(2, player.Read(() => GameData.CountLevelStar(1)));
        }

        [Fact]
        public void AClickOnALockedLevelOnlyShowsTheToast()
        {
            string screen = player.Run("wait 1;click ButtonLevelMode;click UILevelButton(Clone) 2;screen");

            Assert.Contains("\"This stage is still locked.\"", screen);
            // No "Stage 2" text means the confirm popup never opened for the locked stage.
            Assert.DoesNotContain("Stage 2", screen);
        }

        [Fact]
        public void TheInfinitePanelListsTheStagesWithTheirBestScores()
        {
            player.Saved(() => GameData.SetBestInfiniteModeScore(2, 1234));

            string screen = player.Run("wait 1;click ButtonInfiniteMode;screen");

            Assert.Equal(3, Count(screen, "UIInfiniteLevelButton(Clone)"));
            Assert.Contains("\"1234\"", screen);
        }

        [Fact]
        public void ALevelRowReadsItsNumberAndFile()
        {
            var row = new DRLevel();

            // The row starts with a tab, so its first column is empty; the null second argument is
            // passed straight through.
            Assert.True(row.ParseDataRow("\t7\tLevel 7\t7\tAssets/App/Data/Level/Binary/level_007.bytes", null));

            Assert.Equal(7, row.Id);
            Assert.Equal(7, row.Number);
            Assert.Equal("Assets/App/Data/Level/Binary/level_007.bytes", row.FilePath);
        }

        public void Dispose() => player.Dispose();
    }
}
