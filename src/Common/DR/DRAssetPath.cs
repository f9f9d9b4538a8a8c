namespace App.Scripts.Custom.Common.DR
{
    /// <summary>
    /// Asset path of a data table: DRBall reads Assets/App/Data/DataTables/Ball.txt.
    /// </summary>
    public static class DRAssetPath
    {
        public const string DataTableFolder = "Assets/App/Data/DataTables/";

        public static string Get<T>() => DataTableFolder + typeof(T).Name.Substring(2) + ".txt";
    }
}
