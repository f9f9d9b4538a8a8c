/*
 * Plays level 1 from Home through the Player helper. One test follows the ball with the paddle
 * until the Result scene, then checks the criteria, the layout of bricks, health labels and star
 * marks, and the stars written to the save. Another test fires the instant the fire button
 * appears, and a third leaves the ball alone until the continue popup opens. StartLevel1 is the
 * shared command string that brings a test from boot to a running level.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using App.Scripts.Custom.Common.Data;
using Xunit;

namespace Tests
{
    /// <summary>Level mode: a level played from Home to its end.</summary>
    public class LevelTests : IDisposable
    {
        private const string StartLevel1 = "wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2";

        private readonly Player player = new Player();

        /// <summary>
        /// Collects the quoted integers after a name with an optional single trailing digit. For
        /// example, TextCriteria1 (x, y) "103" gives 103.
        /// </summary>
        private static int[] Numbers(string screen, string name) =>
            Regex.Matches(screen, name + @"\d? \([^)]*\) ""(\d+)""").Select(m => int.Parse(m.Groups[1].Value)).ToArray();

        [Fact]
        public void FollowingTheBallClearsLevel1AndSavesItsStars()
        {
            player.Launch();
            player.Send(StartLevel1);
            // The start screen is taken before firing, so the brick count and positions are from
            // the untouched layout.
            string start = player.Screen();
            player.Send("click UIFireBall;wait 1");
            // FollowBall returns the whole log since Launch, so the start screen is part of it.
            string log = player.FollowBall("[Scene] Result", 120);
            player.Quit();

            Assert.Equal(9, Regex.Matches(start, @"Rect\(Clone\)").Count);
            Assert.Contains("[Scene] Result", log);
            Assert.DoesNotContain("Exception", log);
            // The score rule: per brick 10 and its hp, raised by 1.2 and 1.3, then 1.4 and 1.6.
            Assert.Equal(new[] { 103, 124, 146 }, Numbers(start, "TextCriteria"));
            // Each brick's health label (the metal one has none) sits on it (the moving one a frame behind), and the star marks stand along the
            // bar in the order of their criteria.
            var bricks = Player.Points(start, @"Rect\(Clone\)");
            var labels = Player.Points(start, "TextHealth");
            // Exactly one brick has no health label.
            Assert.Equal(bricks.Length - 1, labels.Length);
            // Every label must lie within 0.1 of some brick on both axes.
            Assert.All(labels, l => Assert.Contains(bricks, b => Math.Abs(b.x - l.x) < 0.1f && Math.Abs(b.y - l.y) < 0.1f));
            float[] marks = Player.Points(start, @"Star\d").Select(p => p.x).ToArray();
            Assert.Equal(3, marks.Distinct().Count());
            // The three mark x values must already be in ascending order.
            Assert.Equal(marks.OrderBy(x => x), marks);
            int score = Numbers(log, "TextScore").Last();
            Assert.True(score > 0);
            int stars = player.Read(() => GameData.CountLevelStar(1));
            // Score 130 passes 124 but not 146, so 2 stars are expected.
            Assert.Equal(score > 146 ? 3 : score > 124 ? 2 : 1, stars);
            Assert.True(player.Read(() => GameData.HasLevel(2)));
        }

        [Fact]
        public void AFireTappedAsSoonAsTheButtonShowsLaunchesTheBall()
        {
            player.Launch();
            player.Send("wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button");
            // Polls frame by frame, at most 600 frames, until the fire button is on screen.
            player.Until("UIFireBall");
            player.Send("click UIFireBall;wait 0.5");
            string screen = player.Screen();
            string log = player.Quit();

            Assert.DoesNotContain("Exception", log);
            // Single throws unless exactly one basic ball exists, and that ball must have left the
            // paddle's height.
            Assert.True(Player.Points(screen, @"BallBasic\(Clone\)").Single().y > -2f);
        }

        [Fact]
        public void ABallMissedByThePaddleOpensTheContinuePopup()
        {
            // The ball is fired and the paddle is never moved for 20 s.
            string log = player.Run(StartLevel1 + ";click UIFireBall;wait 20;screen");

            Assert.Contains("PopupContinue", log.Substring(log.LastIndexOf("--- screen", StringComparison.Ordinal)));
            Assert.DoesNotContain("Exception", log);
            // A missed ball must not unlock level 2.
            Assert.False(player.Read(() => GameData.HasLevel(2)));
        }

        public void Dispose() => player.Dispose();
    }
}
