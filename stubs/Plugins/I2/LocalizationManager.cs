// Stand-in for I2 Localization's LocalizationManager: the current language (remembered in PlayerPrefs as I2 does) and term
// lookups over the loaded language sources.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Keeps the current language, chosen lazily as the saved PlayerPrefs language if the sources
    /// list it, else the first language listed, else English. A term resolves from the first source
    /// with a non-empty entry for that language, and a successful language change re-localizes
    /// every Localize component found.
    /// </summary>
    public static class LocalizationManager
    {
        static List<LanguageSource> sources;
        static string currentLanguage;

        // One source, read on first use from the CSV resource "I2Languages".
        public static List<LanguageSource> Sources
        {
            get
            {
                if (sources == null) sources = new List<LanguageSource> { LanguageSource.Load("I2Languages") };
                return sources;
            }
        }

        public static string CurrentLanguage
        {
            get
            {
                if (currentLanguage == null)
                {
                    // the language chosen in an earlier run, kept in PlayerPrefs as "I2 Language", else the first
                    List<string> all = GetAllLanguages();
                    string saved = PlayerPrefs.GetString("I2 Language", string.Empty);
                    currentLanguage = all.Contains(saved) ? saved : all.Count > 0 ? all[0] : "English";
                }
                return currentLanguage;
            }
            set
            {
                if (value == CurrentLanguage) return;
                if (!Sources.Exists(s => s.GetLanguageIndex(value) >= 0))
                {
                    Debug.LogWarning("I2 Localization: language '" + value + "' is not in the language sources; keeping " + currentLanguage);
                    return;
                }
                currentLanguage = value;
                PlayerPrefs.SetString("I2 Language", value);
                LocalizeAll();
            }
        }

        public static string GetTermTranslation(string term)
        {
            string translation;
            return TryGetTermTranslation(term, out translation) ? translation : null;
        }

        public static bool TryGetTermTranslation(string term, out string translation)
        {
            translation = null;
            if (string.IsNullOrEmpty(term)) return false;
            foreach (LanguageSource source in Sources)
            {
                TermData data = source.GetTermData(term);
                int index = source.GetLanguageIndex(CurrentLanguage);
                if (data == null || index < 0 || index >= data.Languages.Length || string.IsNullOrEmpty(data.Languages[index])) continue;
                translation = data.Languages[index];
                return true;
            }
            return false;
        }

        public static List<string> GetAllLanguages()
        {
            var all = new List<string>();
            foreach (LanguageSource source in Sources)
                foreach (string language in source.GetLanguages())
                    if (!all.Contains(language)) all.Add(language);
            return all;
        }

        public static void LocalizeAll()
        {
            foreach (Localize localize in Object.FindObjectsOfType<Localize>()) localize.OnLocalize();
        }
    }
}
