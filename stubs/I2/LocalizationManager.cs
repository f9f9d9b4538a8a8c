// Stand-in for I2 Localization's LocalizationManager (outside library, not served by NuGet): language and terms from Assets/I2/Languages.csv.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static List<LanguageSourceData> sources;
        private static string currentLanguage;

        static LocalizationManager()
        {
            EngineLoop.Resetting += () =>
            {
                sources = null;
                currentLanguage = null;
            };
        }

        /// <summary>The term sources; the first is read from Application.dataPath/I2/Languages.csv (none there means no terms).</summary>
        public static List<LanguageSourceData> Sources
        {
            get
            {
                if (sources == null)
                {
                    sources = new List<LanguageSourceData> { LoadDefaultSource() };
                }
                return sources;
            }
        }

        /// <summary>
        /// The language in use: English when the terms have it, else their first language. Setting a language the terms
        /// lack is ignored (unless no languages are known at all), and a change relocalizes everything.
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                if (currentLanguage == null)
                {
                    string first = null;
                    foreach (var source in Sources) first ??= source.Languages.Count > 0 ? source.Languages[0] : null;
                    currentLanguage = FindLanguage("English") ?? first ?? "English";
                }
                return currentLanguage;
            }
            set
            {
                string language = FindLanguage(value);
                if (language == null)
                {
                    if (string.IsNullOrEmpty(value) || HasAnyLanguage())
                    {
                        Debug.LogWarning($"[I2] Language '{value}' is not in the sources; keeping '{CurrentLanguage}'.");
                        return;
                    }
                    language = value;
                }
                if (language == CurrentLanguage) return;
                currentLanguage = language;
                LocalizeAll(true);
            }
        }

        /// <summary>True when some source has a column for the language.</summary>
        public static bool HasLanguage(string language) => FindLanguage(language) != null;

        /// <summary>
        /// Refreshes localized texts: sends OnLocalize to every active behaviour that has it, as I2 does to its
        /// Localize components.
        /// </summary>
        public static void LocalizeAll(bool Force = false)
        {
            foreach (var root in EngineLoop.RootObjects()) Send(root.transform);
        }

        /// <summary>The term in the current language; a term with no translation gives the term itself.</summary>
        internal static string GetTranslation(string term)
        {
            if (string.IsNullOrEmpty(term)) return term ?? string.Empty;
            string language = CurrentLanguage;
            foreach (var source in Sources)
            {
                string text = source.GetTranslation(term, language);
                if (text != null) return text;
            }
            return term;
        }

        private static void Send(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return;
            EngineLoop.SendToObject(t.gameObject, "OnLocalize");
            foreach (Transform child in t) Send(child);
        }

        private static string FindLanguage(string language)
        {
            foreach (var source in Sources)
            {
                string found = source.FindLanguage(language);
                if (found != null) return found;
            }
            return null;
        }

        private static bool HasAnyLanguage()
        {
            foreach (var source in Sources)
            {
                if (source.Languages.Count > 0) return true;
            }
            return false;
        }

        private static LanguageSourceData LoadDefaultSource()
        {
            var source = new LanguageSourceData();
            string path = Path.Combine(Application.dataPath, "I2", "Languages.csv");
            try
            {
                if (File.Exists(path))
                {
                    string error = source.Import_CSV(string.Empty, File.ReadAllText(path), eSpreadsheetUpdateMode.Replace);
                    if (!string.IsNullOrEmpty(error)) Debug.LogError($"[I2] {path}: {error}");
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Debug.LogError($"[I2] Could not read {path}: {e.Message}");
            }
            return source;
        }
    }
}
