// Stand-in for UnityGameFramework's ConfigComponent (outside library, not served by NuGet): named settings read from a text file.
//
// Config file format (UTF-8 text, one setting a line):
//   - blank lines and lines starting with '#' (after leading white space) are skipped;
//   - every other line is tab-separated: Key<TAB>Value[<TAB>anything], or, GameFramework-style, with an
//     empty first column: <TAB>Key<TAB>Value[<TAB>Comment]; key and value are trimmed, further columns ignored.
//   Example:  "#\tName\tValue\tComment" (header, skipped), "\tExpScore\t1.5\tscore to exp".
// A later line or a later LoadConfig replaces a key's earlier value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GameFramework;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Settings by name, loaded from config text files (format in the file header). Numbers are
    /// parsed with the invariant culture; a missing key or a malformed number throws, naming the key.
    /// </summary>
    public class ConfigComponent : GameFrameworkComponent
    {
        private readonly Dictionary<string, string> configs = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>
        /// Reads a config file; the asset path ("Assets/...") is taken from the folder that holds
        /// Assets/, an absolute path as it is.
        /// </summary>
        public void LoadConfig(string configAssetName)
        {
            if (string.IsNullOrEmpty(configAssetName)) throw new GameFrameworkException("Config asset name is invalid.");
            string path = ResourceComponent.ResolvePath(configAssetName);
            if (!File.Exists(path)) throw new GameFrameworkException($"Config file '{configAssetName}' not found at '{path}'.");
            string[] lines = File.ReadAllText(path, Encoding.UTF8).Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed[0] == '#') continue;
                string[] columns = line.Split('\t');
                int k = columns[0].Trim().Length == 0 ? 1 : 0;
                if (columns.Length < k + 2 || columns[k].Trim().Length == 0)
                {
                    throw new GameFrameworkException($"Config file '{configAssetName}' line {i + 1}: expected 'Key<TAB>Value', got '{line}'.");
                }
                configs[columns[k].Trim()] = columns[k + 1].Trim();
            }
        }

        public float GetFloat(string configName)
        {
            string value = GetValue(configName);
            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float result)) return result;
            throw new GameFrameworkException($"Config '{configName}' has value '{value}', which is not a float.");
        }

        public int GetInt(string configName)
        {
            string value = GetValue(configName);
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result)) return result;
            throw new GameFrameworkException($"Config '{configName}' has value '{value}', which is not an int.");
        }

        private string GetValue(string configName)
        {
            if (configName == null) throw new GameFrameworkException("Config name is invalid.");
            if (configs.TryGetValue(configName, out string value)) return value;
            throw new KeyNotFoundException($"Config '{configName}' is not in the loaded config files.");
        }
    }
}
