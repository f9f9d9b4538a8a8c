// Stand-in for Easy Save 3's ES3Settings (outside library, not served by NuGet): which save file a call uses.
using System.IO;
using UnityEngine;

public class ES3Settings
{
    /// <summary>The file name used when no path is given, as in Easy Save.</summary>
    public const string DefaultPath = "SaveFile.es3";

    /// <summary>The save file: a relative path is under Application.persistentDataPath; null means SaveFile.es3.</summary>
    public string path;

    public ES3Settings(string path = null)
    {
        this.path = path;
    }

    /// <summary>
    /// The file's full path on this machine. A Windows drive path is the editing machine's: its part from an Assets
    /// folder on is taken in this project's Application.dataPath (the editor's level folder), the rest as relative
    /// to persistentDataPath.
    /// </summary>
    public string FullPath
    {
        get
        {
            string p = string.IsNullOrEmpty(path) ? DefaultPath : path;
            if (Path.DirectorySeparatorChar != '\\')
            {
                p = p.Replace('\\', '/');
                if (p.Length >= 2 && p[1] == ':' && char.IsLetter(p[0]))
                {
                    p = p.Substring(2).TrimStart('/');
                    int assets = ("/" + p).IndexOf("/Assets/", System.StringComparison.Ordinal);
                    if (assets >= 0) return Path.Combine(Application.dataPath, p.Substring(assets + "Assets/".Length));
                }
            }
            return Path.IsPathRooted(p) ? p : Path.Combine(Application.persistentDataPath, p);
        }
    }
}
