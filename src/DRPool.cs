using GameFramework.DataTable;

namespace App.Scripts.Custom
{
    /// <summary>
    /// A pooled prefab: Id is the PoolId value; PreloadCount instances are made up front.
    /// </summary>
    public class DRPool : IDataRow
    {
        public int Id { get; private set; }

        public string AssetPath { get; private set; }

        public int PreloadCount { get; private set; }

        public bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = dataRowString.Split('\t');
            int index = 1;
            Id = int.Parse(columns[index++]);
            index++;
            AssetPath = columns[index++];
            PreloadCount = int.Parse(columns[index++]);
            return true;
        }
    }
}
