// Stand-in for I2 Localization's LanguageSource, LanguageData and TermData: languages and terms read from a CSV TextAsset.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public class LanguageData
    {
        public string Name;
        public string Code;
    }

    public class TermData
    {
        public string Term;
        public string[] Languages;
    }

    public class LanguageSource
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public List<TermData> mTerms = new List<TermData>();

        // The CSV's header is `Key,<Language>,...` (a name may end in " [code]"), then one row per term;
        // without the resource the source knows only English and no terms.
        internal static LanguageSource Load(string resource)
        {
            var source = new LanguageSource();
            TextAsset asset = Resources.Load<TextAsset>(resource);
            List<List<string>> rows = asset == null ? new List<List<string>>() : ReadCsv(asset.text);
            if (rows.Count == 0 || rows[0].Count < 2)
            {
                source.mLanguages.Add(new LanguageData { Name = "English", Code = "en" });
                return source;
            }
            for (int i = 1; i < rows[0].Count; i++)
            {
                string name = rows[0][i].Trim();
                int open = name.LastIndexOf(" [", StringComparison.Ordinal);
                // "French [fr]" gives open = 6 and Substring(8, 2), so the code is "fr"; a name
                // without a bracketed tail gets "".
                string code = open >= 0 && name.EndsWith("]") ? name.Substring(open + 2, name.Length - open - 3) : "";
                source.mLanguages.Add(new LanguageData { Name = name, Code = code });
            }
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
                var term = new TermData { Term = row[0], Languages = new string[source.mLanguages.Count] };
                // A row shorter than the header is padded with "": header Key,English,French and
                // row Hello,Hi give Languages {"Hi", ""}.
                for (int i = 0; i < term.Languages.Length; i++) term.Languages[i] = i + 1 < row.Count ? row[i + 1] : "";
                source.mTerms.Add(term);
            }
            return source;
        }

        public TermData GetTermData(string term)
        {
            return mTerms.Find(t => t.Term == term);
        }

        public int GetLanguageIndex(string language)
        {
            int index = mLanguages.FindIndex(l => l.Name == language);
            // Unlike I2's GetLanguageIndex, which by default also matches a name that differs only
            // in its region, this stub falls back only to a case-insensitive match of the full
            // name, so "English (United States)" does not find a column named "English" and gives
            // -1.
            return index >= 0 ? index : mLanguages.FindIndex(l => string.Equals(l.Name, language, StringComparison.OrdinalIgnoreCase));
        }

        public List<string> GetLanguages()
        {
            return mLanguages.ConvertAll(l => l.Name);
        }

        // Comma-separated rows; a quoted field may hold commas, newlines and doubled quotes.
        static List<List<string>> ReadCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, rowHasData = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') { quoted = true; rowHasData = true; }
                else if (c == ',') { row.Add(field.ToString()); field.Clear(); rowHasData = true; }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    if (rowHasData || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
                    row = new List<string>();
                    field.Clear();
                    rowHasData = false;
                }
                else { field.Append(c); rowHasData = true; }
            }
            if (rowHasData || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
            return rows;
        }
    }
}
