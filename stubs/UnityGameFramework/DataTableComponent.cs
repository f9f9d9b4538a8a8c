// Stand-in for UnityGameFramework's DataTableComponent (outside library, not served by NuGet): data tables read from text files.
//
// Data table file format (UTF-8 text, as GameFramework's tab-separated tables):
//   - blank lines and lines starting with '#' (after leading white space) are comments/headers, skipped;
//   - every other line is one row, handed whole (only the line ending "\r" removed, nothing trimmed or split)
//     to new T().ParseDataRow(line, null). Column 0 of a GameFramework table is empty (or a note) on data rows,
//     so a row class does line.Split('\t') and reads its columns from index 1 on (Id first).
//   Example:  "#\tBall\t\t\t" / "#\tId\t\tName\tSpritePath" (headers), "\t1\t\tBasic\tAssets/App/.../ball.png" (row 1).
// ParseDataRow returning false or throwing, or two rows with one Id, is an error naming the file and line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using GameFramework;
using GameFramework.DataTable;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// One data table per row type, loaded synchronously from a text file (format in the file
    /// header). Loading a row type again replaces its table.
    /// </summary>
    public class DataTableComponent : GameFrameworkComponent
    {
        private readonly Dictionary<Type, object> dataTables = new Dictionary<Type, object>();

        public bool HasDataTable<T>() where T : class, IDataRow, new() => dataTables.ContainsKey(typeof(T));

        /// <summary>The loaded table; a row type that was never loaded is an error.</summary>
        public IDataTable<T> GetDataTable<T>() where T : class, IDataRow, new()
        {
            if (dataTables.TryGetValue(typeof(T), out object table)) return (IDataTable<T>)table;
            throw new GameFrameworkException($"Data table '{typeof(T).Name}' is not loaded: call LoadDataTable<{typeof(T).Name}>(assetPath) first.");
        }

        /// <summary>
        /// Reads the table file; the asset path ("Assets/App/Data/DataTables/Ball.txt") is taken from
        /// the folder that holds Assets/, an absolute path as it is.
        /// </summary>
        public IDataTable<T> LoadDataTable<T>(string dataTableAssetName) where T : class, IDataRow, new()
        {
            if (string.IsNullOrEmpty(dataTableAssetName)) throw new GameFrameworkException("Data table asset name is invalid.");
            string path = ResourceComponent.ResolvePath(dataTableAssetName);
            if (!File.Exists(path)) throw new GameFrameworkException($"Data table file '{dataTableAssetName}' not found at '{path}'.");
            var table = new DataTable<T>();
            string[] lines = File.ReadAllText(path, Encoding.UTF8).Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed[0] == '#') continue;
                string where = $"Data table '{dataTableAssetName}' line {i + 1}";
                var row = new T();
                bool parsed;
                try
                {
                    parsed = row.ParseDataRow(line, null);
                }
                catch (Exception e)
                {
                    throw new GameFrameworkException($"{where}: {typeof(T).Name}.ParseDataRow threw: {e.Message}", e);
                }
                if (!parsed) throw new GameFrameworkException($"{where}: {typeof(T).Name}.ParseDataRow rejected '{line}'.");
                if (table.HasDataRow(row.Id)) throw new GameFrameworkException($"{where}: a row with Id {row.Id} already exists.");
                table.AddDataRow(row);
            }
            dataTables[typeof(T)] = table;
            return table;
        }

        /// <summary>LoadDataTable&lt;T&gt; for a row type known at run time (e.g. from a list of table names).</summary>
        public void LoadDataTable(Type dataRowType, string dataTableAssetName)
        {
            if (dataRowType == null || !typeof(IDataRow).IsAssignableFrom(dataRowType)) throw new GameFrameworkException($"Data row type '{dataRowType}' is invalid.");
            MethodInfo load = typeof(DataTableComponent).GetMethod(nameof(LoadDataTable), 1, new[] { typeof(string) });
            try
            {
                load.MakeGenericMethod(dataRowType).Invoke(this, new object[] { dataTableAssetName });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
