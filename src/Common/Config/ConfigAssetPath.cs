namespace App.Scripts.Custom.Common.Config
{
    /// <summary>
    /// Asset path of the config file that GameRoot.Config reads.
    /// </summary>
    public static class ConfigAssetPath
    {
        public const string Config = "Assets/App/Data/Config/Config.txt";
    }
}
