/*
 * Tests for localized text. They check the English toast at boot, then a switch to Chinese that
 * also renames skins, then a CSV served over HTTP that is merged under a category, then Localize's
 * output for a missing term and for a bad format string. The URL test runs a one-request
 * HttpListener on a free loopback port and passes its address to the launch through an environment
 * variable.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>The shown terms through I2: English at boot, a language change, a CSV merged from a URL.</summary>
    public class LocalizationTests : IDisposable
    {
        private readonly Player player = new Player();

        [Fact]
        public void AToastShowsItsEnglishText()
        {
            // Clicking the second, locked level button raises the toast.
            string screen = player.Run("wait 1;click ButtonLevelMode;click UILevelButton(Clone) 2;screen");

            Assert.Contains("TextToast (0.00, 0.00) \"This stage is still locked.\"", screen);
        }

        [Fact]
        public void AfterTheChangeToChineseTheToastAndTheSkinNamesShowInChinese()
        {
            // GetCurrentLanguage prints the language on its own line, which the first assertion
            // matches.
            string log = player.Run("wait 1;call GameRoot ChangeLanguage ChineseSimplified;call GameRoot GetCurrentLanguage;" +
                "click ButtonLevelMode;click UILevelButton(Clone) 2;click ButtonClose;click ButtonBallSkin;screen");

            Assert.Contains("\nChineseSimplified\n", log);
            Assert.Contains("\"该关卡尚未解锁。\"", log);
            Assert.Contains("TextName (0.00, 2.50) \"基础球\"", log);
            Assert.Contains("TextName (0.00, -1.50) \"闪电挡板\"", log);
            // The raw term key must not leak onto the skin screen.
            Assert.DoesNotContain("Ball.Basic.Name", log);
        }

        [Fact]
        public void LoadUrlMergesTheServedCsvUnderTheCategory()
        {
            // Binding to port 0 lets the system choose a free port, which is read back and
            // released for HttpListener.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            // Serves the first request only. The CSV has a key column and two language columns,
            // and the English value holds a quoted comma.
            server.GetContextAsync().ContinueWith(t =>
            {
                byte[] csv = Encoding.UTF8.GetBytes("Key,English,Chinese (Simplified)\nGreeting,\"Hi, there\",嗨\n");
                t.Result.Response.OutputStream.Write(csv);
                t.Result.Response.Close();
            });
            // The variable is set only around Launch, which copies the current environment into
            // the child process. It is then cleared so later launches do not fetch the URL.
            Environment.SetEnvironmentVariable("I2_LOCALIZATION_URL", url + "extra.csv");
            player.Launch();
            Environment.SetEnvironmentVariable("I2_LOCALIZATION_URL", null);

            // The answer comes within the simulated frames: the same in every run.
            player.Send("wait 1;call GameRoot Localize Remote/Greeting;call GameRoot LoadURL;wait 0.1;call GameRoot Localize Remote/Greeting;call GameRoot Localize Toast.NotEnoughGem");
            string log = player.Quit();

            // Before LoadURL the term prints as its own key. It must print at or after index 0 but
            // no later than the merged value; if the value is missing, merged is -1 and the range
            // check fails.
            int merged = log.IndexOf("\nHi, there\n", StringComparison.Ordinal);
            Assert.InRange(log.IndexOf("\nRemote/Greeting\n", StringComparison.Ordinal), 0, merged);
            // A built-in term still resolves after the merge.
            Assert.Contains("\nNot enough gems!\n", log);
        }

        [Fact]
        public void LocalizeGivesAMissingTermAsItselfAndTheErrorTextOnABadFormat()
        {
            // The second and third calls pass 5 as a format argument; Bad{1} refers to an argument
            // that is not there.
            string log = player.Run("wait 1;call GameRoot Localize No.Such.Term;call GameRoot Localize Score:{0} 5;call GameRoot Localize Bad{1} 5");

            Assert.Contains("\nNo.Such.Term\n", log);
            Assert.Contains("\nScore:5\n", log);
            Assert.Contains("\n<Error>Bad{1},System.Object[],5,System.FormatException", log);
        }

        public void Dispose() => player.Dispose();
    }
}
