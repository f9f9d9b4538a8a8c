/*
 * Covers equipment pieces: using them in level 1, catching one dropped in infinite mode, the six
 * slots, the refusals and what each pair does in play. Own sets the counts through Saved before
 * Launch. The test then sends clicks and reads the screen dumps, where Slots gives the six slot
 * sprites and Stat the text shown for one stat. PlayPopping drives the paddle frame by frame so
 * that each return is a pop, which the pair abilities need. The player field is reassigned by the
 * steering test, which runs two games and compares the ball's paths.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Statistic;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Equipment: the pieces used or caught in play, the six slots and the fifteen merges of a pair.</summary>
    public class EquipTests : IDisposable
    {
        /// <summary>
        /// Level 1 started but the ball not fired, so pieces can be used first.
        /// </summary>
        private const string StartLevel1 = "wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2";

        /// <summary>
        /// Not readonly, because Path in the steering test swaps in a fresh Player for each run.
        /// </summary>
        private Player player = new Player();

        /// <summary>
        /// For each EquipImageN, group 2 is the bracketed sprite of its child Image, or "" when the
        /// slot is empty; six empty slots give ",,,,,".
        /// </summary>
        private static string Slots(string screen) =>
            string.Join(",", Regex.Matches(screen, @"EquipImage\d [^\n]*\n\s+Image \([^)]*\)( \[(\w+)\])?").Select(m => m.Groups[2].Value));

        /// <summary>
        /// The quoted text of the Text child under Text_{name}, or "" when it shows no quoted text,
        /// since that group is optional.
        /// </summary>
        private static string Stat(string screen, string name) => Regex.Match(screen, $@"Text_{name} [^\n]*\n\s+Text [^\n""]*(""([^""]*)"")?").Groups[2].Value;

        private void Own(int count) => player.Saved(() =>
        {
            // Adds count − 1 to every stat but None. Each stat starts at 1, because one use leaves
            // 0 in the single-use test. So Own(2) leaves two of each and Own(0) leaves none.
            foreach (EquipStat stat in Enum.GetValues(typeof(EquipStat))) if (stat != EquipStat.None) GameData.AddEquipCount(stat, count - 1);
        });

        /// <summary>Plays with the paddle under the ball, pulled down as the ball rises and let go as it comes
        /// down, so each return pops; stops once a screen matches the pattern until.</summary>
        private string PlayPopping(string until, float seconds)
        {
            // lastY is the ball's height on the previous screen and pulled tells whether the
            // paddle is held down at y −3.5 instead of −3.2.
            float lastY = 0f;
            bool pulled = false;
            player.Send("click UIFireBall;wait 0.5;down 0 -3.2");
            // One screen per 0.025 s of play, so 15 s gives up to 600 screens.
            for (float t = 0; t < seconds; t += 0.025f)
            {
                string screen = player.Screen();
                if (until != null && Regex.IsMatch(screen, until)) break;
                Match ball = Regex.Match(screen, @"Entity Group - Ball [^\n]*\n\s+\w+\(Clone\) \((-?[\d.]+), (-?[\d.]+)\)");
                string move = "";
                if (ball.Success)
                {
                    string x = ball.Groups[1].Value;
                    float y = float.Parse(ball.Groups[2].Value, CultureInfo.InvariantCulture);
                    // While rising above −1.5 the paddle is released, pressed again and dragged
                    // down to −3.5. Once pulled and falling below −2.5 it is released and pressed
                    // at −3.2, which is the pop. Otherwise it only follows the ball's x.
                    if (!pulled && y > lastY && y > -1.5f) move = $"up {x} -3.2;down {x} -3.2;move {x} -3.5;";
                    else if (pulled && y < lastY && y < -2.5f) move = $"up {x} -3.5;down {x} -3.2;";
                    else move = $"move {x} {(pulled ? "-3.5" : "-3.2")};";
                    // Only the two branches that begin with "up" flip pulled.
                    if (move.StartsWith("up")) pulled = !pulled;
                    lastY = y;
                }
                player.Send(move + "wait 0.025");
            }
            // Quit's text is the whole run's log, which callers search.
            return player.Quit();
        }

        [Theory]
        [InlineData("Damage", "EquipDamage", "1")]
        [InlineData("Size", "EquipSize", "0.1")]
        [InlineData("Critical", "EquipCritical", "5 %")]
        [InlineData("Width", "EquipBoardWidth", "1.1")]
        [InlineData("Accuracy", "EquipAccuracy", "3")]
        public void UsingAPieceRaisesItsStatAndFillsTheFirstSlot(string stat, string piece, string shown)
        {
            player.Launch();
            player.Send(StartLevel1);
            string before = player.Screen();
            player.Send($"click Equip{stat};wait 0.5");
            string after = player.Screen();
            player.Quit();

            // No stat text before any piece is used; after one use it shows that piece's amount.
            Assert.Equal("", Stat(before, stat));
            Assert.Equal(shown, Stat(after, stat));
            // The Width piece appears in the slot as the EquipBoardWidth sprite.
            Assert.Equal(piece + ",,,,,", Slots(after));
            Assert.Matches($@"Equip{stat} [^\n]*\n\s+TextCount [^\n]*""0""", after);
            Assert.Equal(0, player.Read(() => GameData.GetEquipCount(Enum.Parse<EquipStat>(stat))));
        }

        [Fact]
        public void APieceDroppedByABrickIsCaughtByThePaddle()
        {
            player.Launch();
            // Infinite mode's first level, followed until the sound sfx_addball plays.
            player.Send("wait 1;click ButtonInfiniteMode;click UIInfiniteLevelButton(Clone) 1;click Button;wait 2;click UIFireBall;wait 1");
            string log = player.FollowBall("sound_play_sfx_addball", 60);
            string screen = player.Screen();
            player.Quit();

            Assert.Contains("EquipAccuracy(Clone)", log);
            Assert.Equal("EquipAccuracy,,,,,", Slots(screen));
            Assert.Equal("3", Stat(screen, "Accuracy"));
        }

        [Fact]
        public void SixSlotsFillInOrderAndASeventhPieceIsRefused()
        {
            Own(2);
            player.Launch();
            // With two of each owned, six clicks fill the six slots, Size twice.
            player.Send(StartLevel1 + ";click EquipSize;click EquipDamage;click EquipWidth;click EquipAccuracy;click EquipCritical;click EquipSize;wait 0.5");
            player.Send("click EquipDamage;wait 0.5");
            string screen = player.Screen();
            player.Quit();

            Assert.Equal("EquipSize,EquipDamage,EquipBoardWidth,EquipAccuracy,EquipCritical,EquipSize", Slots(screen));
            Assert.Contains("\"Sorry, the equipment slots are full.\"", screen);
            // The refused click takes nothing: Damage is 2 − 1 = 1.
            Assert.Equal(1, player.Read(() => GameData.GetEquipCount(EquipStat.Damage)));
            // Two Size pieces: 2 × 0.1 = 0.2.
            Assert.Equal("0.2", Stat(screen, "Size"));
        }

        [Fact]
        public void APieceNotOwnedIsNotUsed()
        {
            Own(0);
            string screen = player.Run(StartLevel1 + ";click EquipCritical;wait 0.5;screen");

            Assert.Contains("\"Sorry, you have no more of that equipment.\"", screen);
            Assert.Equal(",,,,,", Slots(screen));
        }

        [Theory]
        [InlineData("Damage,Damage", "FxDamage2Lightning(Clone)")]
        [InlineData("Damage,Size", "FxDamageSizeLaser(Clone)")]
        [InlineData("Damage,Critical", "MachineGunBullet(Clone)")]
        [InlineData("Size,Critical", "FxEquip_SizeCritical(Clone)")]
        [InlineData("Size,Width", "BallPenetration(Clone)")]
        [InlineData("Size,Accuracy", "MachineGunBullet(Clone)")]
        [InlineData("Critical,Critical", "FxEquip_Critical2(Clone)")]
        [InlineData("Critical,Accuracy", "Missile(Clone)")]
        [InlineData("Width,Width", "SaverBoardSprite")]
        [InlineData("Accuracy,Accuracy", "AimingSpriteRenderer")]
        public void EachPairShowsItsAbilityInPlay(string pair, string shown)
        {
            Own(2);
            player.Launch();
            // "Damage,Size" becomes ";click EquipDamage;click EquipSize".
            player.Send(StartLevel1 + string.Concat(pair.Split(',').Select(p => $";click Equip{p}")));
            // Stops at the first screen that shows the ability, within 15 s; Regex.Escape because
            // the names contain parentheses.
            string log = PlayPopping(Regex.Escape(shown), 15);

            Assert.Contains(shown, log);
            Assert.DoesNotContain("Exception", log);
        }

        /// <summary>Two accuracy pieces: the aiming mark follows a drag on it, and a pop sends the ball at the mark.</summary>
        [Fact]
        public void TheAimingMarkFollowsADragAndAPopSendsTheBallAtIt()
        {
            Own(2);
            player.Launch();
            // Drags from (0, 2) to (−2, 3), where the mark must end up.
            player.Send(StartLevel1 + ";click EquipAccuracy;click EquipAccuracy;down 0 2;move -1 2.5;move -2 3;up -2 3");
            string moved = player.Screen();
            var screens = Regex.Split(PlayPopping(null, 8), "--- screen:");
            // The first screen with the pop effect; the ball's position is taken from the screen
            // after it.
            int pop = Array.FindIndex(screens, s => s.Contains("FxBoardPop(Clone)"));
            Vector2 At(string pattern, string screen)
            {
                var (x, y) = Player.Points(screen, pattern)[0];
                return new Vector2(x, y);
            }
            Vector2 from = At(@"FxBoardPop\(Clone\)", screens[pop]), to = At(@"Entity Group - Ball [^\n]*\n\s+\w+\(Clone\)", screens[pop + 1]);

            Assert.Contains("AimingReticle (-2.00, 3.00)", moved);
            Assert.True(pop > 0);
            // The ball leaves the paddle along the line to the mark.
            Assert.InRange(Vector2.Angle(to - from, new Vector2(-2f, 3f) - from), 0f, 3f);
        }

        /// <summary>The pairs that change the ball popped from the paddle: its first brick hit shows it.</summary>
        [Theory]
        [InlineData("Critical,Width", @"FxCritical\(Clone\)")]
        [InlineData("Damage,Width", @"UIDamageText\(Clone\) [^\n]*\n\s+Text [^\n]*""4""")]
        public void EachPopPairChangesTheBall(string pair, string shown)
        {
            Own(2);
            player.Launch();
            player.Send(StartLevel1 + string.Concat(pair.Split(',').Select(p => $";click Equip{p}")));
            string log = PlayPopping(null, 3);

            Assert.Matches(shown, log);
            Assert.DoesNotContain("Exception", log);
        }

        /// <summary>The pairs that steer the ball: its path leaves the one played with the accuracy piece refused, rising
        /// toward a brick (Damage) or falling toward the paddle (Width).</summary>
        [Theory]
        [InlineData("Damage", true)]
        [InlineData("Width", false)]
        public void EachSteeringPairBendsThePath(string piece, bool rising)
        {
            string[] Path(int accuracy)
            {
                // Each run gets its own Player, so saved counts and logs of the two runs don't
                // mix.
                player.Dispose();
                player = new Player();
                Own(2);
                // Brings accuracy from 2 to the count asked for: Path(2) keeps two, Path(0) has
                // none, so its accuracy click is refused and only the other piece is used.
                player.Saved(() => GameData.AddEquipCount(EquipStat.Accuracy, accuracy - 2));
                player.Launch();
                player.Send(StartLevel1 + $";click Equip{piece};click EquipAccuracy");
                // The ball's "x, y" on each screen, or "" on screens without a ball.
                return Regex.Split(PlayPopping(null, 5), "--- screen:")
                    .Select(s => Regex.Match(s, @"Entity Group - Ball [^\n]*\n\s+\w+\(Clone\) \(([^)]*)\)").Groups[1].Value).ToArray();
            }
            string[] bent = Path(2), straight = Path(0);
            // The first screen index where the two paths differ; First throws if they never differ
            // within the shorter run.
            int i = Enumerable.Range(0, Math.Min(bent.Length, straight.Length)).First(k => bent[k] != straight[k]);
            float Y(string at) => float.Parse(at.Split(", ")[1], CultureInfo.InvariantCulture);

            // Whether the bent path climbs from the screen before the split.
            Assert.Equal(rising, Y(bent[i]) > Y(bent[i - 1]));
        }

        [Fact]
        public void TwoSizePiecesGiveAnExtraBallOnABrokenBrick()
        {
            Own(2);
            player.Launch();
            // A run where the 20 % chance shows among level 1's few bricks.
            player.Send(StartLevel1 + ";click EquipSize;click EquipSize;wait 0.5");
            // Two ball lines at four spaces under the ball group, with any six-space child lines
            // between them, means a second ball was added.
            string log = PlayPopping(@"Entity Group - Ball [^\n]*\n\s+\w+\(Clone\)[^\n]*\n(\s{6}[^\n]*\n)*\s{4}\w+\(Clone\)", 30);

            Assert.Matches(@"Entity Group - Ball [^\n]*\n\s+\w+\(Clone\)[^\n]*\n(\s{6}[^\n]*\n)*\s{4}\w+\(Clone\)", log);
        }

        [Fact]
        public void TheSlotsAndIconsClearWhenTheLevelEnds()
        {
            player.Launch();
            // Used without Own, so each piece is one of the single starting pieces.
            player.Send(StartLevel1 + ";click EquipDamage;click EquipCritical;click UIFireBall;wait 1");
            string log = player.FollowBall("All Clear", 120);
            string screen = player.Screen();
            player.Quit();

            // Slots over the whole log joins the slots of every screen, so this finds the two
            // pieces shown in order on some screen during play.
            Assert.Contains("EquipDamage,EquipCritical,,,,", Slots(log));
            Assert.Equal(",,,,,", Slots(screen));
            Assert.DoesNotContain("Exception", log);
        }

        public void Dispose() => player.Dispose();
    }
}
