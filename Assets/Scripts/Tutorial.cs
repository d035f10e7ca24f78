/*
 * Declares public static language indices and a demo string.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {
	public static int LANG_EN = 0;
	public static int LANG_ES = 1;
	public static string demo = "camión";
}
