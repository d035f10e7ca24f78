using UnityEngine;

public partial class MainMenu
{
	// "1234567" -> "1,234,567" with the locale's mile_separator, read here too when no menu has read it yet
	public static string formatNumber(string number)
	{
		if (mile_separator == null) mile_separator = LocaleManager.getLiteral("mile_separator");
		string sign = "";
		if (number.StartsWith("-"))
		{
			sign = "-";
			number = number.Substring(1);
		}

		string result = "";
		for (int i = 0; i < number.Length; i++)
		{
			if (i > 0 && (number.Length - i) % 3 == 0)
				result += mile_separator;
			result += number[i];
		}
		return sign + result;
	}
}
