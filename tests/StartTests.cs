/*
 * Boots the host on a StringWriter, feeds it commands from a reader, and checks the frame count
 * and the printed scene.
 */
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void BootRunsFramesAndPrintsTheScene()
        {
            var output = new StringWriter();
            var start = new Start(output);
            start.Boot();
            int frame = Time.frameCount;
            start.Run(new StringReader("wait 1\nscreen\nquit\nwait 5\n"));
            // wait 1 ran 60 frames; the wait 5 after quit ran none.
            Assert.Equal(frame + 60, Time.frameCount);
            Assert.Contains("GameRoot", output.ToString());
            Assert.Contains("Main Camera", output.ToString());
        }
    }
}
