// Stand-in for the JSONParse script (a JSON reader): System.Text.Json parses; objects become Hashtable, arrays
// UnityScript.Lang.Array, numbers double, as the script gave them.
using System.Collections;
using System.Text.Json;

// C# forbids a member named like its class, so the static JSONParse(string) is inherited from this base.
public class JSONParseBase
{
	public static object JSONParse(string json)
	{
		using (JsonDocument doc = JsonDocument.Parse(json))
			return Convert(doc.RootElement);
	}

	static object Convert(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
				return table;
			case JsonValueKind.Array:
				UnityScript.Lang.Array list = new UnityScript.Lang.Array();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}

public class JSONParse : JSONParseBase
{
}
