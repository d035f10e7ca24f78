using System;
using System.Collections.Generic;
using UnityEngine;

public class LocaleManager
{
	// texts of the current locale by key; null until loaded
	private static Dictionary<string, string> literals = null;

	// Locale file: one KEY=text a line, \n in a text is a new line, # starts a comment
	public static void loadCurrentLocale()
	{
		// Loads only once; a missing file still leaves an empty dictionary, so every lookup
		// returns its key.
		if (literals != null)
			return;

		literals = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("Locale/en") as TextAsset;
		if (asset == null)
			return;

		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			int eq = line.IndexOf('=');
			// Skips lines with no '=' or an empty key; a repeated key keeps its last text.
			if (eq <= 0)
				continue;
			// Only the key is trimmed; spaces in the text are kept.
			literals[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
		}
	}

	public static string getLiteral(string key)
	{
		loadCurrentLocale();
		string text;
		if (key != null && literals.TryGetValue(key, out text))
			return text;
		// An unknown key comes back as itself, and null comes back as null.
		return key;
	}

	public static string getLiteral(string key, string name, string value)
	{
		return getLiteral(key, new object[] { name, value });
	}

	// nameValuePairs: name, value, name, value... ; %name% in the text becomes the value
	public static string getLiteral(string key, object[] nameValuePairs)
	{
		string text = getLiteral(key);
		// A trailing name without a value is ignored.
		for (int i = 0; i + 1 < nameValuePairs.Length; i += 2)
			text = text.Replace("%" + nameValuePairs[i] + "%", "" + nameValuePairs[i + 1]);
		return text;
	}
}
