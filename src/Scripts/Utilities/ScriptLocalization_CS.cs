using System;
using System.Collections.Generic;

namespace I2.Loc
{
	// The project's lookups over I2's language sources: a term in the current language, the term that
	// has a given English text, and a table from English text to one language's translations.
	public static class ScriptLocalization_CS
	{
		const string EnglishLanguage = "English (United States)";

		// The translation in the current language, or the term itself when there is none.
		public static string Get(string term)
		{
			string translation = LocalizationManager.GetTermTranslation(term);
			return string.IsNullOrEmpty(translation) ? term : translation;
		}

		// The term whose English text is english, or "" when there is none.
		public static string GetKeyFromEnglishTerm(string english, bool caseSensitive)
		{
			StringComparison comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			foreach (LanguageSource source in LocalizationManager.Sources)
			{
				int englishIndex = source.GetLanguageIndex(EnglishLanguage);
				foreach (TermData data in source.mTerms)
				{
					if (string.Equals(EnglishText(data, englishIndex), english, comparison))
					{
						return data.Term;
					}
				}
			}
			return string.Empty;
		}

		// Lower-case English text -> its translation in the language at languageIndex (terms with one only).
		public static Dictionary<string, string> GetEnglishLookup(int languageIndex)
		{
			Dictionary<string, string> lookup = new Dictionary<string, string>();
			foreach (LanguageSource source in LocalizationManager.Sources)
			{
				int englishIndex = source.GetLanguageIndex(EnglishLanguage);
				foreach (TermData data in source.mTerms)
				{
					if (languageIndex < 0 || languageIndex >= data.Languages.Length || string.IsNullOrEmpty(data.Languages[languageIndex]))
					{
						continue;
					}

					string key = EnglishText(data, englishIndex).ToLower();
					if (!lookup.ContainsKey(key))
					{
						lookup.Add(key, data.Languages[languageIndex]);
					}
				}
			}
			return lookup;
		}

		static string EnglishText(TermData data, int englishIndex)
		{
			if (englishIndex >= 0 && englishIndex < data.Languages.Length && !string.IsNullOrEmpty(data.Languages[englishIndex]))
			{
				return data.Languages[englishIndex];
			}
			return data.Term;
		}
	}
}
