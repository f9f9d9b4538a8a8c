using GameFramework.DataTable;

namespace App.Scripts.Custom
{
    /// <summary>
    /// A level stage: Id equals Number; FilePath is the asset path of its level file.
    /// </summary>
    public class DRLevel : IDataRow
    {
        public int Id { get; private set; }

        public int Number { get; private set; }

        public string FilePath { get; private set; }

        public bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = dataRowString.Split('\t');
            int index = 1;
            Id = int.Parse(columns[index++]);
            index++;
            Number = int.Parse(columns[index++]);
            FilePath = columns[index++];
            return true;
        }
    }
}
