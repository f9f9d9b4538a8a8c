// Stand-in for I2 Localization's LanguageSourceData (outside library, not served by NuGet): terms and their translations read from CSV.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace I2.Loc
{
    /// <summary>How Import_CSV combines the new terms with the ones already held.</summary>
    public enum eSpreadsheetUpdateMode
    {
        None,
        Replace,
        Merge,
        AddNewTerms
    }

    public class LanguageSourceData
    {
        /// <summary>The category whose terms carry no prefix.</summary>
        internal const string EmptyCategory = "Default";

        internal readonly List<string> Languages = new List<string>();
        internal readonly Dictionary<string, Dictionary<string, string>> Terms = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Reads a CSV whose header is Key, optional Type and Desc columns, then one column per language. Terms of a
        /// category other than the default one get the prefix "Category/". Returns an error text, or "" on success.
        /// </summary>
        public string Import_CSV(string Category, string CSVstring, eSpreadsheetUpdateMode UpdateMode = eSpreadsheetUpdateMode.Replace, char Separator = ',')
        {
            if (UpdateMode == eSpreadsheetUpdateMode.None) return string.Empty;
            List<string[]> rows = ReadCsv(CSVstring ?? string.Empty, Separator);
            if (rows.Count == 0) return "Bad Spreadsheet Format: no header";
            string[] header = rows[0];
            if (header.Length == 0 || !string.Equals(header[0].Trim(), "Key", StringComparison.OrdinalIgnoreCase))
                return "Bad Spreadsheet Format: the first column must be Key";
            var languageColumns = new List<(int column, string language)>();
            for (int i = 1; i < header.Length; i++)
            {
                string name = header[i].Trim();
                if (name.Length == 0 || name.Equals("Type", StringComparison.OrdinalIgnoreCase) ||
                    name.Equals("Desc", StringComparison.OrdinalIgnoreCase) || name.Equals("Description", StringComparison.OrdinalIgnoreCase)) continue;
                int code = name.IndexOf(" [", StringComparison.Ordinal);
                // A header such as "English [en]" keeps only "English" here, and the bracketed
                // code is dropped; I2 itself keeps that code with the language.
                if (code > 0 && name.EndsWith("]", StringComparison.Ordinal)) name = name.Substring(0, code);
                languageColumns.Add((i, AddLanguage(name)));
            }
            string prefix = string.IsNullOrEmpty(Category) || Category == EmptyCategory ? string.Empty : Category + "/";
            if (UpdateMode == eSpreadsheetUpdateMode.Replace)
            {
                foreach (string key in Terms.Keys.Where(k => InCategory(k, prefix)).ToArray()) Terms.Remove(key);
            }
            foreach (string[] row in rows.Skip(1))
            {
                if (row.Length == 0 || string.IsNullOrWhiteSpace(row[0])) continue;
                string term = prefix + row[0].Trim();
                bool exists = Terms.TryGetValue(term, out var translations);
                if (exists && UpdateMode == eSpreadsheetUpdateMode.AddNewTerms) continue;
                if (!exists) Terms[term] = translations = new Dictionary<string, string>();
                foreach (var (column, language) in languageColumns)
                {
                    string text = column < row.Length ? row[column] : string.Empty;
                    if (!string.IsNullOrEmpty(text) || !exists) translations[language] = text;
                }
            }
            return string.Empty;
        }

        internal bool HasLanguage(string language) => FindLanguage(language) != null;

        internal string FindLanguage(string language) =>
            Languages.FirstOrDefault(l => string.Equals(l, language?.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>The term's text in the language, or null when the term or its translation is missing.</summary>
        internal string GetTranslation(string term, string language)
        {
            if (term == null || !Terms.TryGetValue(term, out var translations)) return null;
            return translations.TryGetValue(language ?? string.Empty, out var text) && !string.IsNullOrEmpty(text) ? text : null;
        }

        private string AddLanguage(string name)
        {
            string known = FindLanguage(name);
            if (known != null) return known;
            Languages.Add(name);
            return name;
        }

        private static bool InCategory(string term, string prefix) =>
            prefix.Length == 0 ? term.IndexOf('/') < 0 : term.StartsWith(prefix, StringComparison.Ordinal);

        // RFC 4180 reading: quoted fields may hold separators, doubled quotes and line breaks.
        private static List<string[]> ReadCsv(string text, char separator)
        {
            var rows = new List<string[]>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else quoted = false;
                    continue;
                }
                if (c == '"')
                {
                    quoted = true;
                    any = true;
                }
                else if (c == separator)
                {
                    row.Add(field.ToString());
                    field.Clear();
                    any = true;
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    if (any || field.Length > 0)
                    {
                        row.Add(field.ToString());
                        rows.Add(row.ToArray());
                    }
                    row.Clear();
                    field.Clear();
                    any = false;
                }
                else if (c != '\uFEFF' || i > 0)
                {
                    field.Append(c);
                    any = true;
                }
            }
            if (any || field.Length > 0)
            {
                row.Add(field.ToString());
                rows.Add(row.ToArray());
            }
            return rows;
        }
    }
}
