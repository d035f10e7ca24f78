/*
 * Static configuration for worlds and levels: per-world level tables, coin costs and awards, the
 * shared coins_manager, and store links. Helpers pick the link for the current store and build
 * scene file names.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelSelection : MonoBehaviour
{
	public static int buildNumber=4;

	public static int era_unlock_price=5000;
	public static int SKIP_LEVEL_COST=2500;
	public static int SPEED_CONTROL_COST=1000;
	public static int REMOVE_GHOSTS_COST=1500;
	public static int REMOVE_CARS_COST=1500;
	public static int STAR_LEVEL_AWARD=50;
	public static int COOKIES_LEVEL_AWARD=10;
	public static string money_symbol="â‚¬";

	public static string[] LevelPath = new string[]{"level_city_","level_cusco_","level_desert_","level_jungle_"};

	public static string[] LevelFolderPath = new string[]{"City/","Cusco/","Desert/","Jungle/"};

	public static string[] LevelButton = new string[]{"w1","w2","w3","w4"};
	/// <summary>
	/// One row per world in LevelPath order, with ten values each, matching LevelCount.
	/// </summary>
	public static int[][] LevelStarsNeeded = new int[][]{
		new int[]{0,0,0,0,8,0,0,0,0,20},
		new int[]{0,0,0,0,8,0,0,0,0,20},
		new int[]{0,0,0,0,8,0,0,0,0,20},
		new int[]{0,0,0,0,8,0,0,0,0,20}
	};
	public static int[] LevelCount = new int[]{10,10,10,10};
	/// <summary>
	/// Per-world counts: only the first world starts with levels unlocked.
	/// </summary>
	public static int[] LevelsUnlocked = new int[]{5,0,0,0};


	public static int[] LevelsNew = new int[]{0,0,0,0};

	public static int[][] LevelNumbers = new int[][]{
		new int[]{1,2,3,4,5,6,7,8,9,10},
		new int[]{1,2,3,4,5,6,7,8,9,10},
		new int[]{1,2,3,4,5,6,7,8,9,10},
		new int[]{1,2,3,4,5,6,7,8,9,10}
	};

	public static int[][] LevelIntros = new int[][]{
		new int[]{1,0,1,0,2,1,1,0,0,2},
		new int[]{1,0,1,0,2,1,0,1,0,2},
		new int[]{1,0,1,0,2,1,0,1,0,2},
		new int[]{1,0,1,0,0,1,0,1,0,2}
	};

	public static bool isAmazon=false;
	public static bool isSamsung=false;

	public static PointsManager coins_manager;

	public static string market_url_lite="market://details?id=com.example.traingame";
	public static string market_url_full="market://details?id=com.example.traingamepro";
	public static string appstore_url_lite="https://itunes.apple.com/us/app/train-crisis/idAPPSTORE_LITE_ID";
	public static string appstore_url_full="https://itunes.apple.com/us/app/train-crisis-pro/idAPPSTORE_FULL_ID";
	public static string chrome_web_store_url_full="http://chrome.google.com/webstore/detail/CHROME_WEBSTORE_APP_ID";
	public static string amazon_url_full="http://www.amazon.com/gp/mas/dl/android?p=com.example.traingamepro";
	public static string amazon_url_lite="http://www.amazon.com/gp/mas/dl/android?p=com.example.traingame";
	public static string samsung_url_full="samsungapps://ProductDetail/com.example.traingamepro";
	public static string samsung_url_lite="samsungapps://ProductDetail/com.example.traingame";
	
	/// <summary>
	/// Combines the world prefix with the lower-cased platform name, e.g. world 1 on Android gives
	/// "level_cusco_android.unity".
	/// </summary>
	public static string getEraFilename(int world_num)
	{
		return LevelPath[world_num]+Application.platform.ToString().ToLower() + ".unity";
	}
	
	/// <summary>
	/// Amazon takes precedence over Samsung; if neither flag is set, the market link is used.
	/// </summary>
	public static string getUrlFull()
	{
		if (isAmazon)
			return amazon_url_full;
		
		if (isSamsung)
			return samsung_url_full;
		
		return market_url_full;
	}
	
	/// <summary>
	/// Full builds reuse getUrlFull; lite builds pick the lite link with the same Amazon, Samsung,
	/// market order.
	/// </summary>
	public static string getUrlCurrent()
	{
		if (!GlobalData.isLite)
			return getUrlFull();
		else
		{
			if (isAmazon)
				return amazon_url_lite;
			
			if (isSamsung)
				return samsung_url_lite;
			
			return market_url_lite;
		}
	}
	
	/// <summary>
	/// Always opens the full version's link, whatever GlobalData.isLite says.
	/// </summary>
	public static void goToAppStore()
	{
		Application.OpenURL(getUrlFull());
	}
}
