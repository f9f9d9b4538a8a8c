// Stand-in for GameFramework's IDataTable<T> (outside library, not served by NuGet): the members the game calls.
using System.Collections.Generic;

namespace GameFramework.DataTable
{
    /// <summary>
    /// Rows looked up by id; enumeration and GetAllDataRows go in ascending id order.
    /// </summary>
    public interface IDataTable<T> : IEnumerable<T> where T : IDataRow
    {
        int Count
        {
            get;
        }

        /// <summary>
        /// Same as GetDataRow: the row, or null when there is none with that id.
        /// </summary>
        T this[int id]
        {
            get;
        }

        bool HasDataRow(int id);

        /// <summary>
        /// The row with that id, or null when there is none.
        /// </summary>
        T GetDataRow(int id);

        T[] GetAllDataRows();
    }
}
