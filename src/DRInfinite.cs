/*
 * Fills one endless-stage record from a tab-separated row.
 */
using GameFramework.DataTable;

namespace App.Scripts.Custom
{
    /// <summary>
    /// An endless stage: NameKey is its localisation term, MaxCount its brick limit.
    /// </summary>
    public class DRInfinite : IDataRow
    {
        public int Id { get; private set; }

        public string NameKey { get; private set; }

        public int MaxCount { get; private set; }

        public bool IsOpen { get; private set; }

        public bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = dataRowString.Split('\t');
            // Columns 0 and 2 are skipped; a row needs 6 columns.
            int index = 1;
            Id = int.Parse(columns[index++]);
            index++;
            NameKey = columns[index++];
            MaxCount = int.Parse(columns[index++]);
            // bool.Parse accepts "True" or "false" in any letter case, but throws on "1" or "0".
            IsOpen = bool.Parse(columns[index++]);
            return true;
        }
    }
}
