using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Tests
{
    /// <summary>
    /// A player at the start: each launch is a fresh run of the game (its own process, as the game's statics
    /// live for one launch), fed device commands; saves go to the player's folder, shared by the player's launches.
    /// </summary>
    public sealed class Player : IDisposable
    {
        public readonly string SaveFolder = Directory.CreateTempSubdirectory("save").FullName;
        private Process process;
        private readonly StringBuilder log = new StringBuilder();

        /// <summary>Variables set in the environment of the player's launches.</summary>
        public readonly Dictionary<string, string> Variables = new Dictionary<string, string>();

        /// <summary>Launches the game, runs the commands (';' between them) and quits; gives all it printed.</summary>
        public string Run(string commands, string scene = null)
        {
            Launch(scene);
            Send(commands);
            return Quit();
        }

        public void Launch(string scene = null)
        {
            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            if (scene != null) info.ArgumentList.Add(scene);
            info.Environment["UNITY_PERSISTENT_DATA_PATH"] = SaveFolder;
            foreach (var variable in Variables) info.Environment[variable.Key] = variable.Value;
            process = Process.Start(info);
            log.Clear();
        }

        public void Send(string commands) => process.StandardInput.Write(commands.Replace(";", "\n") + "\n");

        /// <summary>The screen now, with what the game logged since the last one.</summary>
        public string Screen()
        {
            Send("screen");
            var text = new StringBuilder();
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && line != "--- end of screen") text.AppendLine(line);
            log.Append(text);
            return text.ToString();
        }

        /// <summary>The points (x, y) printed after the pattern in a screen, in order.</summary>
        public static (float x, float y)[] Points(string screen, string pattern) =>
            Regex.Matches(screen, pattern + @" \((-?[\d.]+), (-?[\d.]+)\)")
                .Select(m => (float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture))).ToArray();

        /// <summary>Runs frame by frame until the screen shows the text, ten seconds at most; gives that screen.</summary>
        public string Until(string text)
        {
            string screen = "";
            for (int frame = 0; frame < 600 && !screen.Contains(text); frame++)
            {
                Send("wait 0.0166");
                screen = Screen();
            }
            return screen;
        }

        /// <summary>Keeps the finger on the paddle under the ball until the text turns up or the time runs out.</summary>
        public string FollowBall(string until, float seconds)
        {
            Send("down 0 -3.2");
            for (float t = 0; t < seconds; t += 0.1f)
            {
                string screen = Screen();
                if (screen.Contains(until)) break;
                Match ball = Regex.Match(screen, @"Entity Group - Ball [^\n]*\n\s+\w+\(Clone\) \((-?[\d.]+), (-?[\d.]+)\)");
                Send((ball.Success ? $"move {ball.Groups[1].Value} -3.2;" : "") + "wait 0.1");
            }
            Send("up 0 -3.2");
            return log.ToString();
        }

        /// <summary>Quits the game; gives all it printed in this launch.</summary>
        public string Quit()
        {
            Send("quit");
            log.Append(process.StandardOutput.ReadToEnd());
            process.WaitForExit();
            process.Dispose();
            process = null;
            return log.ToString();
        }

        /// <summary>Writes the player's save between launches, as an earlier session would have.</summary>
        public void Saved(Action write)
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
            try
            {
                write();
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
            }
        }

        public T Read<T>(Func<T> read)
        {
            T value = default;
            Saved(() => value = read());
            return value;
        }

        public void Dispose()
        {
            if (process != null && !process.HasExited) process.Kill();
            Directory.Delete(SaveFolder, true);
        }
    }
}
