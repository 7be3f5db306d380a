// Stand-in for the localisation source: terms as "CATEGORY/TERM", read from a texts file whose
// lines are "CATEGORY/TERM=text".
using System.Collections.Generic;

public class LanguageSource
{
	Dictionary<string, string> terms = new Dictionary<string, string>();

	public LanguageSource(string texts)
	{
		foreach (string line in texts.Split('\n'))
		{
			int equals = line.IndexOf('=');
			if (equals > 0)
				terms[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
		}
	}

	public string GetTermTranslation(string term)
	{
		string text;
		return terms.TryGetValue(term, out text) ? text : null;
	}
}
