// Stand-in for the Game Center plugin (sign-in and leaderboards); not available here, scores are only logged.
using UnityEngine;

public static class GameCenterBinding
{
	public static bool isGameCenterAvailable()
	{
		return false;
	}

	public static void authenticateLocalPlayer()
	{
	}

	public static void reportScore(long score, string leaderboardId)
	{
		Debug.Log("GameCenter reportScore " + leaderboardId + " " + score);
	}
}
