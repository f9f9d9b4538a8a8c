// Stand-in for GameFramework's data table implementation (outside library, not served by NuGet): the members the game calls.
using System.Collections;
using System.Collections.Generic;

namespace GameFramework.DataTable
{
    /// <summary>
    /// A data table filled through AddDataRow, kept sorted by id.
    /// </summary>
    public sealed class DataTable<T> : IDataTable<T> where T : IDataRow
    {
        private readonly SortedDictionary<int, T> m_DataRows = new SortedDictionary<int, T>();

        public DataTable()
        {
        }

        public DataTable(IEnumerable<T> dataRows)
        {
            if (dataRows == null)
            {
                throw new GameFrameworkException("Data rows is invalid.");
            }

            foreach (T dataRow in dataRows)
            {
                AddDataRow(dataRow);
            }
        }

        public int Count
        {
            get
            {
                return m_DataRows.Count;
            }
        }

        public T this[int id]
        {
            get
            {
                return GetDataRow(id);
            }
        }

        /// <summary>
        /// Adds a row; a null row or a second row with the same id is an error.
        /// </summary>
        public void AddDataRow(T dataRow)
        {
            if (dataRow == null)
            {
                throw new GameFrameworkException("Data row is invalid.");
            }

            if (m_DataRows.ContainsKey(dataRow.Id))
            {
                throw new GameFrameworkException("Already exist '" + dataRow.Id + "' in data table '" + typeof(T).FullName + "'.");
            }

            m_DataRows.Add(dataRow.Id, dataRow);
        }

        public bool HasDataRow(int id)
        {
            return m_DataRows.ContainsKey(id);
        }

        public T GetDataRow(int id)
        {
            return m_DataRows.TryGetValue(id, out T dataRow) ? dataRow : default(T);
        }

        public T[] GetAllDataRows()
        {
            T[] dataRows = new T[m_DataRows.Count];
            m_DataRows.Values.CopyTo(dataRows, 0);
            return dataRows;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_DataRows.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
