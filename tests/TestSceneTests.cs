/*
 * Runs scripts in the Test scene through Player.Run's second argument and checks what its dumps
 * and printed lines show.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>The developers' test scene.</summary>
    public class TestSceneTests
    {
        [Fact]
        public void TheTestPaddleFollowsTheFingerIsPushedDownAndPopsBack()
        {
            using var player = new Player();
            // Presses at (0, -3), drags to (1, -3.3) and dumps while held, then releases, waits
            // and dumps again.
            string log = player.Run("down 0 -3;move 1 -3.3;wait 0.3;screen;up 1 -3.3;wait 1;screen", "Test");

            var at = Regex.Matches(log, @"TestMove \((-?[\d.]+), (-?[\d.]+)\)");
            Assert.Equal(2, at.Count);
            Assert.True(float.Parse(at[0].Groups[1].Value) > 0.9f);
            // Pushed 0.2 below its own height, then back to it.
            Assert.Equal("-3.20", at[0].Groups[2].Value);
            Assert.Equal("-3.00", at[1].Groups[2].Value);
        }

        [Fact]
        public void AClickPrintsTheThreeTermsInTheLanguageSetByItsI2Name()
        {
            using var player = new Player();
            string log = player.Run("tap 0 0;call TestLocalization SetLanguage \"Chinese (Simplified)\";tap 0 0;call TestLocalization SetLanguage Klingon;tap 0 0", "Test");

            // English comes first, then the Chinese terms; setting Klingon leaves Chinese in
            // place, so the last tap prints Chinese again.
            Assert.Matches("\nHello\n[^\n]+\n[^\n]+\n(dir=[^\n]*\n)*你好\n关闭\n请稍候……\n(dir=[^\n]*\n)*你好\n", log);
        }
    }
}
