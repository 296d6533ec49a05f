// Stand-in for I2 Localization's LocalizationManager. Not the real library: it reads the terms once from
// data/I2Languages.csv (header "Key,<language>,<language>...", one term a row, quoted fields allowed)
// and answers lookups for the current language, which it keeps in the prefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		private static List<string> languages;
		private static List<string> terms;
		/// <summary>
		/// Term → its texts, one per language, in the order of languages.
		/// </summary>
		private static Dictionary<string, string[]> texts;
		private const string LanguagePrefsKey = "I2 Language";

		/// <summary>
		/// The language last set, kept in the prefs; the first language of the file until one is set.
		/// Setting a language the file does not have keeps the current one.
		/// </summary>
		public static string CurrentLanguage
		{
			get
			{
				Load();
				string saved = UnityEngine.PlayerPrefs.GetString(LanguagePrefsKey, "");
				return languages.Contains(saved) ? saved : languages[0];
			}
			set
			{
				Load();
				if (languages.Contains(value))
					UnityEngine.PlayerPrefs.SetString(LanguagePrefsKey, value);
			}
		}

		/// <summary>
		/// The term's text in the current language, or null when the term is not in the file.
		/// The RTL options are ignored: no language in the file is written right to left.
		/// </summary>
		public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0)
		{
			Load();
			string[] row;
			if (Term == null || !texts.TryGetValue(Term, out row))
				return null;
			return row[languages.IndexOf(CurrentLanguage)];
		}

		public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true)
		{
			Load();
			return languages.Contains(Language);
		}

		public static List<string> GetAllLanguages()
		{
			Load();
			return new List<string>(languages);
		}

		public static List<string> GetTermsList()
		{
			Load();
			return new List<string>(terms);
		}

		private static void Load()
		{
			if (languages != null)
				return;
			List<List<string>> rows = ParseCsv(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "I2Languages.csv")));
			languages = rows[0].GetRange(1, rows[0].Count - 1);
			terms = new List<string>();
			texts = new Dictionary<string, string[]>();
			for (int i = 1; i < rows.Count; i++)
			{
				List<string> row = rows[i];
				if (row.Count == 1 && row[0] == "")
					continue;
				string[] values = new string[languages.Count];
				for (int l = 0; l < values.Length; l++)
					values[l] = l + 1 < row.Count ? row[l + 1] : "";
				terms.Add(row[0]);
				texts[row[0]] = values;
			}
		}

		/// <summary>
		/// Splits CSV text into rows of fields. A quoted field may hold commas, line breaks and doubled quotes.
		/// </summary>
		private static List<List<string>> ParseCsv(string text)
		{
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
					{
						field.Append('"');
						i++;
					}
					else if (c == '"')
						quoted = false;
					else
						field.Append(c);
				}
				else if (c == '"')
					quoted = true;
				else if (c == ',')
				{
					row.Add(field.ToString());
					field.Clear();
				}
				else if (c == '\n')
				{
					row.Add(field.ToString());
					field.Clear();
					rows.Add(row);
					row = new List<string>();
				}
				else if (c != '\r')
					field.Append(c);
			}
			if (field.Length > 0 || row.Count > 0)
			{
				row.Add(field.ToString());
				rows.Add(row);
			}
			return rows;
		}
	}
}
