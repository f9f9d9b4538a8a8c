/*
 * Fills one brick record from a tab-separated row, reading only Id and two text columns.
 */
using GameFramework.DataTable;

namespace App.Scripts.Custom
{
    /// <summary>
    /// A brick shape: Id is the BrickShape value.
    /// </summary>
    public class DRBrick : IDataRow
    {
        public int Id { get; private set; }

        public string EntityType { get; private set; }

        public string EntityPath { get; private set; }

        public bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = dataRowString.Split('\t');
            // Column 0 and the column after Id are skipped, so a row needs at least 5 columns (0
            // to 4).
            int index = 1;
            Id = int.Parse(columns[index++]);
            index++;
            EntityType = columns[index++];
            EntityPath = columns[index++];
            return true;
        }
    }
}
