using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// A player at the start: each run is a fresh launch of the game (its own process, as the game's statics
    /// live for one launch), fed device commands; saves go to the folder given, so runs can share or not.
    /// </summary>
    public sealed class Player : IDisposable
    {
        public readonly string SaveFolder = Directory.CreateTempSubdirectory("save").FullName;

        public string Run(string commands, string scene = null)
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
            using var process = Process.Start(info);
            process.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        public void Dispose() => Directory.Delete(SaveFolder, true);
    }
}
