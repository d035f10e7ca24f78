// Stand-in for the AdMob ads plugin; no ad is ever shown.
public static class AdMob
{
	public static bool getIsThereAd()
	{
		return false;
	}

	public static float getBannerHeight()
	{
		return 0;
	}

	public static bool showInterstitial()
	{
		return false;
	}

	public static void hideAd()
	{
	}
}
