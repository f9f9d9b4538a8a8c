using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Statistic;
using Xunit;

namespace Tests
{
    /// <summary>Ball and board kinds in play from the start, and the stats behind them.</summary>
    public class KindTests : IDisposable
    {
        private readonly Player player = new Player();

        /// <summary>
        /// Level 1 with that ball and board: the paddle follows the ball and pops it (pull down, let go) as it comes
        /// down; the probe runs after each pop. Gives all that the run printed.
        /// </summary>
        private string Play(int ball, int board, float seconds, string probe = "")
        {
            player.Saved(() =>
            {
                GameData.SelectBallId = ball;
                GameData.SelectBoardId = board;
            });
            player.Launch();
            player.Send("wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2;click UIFireBall;down 0 -3.2");
            var log = new StringBuilder();
            float lastY = 0f;
            for (float t = 0; t < seconds; t += 0.1f)
            {
                string screen = player.Screen();
                log.Append(screen);
                Match m = Regex.Match(screen, @"Entity Group - Ball [^\n]*\n\s+(\w+\(Clone\)) \((-?[\d.]+), (-?[\d.]+)\)");
                if (!m.Success)
                {
                    player.Send("wait 0.1");
                    continue;
                }
                string x = m.Groups[2].Value;
                float y = float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
                player.Send($"move {x} -3.2");
                if (y < lastY && y < -1.6f && y > -2.6f) player.Send($"move {x} -40;up {x} -40;down {x} -3.2;{probe.Replace("BALL", m.Groups[1].Value)}");
                lastY = y;
                player.Send("wait 0.1");
            }
            log.Append(player.Quit());
            return log.ToString();
        }

        [Theory]
        [InlineData(1, "BallBasic(Clone)")]
        [InlineData(8, "FxBallDynamiteExplosion(Clone)")]
        [InlineData(11, "FxBallLaser(Clone)")]
        [InlineData(7, "FxBallPulse(Clone)")]
        public void EachBallKindShowsItsEffect(int ball, string effect)
        {
            string log = Play(ball, 5, 20);

            Assert.Contains(effect, log);
            Assert.DoesNotContain("Exception", log);
        }

        [Theory]
        [InlineData(1, "BasicBoard(Clone)", "")]
        [InlineData(2, "FxDamageBoard(Clone)", "")]
        [InlineData(3, "FxCriticalBoard(Clone)", "")]
        [InlineData(5, "MachineGunBullet(Clone)", "")]
        [InlineData(6, "Missile(Clone)", "")]
        [InlineData(7, "FxLightningBrickLightning(Clone)", "")]
        public void EachBoardKindShowsItsEffectOnAPop(int board, string effect, string probe)
        {
            string log = Play(1, board, 12, probe);

            Assert.Contains(effect, log.Replace("\r", ""));
            Assert.DoesNotContain("Exception", log);
        }

        public void Dispose() => player.Dispose();
    }
}
