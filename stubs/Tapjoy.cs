// Stand-in for the Tapjoy offer-wall plugin; keeps the device's points balance across starts (under a key of its own in
// the PlayerPrefs file) and answers on a later frame.
using System;
using UnityEngine;

public enum TapjoyViewType
{
	OFFERWALL
}

public static class TapjoyPlugin
{
	public static int balance
	{
		get { return PlayerPrefs.GetInt("TapjoyPlugin.balance"); }
		set { PlayerPrefs.SetInt("TapjoyPlugin.balance", value); PlayerPrefs.Save(); }
	}

	public static event Action<int> getTapPointsSucceeded;
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action awardTapPointsSucceeded;
	public static event Action<TapjoyViewType> viewClosed;

	public static void RequestTapjoyConnect(string appId, string secretKey)
	{
	}

	public static void GetTapPoints()
	{
		int points = balance;
		FrameLoop.Later(() => getTapPointsSucceeded?.Invoke(points));
	}

	public static void SpendTapPoints(int points)
	{
		if (points > balance)
		{
			Debug.Log("Tapjoy SpendTapPoints " + points + " refused: the balance is " + balance);
			return;
		}
		balance -= points;
		int left = balance;
		FrameLoop.Later(() => spendTapPointsSucceeded?.Invoke(left));
	}

	public static void AwardTapPoints(int points)
	{
		balance += points;
		FrameLoop.Later(() => awardTapPointsSucceeded?.Invoke());
	}

	public static void ShowOffers()
	{
		Debug.Log("Tapjoy ShowOffers: no offer wall can be shown here");
		FrameLoop.Later(() => viewClosed?.Invoke(TapjoyViewType.OFFERWALL));
	}
}
