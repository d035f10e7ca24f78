using UnityEngine;

public static class GlobalData
{
	// lite build: the eras past the first levels stay locked until bought
	public static bool isLite = true;
	/// <summary>
	/// Set once, on the first menu start, to the inverse of checkGenuineVersion.
	/// </summary>
	public static bool notGeniune = false;
}
