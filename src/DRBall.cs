/*
 * Fills one ball-skin record from a tab-separated data table row. GameRoot's Preload loads this
 * table, and the private setters mean only this parse sets the properties.
 */
using GameFramework.DataTable;

namespace App.Scripts.Custom
{
    /// <summary>
    /// A ball skin: Id is the BallEnum value; EntityType is the full name of the ball entity class.
    /// </summary>
    public class DRBall : IDataRow
    {
        public int Id { get; private set; }

        public string EntityName { get; private set; }

        public string EntityType { get; private set; }

        public string EntityPath { get; private set; }

        public string SpritePath { get; private set; }

        public int CostType { get; private set; }

        public int Cost { get; private set; }

        public string KeyName { get; private set; }

        public string KeyInfo { get; private set; }

        public bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = dataRowString.Split('\t');
            // Column 0 is never read, and the bare index++ below skips the column after Id. A row
            // therefore needs at least 11 columns, indices 0 to 10, or a read past the end throws.
            int index = 1;
            Id = int.Parse(columns[index++]);
            index++;
            EntityName = columns[index++];
            EntityType = columns[index++];
            EntityPath = columns[index++];
            SpritePath = columns[index++];
            // int.Parse throws on a blank or non-numeric cell, so the method either sets every
            // property and returns true or throws.
            CostType = int.Parse(columns[index++]);
            Cost = int.Parse(columns[index++]);
            KeyName = columns[index++];
            KeyInfo = columns[index++];
            return true;
        }
    }
}
