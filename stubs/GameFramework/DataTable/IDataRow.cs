// Stand-in for GameFramework's IDataRow (outside library, not served by NuGet): the members the game calls.
namespace GameFramework.DataTable
{
    /// <summary>
    /// One row of a data table, found by Id. ParseDataRow fills the row from one line of the table
    /// text and returns false when the line is malformed.
    /// </summary>
    public interface IDataRow
    {
        int Id
        {
            get;
        }

        bool ParseDataRow(string dataRowString, object userData);
    }
}
