/*
 * Tests for the level editor scene, each run against a private copy of the Assets tree so that
 * saves, deletions and generated binaries never touch the real files. The constructor finds the
 * source Assets folder and copies it. It then sets UNITY_DATA_ROOT in the Player's variables, so
 * every launch in the test reads and writes the copy. Tests drive editor slots through call,
 * click, tap and key commands. They check the files left on disk and the indented child lines that
 * Slot cuts out of a screen. Dispose ends the game and deletes both temporary folders.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>The level editor: each test on its own copy of Assets/, where the editor saves and generates.</summary>
    public class LevelMakerTests : IDisposable
    {
        private readonly Player player = new Player();
        /// <summary>
        /// Each test instance gets a new, empty temporary root, so File.Copy never meets an
        /// existing file.
        /// </summary>
        private readonly string root = Directory.CreateTempSubdirectory("data").FullName;
        private string Level => Path.Combine(root, "Assets/App/Data/Level");

        // Slot 3: a circle dynamite of hp 3; slot 10: a normal brick of hp 4 with the slot's animation.
        private const string SetSlots = "wait 0.5;call TextLevel set_text 7;call Slot3 ShowSlot -1;call Slot3 SetBrickShape Circle;" +
            "call Slot3 SetBrickType Dynamite;call Slot3 SetHp 3;call Slot10 ShowSlot -1;call Slot10 SetHp 4;call Slot10 SaveBrickAnim";

        public LevelMakerTests()
        {
            // The environment variable wins. Otherwise the search walks up from the test binaries
            // to the first folder that holds an Assets directory. If none is found, assets stays
            // null and Path.Combine throws in the constructor.
            string assets = Environment.GetEnvironmentVariable("UNITY_DATA_ROOT");
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); assets == null && dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "Assets"))) assets = dir.FullName;
            }
            foreach (string file in Directory.GetFiles(Path.Combine(assets, "Assets"), "*", SearchOption.AllDirectories))
            {
                // Relative paths are kept, so the copy mirrors the original layout under root.
                string copy = Path.Combine(root, Path.GetRelativePath(assets, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            // Applied at every Launch, so all runs in one test, in any scene, share the same
            // copied data.
            player.Variables["UNITY_DATA_ROOT"] = root;
        }

        /// <summary>
        /// Returns the six-space-indented lines under a four-space "SlotN " line. The trailing
        /// space keeps Slot1 from matching Slot10, and the block ends at the first line that is
        /// less indented.
        /// </summary>
        private static string Slot(string screen, int n) =>
            Regex.Match(screen, $@"\n    Slot{n} [^\n]*\n((      [^\n]*\n)*)").Groups[1].Value;

        [Fact]
        public void ASavedLevelClearedAndLoadedShowsTheSameSlots()
        {
            string log = player.Run(SetSlots + ";click ButtonSave;click ButtonClearSlots;screen;click ButtonLoad;wait 1;screen;click ButtonStopAllAnim;screen", "LevelMaker");

            // Index 0 is the text before the first screen. Indexes 1, 2 and 3 are the screens
            // after clearing, after loading and after stopping the animations.
            string[] screens = log.Split("--- screen");
            Assert.DoesNotContain("Exception", log);
            Assert.True(File.Exists(Path.Combine(Level, "level_007.json")));
            // After clearing, slot 3 no longer lists a type dropdown.
            Assert.DoesNotContain("DropdownType", Slot(screens[1], 3));
            // After loading, slot 3 shows again as a circle border holding a dynamite brick with
            // hp 3.
            Assert.Matches(@"Border \(-0\.30, 3\.80\) \[BorderCircle\]\n\s+Brick [^\n]*\[BrickTypeDynamite\]\n\s+DropdownType [^\n]*<Dynamite>\n\s+DropdownShape [^\n]*<Circle>\n\s+InputFieldHp [^\n]*""3""", Slot(screens[2], 3));
            Assert.Contains(@"InputFieldHp (-0.29, 3.30) ""4""", Slot(screens[2], 10));
            // The loaded animation moved slot 10 to the right; stopping it puts the brick back.
            Assert.Contains("Position (-0.90, 3.30)", Slot(screens[3], 10));
        }

        [Fact]
        public void GeneratedBinariesLoadBackAndTheNewLevel1IsPlayed()
        {
            // Three separate launches share the copied data. The editor saves and generates
            // binaries, the Test scene loads them, and the default scene then plays level 1 from
            // the regenerated data.
            string log = player.Run("wait 0.5;call Slot3 ShowSlot -1;call Slot3 SetBrickShape Circle;call Slot4 ShowSlot -1;click ButtonSave;" +
                "call LevelMaker ReGenerateLevelConfig;call LevelMaker GenerateAllBinary;call LevelMaker LoadAllBinary", "LevelMaker");
            string test = player.Run("wait 0.5;call TestLevelLoad LoadLevelAsset;call TestLevelLoad LoadLevelBinary;wait 0.5", "Test");
            string play = player.Run("wait 1;click ButtonLevelMode;click UILevelButton(Clone) 1;click Button;wait 2;screen");

            Assert.Contains("Save Level[2] [LevelConfig]", log);
            Assert.Contains("Save Level[3] [LevelConfig]", log);
            Assert.Contains("LoadBinary Success ! LevelNumber=1 levelConfig=2  animCount=0", log);
            Assert.Contains("LoadBinary Success ! LevelNumber=3 levelConfig=25  animCount=1", log);
            Assert.True(File.Exists(Path.Combine(Level, "Binary/level_001.bytes")));
            Assert.DoesNotContain("Exception", log + test + play);
            // One circle and one rect brick are expected in the played level 1, after slots 3 and
            // 4 were shown and slot 3 made a circle.
            Assert.Single(Regex.Matches(play, @"Circle\(Clone\)"));
            Assert.Single(Regex.Matches(play, @"Rect\(Clone\)"));
        }

        [Fact]
        public void DeletingRemovesTheFileAndALoadOfAMissingLevelLogsAndChangesNothing()
        {
            // The level is deleted before ButtonLoad, so the load reads a file that no longer
            // exists.
            string log = player.Run(SetSlots + ";click ButtonSave;click ButtonDelete;click ButtonLoad;screen", "LevelMaker");

            Assert.False(File.Exists(Path.Combine(Level, "level_007.json")));
            Assert.Contains("Exception: System.IO.FileNotFoundException", log);
            // The failed load leaves the slots as they were, and slot 3 still holds its dynamite
            // brick.
            Assert.Contains("[BrickTypeDynamite]", Slot(log, 3));
        }

        [Fact]
        public void AnAnimationPreviewedTwiceThenHiddenOrDeletedWhilePlayingLeavesTheBrickAtItsPlace()
        {
            // Slot 10's preview is started twice and then hidden. Slot 11's animation is deleted
            // while its preview is still playing.
            string log = player.Run("wait 0.5;call Slot10 ShowSlot -1;call Slot10 PreviewAnim;wait 0.5;call Slot10 PreviewAnim;wait 0.5;" +
                "call Slot10 HideSlot;call Slot11 ShowSlot -1;call Slot11 SaveBrickAnim;call Slot11 PreviewAnim;wait 0.5;call Slot11 DeleteBrickAnim;wait 1;screen", "LevelMaker");

            Assert.Contains("Position (-0.90, 3.30)", Slot(log, 10));
            Assert.Contains("Position (-0.30, 3.30)", Slot(log, 11));
        }

        [Fact]
        public void AClickSelectsASlotForRotatingAndASecondClickLetsItGo()
        {
            // The tap at (-0.3, 3.8), slot 3's border position, selects it and key E rotates it.
            // The second tap releases it, so the next E leaves the rotation unchanged. Slot 4 is
            // never selected.
            string log = player.Run("wait 0.5;tap -0.3 3.8;key E;call Slot3 get_CurRotation;tap -0.3 3.8;key E;call Slot3 get_CurRotation;" +
                "call Slot4 get_CurRotation", "LevelMaker");

            // The same rotation must print twice for slot 3, followed by 0 for slot 4, in that
            // order.
            Assert.Matches(@"\n0\.0016666668\n0\.0016666668\n0\n", log);
        }

        public void Dispose()
        {
            player.Dispose();
            // Removes the copied Assets tree after the process has been stopped.
            Directory.Delete(root, true);
        }
    }
}
