// Stand-in for the I2 localization package's LanguageSource: one language table read from a CSV
// file whose first row names the languages (after "Term") and second row gives their codes; each
// further row is a term and its translations, in that order. Fields may be quoted ("a, b").
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
	public class LanguageSource
	{
		public readonly List<string> languages = new List<string>(), codes = new List<string>();
		public readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

		public static LanguageSource FromCsv(string path)
		{
			var source = new LanguageSource();
			string[] lines = File.ReadAllLines(path);
			for (int i = 0; i < lines.Length; i++)
			{
				if (lines[i].Trim().Length == 0) continue;
				List<string> cells = Split(lines[i]);
				string key = cells[0];
				cells.RemoveAt(0);
				if (i == 0) source.languages.AddRange(cells);
				else if (i == 1) source.codes.AddRange(cells);
				else source.terms[key] = cells.ToArray();
			}
			return source;
		}

		static List<string> Split(string line)
		{
			var cells = new List<string>();
			var cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"') { cell.Append('"'); i++; }
				else if (c == '"') quoted = !quoted;
				else if (c == ',' && !quoted) { cells.Add(cell.ToString()); cell.Clear(); }
				else cell.Append(c);
			}
			cells.Add(cell.ToString());
			return cells;
		}

		public bool TryGetTranslation(string term, string language, out string translation)
		{
			translation = null;
			int index = languages.IndexOf(language);
			if (term == null || index < 0 || !terms.TryGetValue(term, out string[] row) || index >= row.Length || row[index].Length == 0)
				return false;
			translation = row[index];
			return true;
		}
	}
}
