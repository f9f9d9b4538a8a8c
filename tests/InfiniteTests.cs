using System;
using System.Linq;
using System.Text.RegularExpressions;
using App.Scripts.Custom.Common.Data;
using Xunit;

namespace Tests
{
    /// <summary>The endless mode: waves of bricks, rounds, the end past the stage's most bricks, the best score.</summary>
    public class InfiniteTests : IDisposable
    {
        private readonly Player player = new Player();

        private static string Start(int stage) => $"wait 1;click ButtonInfiniteMode;click UIInfiniteLevelButton(Clone) {stage};click Button;wait 2";

        /// <summary>Each screen of the log: its time, the bricks standing, the score, the highest brick hp.</summary>
        private static (float t, int count, int score, int hp)[] Screens(string log) =>
            Regex.Split(log, "--- screen: ").Skip(1).Where(s => s.StartsWith("Play")).Select(s => (
                float.Parse(Regex.Match(s, @"t=([\d.]+)s").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture),
                Value(s, "TextCurCount"),
                Value(s, @"TextScore \(0.00, 8.00\)"),
                Regex.Matches(s, @"TextHealth \([^)]*\) ""(\d+)""").Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(0).Max())).ToArray();

        private static int Value(string screen, string name)
        {
            Match m = Regex.Match(screen, name + @"[^\n]*""(\d+)""");
            return m.Success ? int.Parse(m.Groups[1].Value) : -1;
        }

        [Fact]
        public void TheRunEndsPastTheMostBricksAndKeepsItsBestScore()
        {
            player.Launch();
            player.Send(Start(1));
            string log = player.FollowBall("PopupContinue", 500);
            player.Send("wait 1;click ButtonReturn;wait 1;click ButtonInfiniteMode");
            string home = player.Screen();
            log += player.Quit();

            var screens = Screens(log.Substring(0, log.LastIndexOf("--- screen: Home", StringComparison.Ordinal)));
            var last = screens.Last();
            Assert.Equal(41, last.count);
            Assert.Contains($"[Leaderboard] ReportScore {last.score}", log);
            Assert.Equal(last.score, player.Read(() => GameData.GetBestInfiniteModeScore(1)));
            Assert.Contains($"TextHighestScore (-1.00, 0.00) \"{last.score}\"", home);
            Assert.DoesNotContain("Exception", log);
            // Waves: round 1 adds 4 bricks, then waits 5 s.
            var counts = screens.Where(s => s.count >= 0).ToArray();
            var four = counts.Where(s => s.count == 4).ToArray();
            Assert.True(four.Last().t - four.First().t >= 4.5f);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, counts.Select(s => s.count).Distinct().Take(6));
            // Rounds: bricks come with the round as hp, and the round rises every 10 bricks destroyed.
            Assert.All(screens.Where(s => s.score < 10), s => Assert.True(s.hp <= 1));
            Assert.True(screens.Max(s => s.hp) >= 2);
        }

        [Fact]
        public void ASecondRunInTheSameProgramStartsWithEverySlotFree()
        {
            player.Launch();
            player.Send(Start(1));
            string first = player.FollowBall("PopupContinue", 500);
            player.Send("wait 1;click ButtonReturn;wait 1;" + Start(1).Substring("wait 1;".Length) + ";wait 12");
            string second = player.Screen();
            player.Quit();

            // The bricks that stood when the first run ended had their slots; the second run may use them again.
            string end = first.Substring(first.LastIndexOf("--- screen: Play", StringComparison.Ordinal));
            var taken = Bricks(end);
            // 41 ended it; a blast still running may take one more in that frame.
            Assert.InRange(taken.Length, 40, 41);
            Assert.Contains(Bricks(second), taken.Contains);
            Assert.DoesNotContain("Exception", first + second);
        }

        private static string[] Bricks(string screen) => Regex.Matches(screen, @"Rect\(Clone\) (\([^)]*\))").Select(m => m.Groups[1].Value).ToArray();

        public void Dispose() => player.Dispose();
    }
}
