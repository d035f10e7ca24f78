// Stand-in for the UnityScript and Boo scripting runtimes; only the types the game's scripts name.
namespace UnityScript.Lang
{
	public class Array : System.Collections.ArrayList
	{
	}
}

namespace Boo.Lang
{
	public class Hash : System.Collections.Hashtable
	{
	}
}
