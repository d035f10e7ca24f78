// Stand-in for the JSONParse script (a JSON reader); objects become Hashtable, arrays UnityScript.Lang.Array, numbers double.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

// C# forbids a member named like its class, so the static JSONParse(string) is inherited from this base.
public class JSONParseBase
{
	public static object JSONParse(string json)
	{
		int pos = 0;
		object value = ReadValue(json, ref pos);
		SkipSpace(json, ref pos);
		if (pos != json.Length)
			throw Error(json, pos);
		return value;
	}

	private static object ReadValue(string s, ref int pos)
	{
		SkipSpace(s, ref pos);
		if (pos >= s.Length)
			throw Error(s, pos);
		char c = s[pos];
		if (c == '{')
			return ReadObject(s, ref pos);
		if (c == '[')
			return ReadArray(s, ref pos);
		if (c == '"')
			return ReadString(s, ref pos);
		if (c == '-' || char.IsDigit(c))
			return ReadNumber(s, ref pos);
		if (ReadWord(s, ref pos, "true"))
			return true;
		if (ReadWord(s, ref pos, "false"))
			return false;
		if (ReadWord(s, ref pos, "null"))
			return null;
		throw Error(s, pos);
	}

	private static Hashtable ReadObject(string s, ref int pos)
	{
		Hashtable table = new Hashtable();
		pos++;
		SkipSpace(s, ref pos);
		if (pos < s.Length && s[pos] == '}')
		{
			pos++;
			return table;
		}
		while (true)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length || s[pos] != '"')
				throw Error(s, pos);
			string key = ReadString(s, ref pos);
			Expect(s, ref pos, ':');
			table[key] = ReadValue(s, ref pos);
			SkipSpace(s, ref pos);
			if (pos < s.Length && s[pos] == ',')
			{
				pos++;
				continue;
			}
			Expect(s, ref pos, '}');
			return table;
		}
	}

	private static UnityScript.Lang.Array ReadArray(string s, ref int pos)
	{
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		pos++;
		SkipSpace(s, ref pos);
		if (pos < s.Length && s[pos] == ']')
		{
			pos++;
			return array;
		}
		while (true)
		{
			array.Add(ReadValue(s, ref pos));
			SkipSpace(s, ref pos);
			if (pos < s.Length && s[pos] == ',')
			{
				pos++;
				continue;
			}
			Expect(s, ref pos, ']');
			return array;
		}
	}

	private static string ReadString(string s, ref int pos)
	{
		StringBuilder text = new StringBuilder();
		pos++;
		while (pos < s.Length)
		{
			char c = s[pos++];
			if (c == '"')
				return text.ToString();
			if (c != '\\')
			{
				text.Append(c);
				continue;
			}
			if (pos >= s.Length)
				break;
			char e = s[pos++];
			switch (e)
			{
				case '"': text.Append('"'); break;
				case '\\': text.Append('\\'); break;
				case '/': text.Append('/'); break;
				case 'b': text.Append('\b'); break;
				case 'f': text.Append('\f'); break;
				case 'n': text.Append('\n'); break;
				case 'r': text.Append('\r'); break;
				case 't': text.Append('\t'); break;
				case 'u':
					if (pos + 4 > s.Length)
						throw Error(s, pos);
					text.Append((char) int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					pos += 4;
					break;
				default: throw Error(s, pos - 1);
			}
		}
		throw Error(s, pos);
	}

	private static double ReadNumber(string s, ref int pos)
	{
		int start = pos;
		while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
			pos++;
		double number;
		if (!double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			throw Error(s, start);
		return number;
	}

	private static bool ReadWord(string s, ref int pos, string word)
	{
		if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0)
			return false;
		pos += word.Length;
		return true;
	}

	private static void Expect(string s, ref int pos, char c)
	{
		SkipSpace(s, ref pos);
		if (pos >= s.Length || s[pos] != c)
			throw Error(s, pos);
		pos++;
	}

	private static void SkipSpace(string s, ref int pos)
	{
		while (pos < s.Length && char.IsWhiteSpace(s[pos]))
			pos++;
	}

	private static FormatException Error(string s, int pos)
	{
		return new FormatException("JSONParse: unexpected input at " + pos + " in " + s);
	}
}

public class JSONParse : JSONParseBase
{
}
