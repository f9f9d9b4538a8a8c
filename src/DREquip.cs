/*
 * Fills one equipment record from a tab-separated row, reading Id, two paths, a numeric Value and
 * two text keys.
 */
using System.Globalization;
using GameFramework.DataTable;

namespace App.Scripts.Custom
{
    /// <summary>
    /// An equipment: Id is the EquipStat value; Value is the stat it adds.
    /// </summary>
    public class DREquip : IDataRow
    {
        public int Id { get; private set; }

        public string EntityType { get; private set; }

        public string EntityPath { get; private set; }

        public float Value { get; private set; }

        public string KeyName { get; private set; }

        public string KeyInfo { get; private set; }

        public bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = dataRowString.Split('\t');
            int index = 1;
            // Columns 0 and 2 are skipped, so 8 columns (0 to 7) are needed.
            Id = int.Parse(columns[index++]);
            index++;
            EntityType = columns[index++];
            EntityPath = columns[index++];
            // The invariant culture reads "1.5" as 1.5 even on a device whose locale uses a comma
            // as the decimal separator.
            Value = float.Parse(columns[index++], CultureInfo.InvariantCulture);
            KeyName = columns[index++];
            KeyInfo = columns[index++];
            return true;
        }
    }
}
