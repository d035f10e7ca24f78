/*
 * Runs the in-game store. It hands purchase requests to mobileIntegration, then polls that bridge
 * once per real-time second in Update for a result state and SKU. Each outcome goes to a callback,
 * and successful ones reach inAppbillingCallback, which credits coins or unlocks eras. Start
 * registers every product id with the bridge, takes any prices it returns, asks for a restore of
 * past purchases, and lays out the buttons that OnGUI draws while is_enabled is true. The static
 * response_received flag links purchase flow and UI: requestPurchase clears it, which greys out
 * the product buttons, and the complete, cancel and error callbacks set it again. TapjoyPlugin
 * events keep the coin balance in step with offer points.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class InAppPayments : MonoBehaviour
{
	/// <summary>
	/// Whole seconds of Time.realtimeSinceStartup at the last poll; Update compares against it so
	/// the bridge is queried at most once per second.
	/// </summary>
	public int previousTime;
	
	/// <summary>
	/// Result codes compared with the integer that mobileIntegration.getResponseState returns in
	/// Update.
	/// </summary>
	public const int STATE_COMPLETE_OK = 0;
	public const int STATE_PENDING = 1;
	public const int STATE_COMPLETE_CANCEL = 2;
	public const int STATE_COMPLETE_FAIL = 3;
	public const int STATE_COMPLETE_RESTORE = 4;

	public static bool is_enabled;
	private Texture tex_level_complete;
	private Texture tex_get_free;
	private Texture tex_backbutton;
	private Texture tex_background;
	private GUIStyle butstyle;
	private Rect rect_button_back;
	private Texture[] iconTextures;
	private Rect[] rectItems;

	public static string buy_coins_10000 = "coins_10000";
	public static string buy_coins_25000 = "coins_25000";
	public static string buy_coins_50000 = "coins_50000";
	public static string buy_unlock_era_city = "unlock_era_city";
	public static string buy_unlock_era_cusco = "unlock_era_cusco";
	public static string buy_unlock_era_desert = "unlock_era_desert";
	public static string buy_unlock_era_jungle = "unlock_era_jungle";
	public static string[] eras_ids = new string[] { buy_unlock_era_city, buy_unlock_era_cusco, buy_unlock_era_desert, buy_unlock_era_jungle };

	/// <summary>
	/// Last state and SKU read from the bridge. For STATE_COMPLETE_RESTORE, skuCode carries a JSON
	/// array of product ids rather than one id.
	/// </summary>
	public static int responseCode=STATE_PENDING;
	public static string skuCode=string.Empty;
	/// <summary>
	/// False only between requestPurchase and a complete, cancel or error callback; OnGUI disables
	/// the product buttons while it is false.
	/// </summary>
	private static bool response_received=true;

	/// <summary>
	/// Entries with an empty name_literal, which are the four era unlocks, get no store button.
	/// Entries marked permanent (the last argument) go into the restore list built by
	/// retrieveInAppPrices.
	/// </summary>
	public static InAppProduct[] ProductsList
		= new InAppProduct[7] {
		new InAppProduct(1, buy_coins_10000,"10000_coins","10000_coins_desc","0.89 EUR","coins_10000_114",false),
		new InAppProduct(2, buy_coins_25000,"25000_coins","25000_coins_desc","0.89 EUR","coins_25000_114",false),
		new InAppProduct(3, buy_coins_50000,"50000_coins","50000_coins_desc","0.89 EUR","coins_50000_114",false),
		new InAppProduct(4, buy_unlock_era_city,string.Empty,string.Empty,"0.89 EUR",string.Empty,true),
		new InAppProduct(5, buy_unlock_era_cusco,string.Empty,string.Empty,"0.89 EUR",string.Empty,true),
		new InAppProduct(6, buy_unlock_era_desert,string.Empty,string.Empty,"0.89 EUR",string.Empty,true),
		new InAppProduct(7, buy_unlock_era_jungle,string.Empty,string.Empty,"0.89 EUR",string.Empty,true)
	};


	/// <summary>
	/// Indexed like eras_ids: 0 city, 1 cusco, 2 desert, 3 jungle, the same numbers
	/// inAppbillingCallback passes to unlockEra.
	/// </summary>
	public static bool[] unlocked_eras = new bool[4] { false, false, false, false };

	/// <summary>
	/// Era index to unlock once a TapjoyPlugin point spend succeeds; -1 means none, and unlockEra
	/// ignores it.
	/// </summary>
	public static int tapjoy_level_to_unlock=-1;


	/// <summary>
	/// Resets the state to pending before starting the native purchase, so Update keeps waiting
	/// until the bridge reports a new result.
	/// </summary>
	public static void requestPurchase(string name)
	{
		response_received=false;
		responseCode = STATE_PENDING;

		mobileIntegration.startPurchaseInApp(name);
	}

	/// <summary>
	/// Reopens the store buttons, tells the bridge the message was read, then grants the product.
	/// </summary>
	public virtual void purchaseCompleteCallback(string productId)
	{
		response_received=true;
		mobileIntegration.unityMessageRead();
		inAppbillingCallback(productId, STATE_COMPLETE_OK);
	}

	/// <summary>
	/// Nothing is granted; the state goes back to pending so no outcome is acted on again.
	/// </summary>
	public virtual void purchaseCancelledCallback(string productId)
	{
		response_received=true;
		mobileIntegration.unityMessageRead();
		responseCode = STATE_PENDING;
	}

	public virtual void purchaseErrorCallback(string productId)
	{
		response_received=true;
		mobileIntegration.unityMessageRead();
		responseCode = STATE_PENDING;
	}

	/// <summary>
	/// Grants a single restored product with no bridge acknowledgement or flag change.
	/// </summary>
	public virtual void purchaseRestoreCallbackSingleProduct(string product)
	{
		inAppbillingCallback(product, STATE_COMPLETE_OK);
	}

	public virtual void purchaseRestoreCallback(string productList)
	{
		mobileIntegration.unityMessageRead();

		// The payload must be a JSON array; each element is cast to a product id and granted as a
		// successful purchase.
		UnityScript.Lang.Array productLi = (UnityScript.Lang.Array) JSONParse.JSONParse(productList);

		for (int i=0; i<productLi.Count; i++)
		{
			inAppbillingCallback((string)productLi[i],STATE_COMPLETE_OK);
		}
	}

	public virtual void productsLoadedCallback()
	{
	}

	/// <summary>
	/// Linear search by name_id; returns null when no product matches.
	/// </summary>
	public static InAppProduct getInAppProduct(string productId)
	{
		foreach (var o in ProductsList)
			if (o.name_id == productId)
				return o;
		return null;
	}

	/// <summary>
	/// Only STATE_COMPLETE_OK has any effect, and an id matching no product is ignored. Example:
	/// "unlock_era_desert" leads to unlockEra(2).
	/// </summary>
	public static void inAppbillingCallback(String code, int result)
	{
		if (result == STATE_COMPLETE_OK)
		{
			if (code == buy_coins_10000)	
			{
				UnityEngine.Debug.Log("Awarding 10000 coins");
				LevelSelection.coins_manager.AwardPoints(10000);
			}
			else if (code == buy_coins_25000)	
			{
				UnityEngine.Debug.Log("Awarding 25000 coins");
				LevelSelection.coins_manager.AwardPoints(25000);
			}
			else if (code == buy_coins_50000)	
			{
				UnityEngine.Debug.Log("Awarding 50000 coins");
				LevelSelection.coins_manager.AwardPoints(50000);
			}
			else if (code == buy_unlock_era_city)
				unlockEra(0);
			else if (code == buy_unlock_era_cusco)
				unlockEra(1);
			else if (code == buy_unlock_era_desert)
				unlockEra(2);
			else if (code == buy_unlock_era_jungle)
				unlockEra(3);
		}
	}

	/// <summary>
	/// Marks the era unlocked in memory and saves a per-device value under PlayerPrefs key
	/// "TJWorld" plus the index, e.g. "TJWorld2" for desert.
	/// </summary>
	public static void unlockEra(int level_to_unlock)
	{
		UnityEngine.Debug.Log("unlock era: "+level_to_unlock);
		// -1 is the no-era marker used by tapjoy_level_to_unlock; any other value must be 0 to 3
		// to index unlocked_eras.
		if (level_to_unlock != -1)
		{
			unlocked_eras [level_to_unlock] = true;
			UnityEngine.PlayerPrefs.SetString ("TJWorld"+level_to_unlock , EncDec.getWorldChain (level_to_unlock, "YOUR_WORLD_CHAIN_KEY", UnityEngine.SystemInfo.deviceUniqueIdentifier));
			UnityEngine.PlayerPrefs.Save ();

			level_to_unlock = -1;
		}
	}

	public virtual void OnGUI()
	{
		GUI.depth=100; 

		if (is_enabled)
		{
			// Dims the whole screen with the background texture tinted black at 70% opacity before
			// the buttons are drawn.
			GUI.color=new Color(0,0,0,0.7f);
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),tex_background);
			GUI.color=Color.white;

			// Disabling here affects only the product loop; GUI.enabled is set back to true before
			// the offer and back buttons, so those stay usable during a pending purchase.
			if (!response_received)
				GUI.enabled=false;

			butstyle.normal.background=(Texture2D)tex_level_complete;

			
			for (var j=0; j<ProductsList.Length; j++)
			{
				if (ProductsList[j].name_literal==string.Empty)
					continue;

				if (GUI.Button(rectItems[j],"",butstyle))
				{
					requestPurchase(ProductsList[j].name_id);
				}

				if (iconTextures[j]!=null)
				{
					// Icon is a square 70% of the button height, centred horizontally and placed
					// 10% of the height below the button's top edge.
					var rectChest = new Rect(rectItems[j].x+rectItems[j].width/2 - rectItems[j].height*0.35f,rectItems[j].y + rectItems[j].height*0.1f,rectItems[j].height*0.7f,rectItems[j].height*0.7f);
					GUI.DrawTexture(rectChest,iconTextures[j]);
				}

				MainMenu.showLabel(rectItems[j].x,rectItems[j].yMax + rectItems[j].height*0, rectItems[j].width,rectItems[j].height*0.2f,28,ProductsList[j].price);
			}

			GUI.enabled=true;


			butstyle.normal.background=(Texture2D)tex_get_free;
			// Button height follows the get_free texture's aspect ratio, so the image is not
			// stretched.
			if (GUI.Button(new Rect(Screen.width * 0.3f,Screen.height * 0.59f,Screen.width * 0.4f,Screen.width * 0.4f * tex_get_free.height/tex_get_free.width),string.Empty,butstyle))
			{
				TapjoyPlugin.ShowOffers();
			}
			MainMenu.showLabel(Screen.width*0.1f,Screen.height*0.48f,Screen.width*0.8f,Screen.height * 0.1f,26,LocaleManager.getLiteral("ACCEPT_OFFERS"));
			
			MainMenu.showLabel(Screen.width*0.3f,Screen.height*0.6f,Screen.width*0.35f,Screen.width*0.35f*tex_get_free.height/tex_get_free.width,40,LocaleManager.getLiteral("GET_FREE"));
			
			butstyle.normal.background=(Texture2D)tex_backbutton;
			if (GUI.Button(rect_button_back,string.Empty,butstyle))
			{
				is_enabled=false;
			}
		}
	}

	/// <summary>
	/// Keeps this object across scene loads so bridge polling and store state survive level
	/// changes.
	/// </summary>
	public virtual void Start()
	{
		DontDestroyOnLoad(gameObject);

		retrieveInAppPrices();
		mobileIntegration.restorePurchases();

		butstyle = new GUIStyle();
		tex_level_complete = (Texture)Resources.Load("Buttons/nivell");
		tex_get_free = (Texture)Resources.Load("Buttons/get_free");
		tex_backbutton = (Texture)Resources.Load("Buttons/back");
		tex_background = (Texture)Resources.Load("Textures/welcome");

		// Must run after tex_level_complete is loaded, because loadItems sizes buttons from that
		// texture's width and height.
		loadItems();

		float size_icon=Screen.width*0.1f;
		float gap=Screen.height*0.05f;
		rect_button_back=new Rect(gap,Screen.height-gap-size_icon,size_icon,size_icon);
	}

	/// <summary>
	/// Only products with a name_literal get a rectangle and icon; other slots stay default and
	/// null, and OnGUI skips them with the same test.
	/// </summary>
	public virtual void loadItems()
	{
		iconTextures = new Texture[ProductsList.Length];
		rectItems = new Rect[ProductsList.Length];
		
		float gap=Screen.width*0.025f;
		int colls=3;
		// Three columns with four gaps. Example at width 1000: gap 25, size_item (1000 - 100) / 3
		// = 300.
		float size_item=(Screen.width-gap*(colls+1))/colls;
		float height_item=size_item*tex_level_complete.height/tex_level_complete.width;
		
		for (int j=0; j<ProductsList.Length; j++)
		{
			if (ProductsList[j].name_literal==string.Empty)
				continue;
			
			// Continuing that example, the coin items sit at x = 325 * j + 30, giving 30, 355 and
			// 680, each vertically centred on a quarter of the screen height.
			rectItems[j]=new Rect((gap+size_item)*j+size_item*0.1f,Screen.height*0.25f - height_item/2,size_item,height_item);
			
			iconTextures[j] = (Texture)Resources.Load("Textures/"+ProductsList[j].icon);
		}
	}
	
	public virtual void Update()
	{
		// Flooring both sides means the body runs once when the elapsed real time crosses each
		// whole second.
		if (Mathf.Floor(Time.realtimeSinceStartup) > previousTime)
		{
			previousTime = (int) Mathf.Floor(Time.realtimeSinceStartup);

			responseCode = mobileIntegration.getResponseState();
			skuCode = mobileIntegration.getSKU();

			// A pending result returns at once; any other state is handed to the matching callback
			// with the SKU just read.
			switch (responseCode)
			{
			case STATE_PENDING:
				return;
			case STATE_COMPLETE_OK:
				purchaseCompleteCallback(skuCode);
				break;
			case STATE_COMPLETE_CANCEL:
				purchaseCancelledCallback(skuCode);
				break;
			case STATE_COMPLETE_FAIL:
				purchaseErrorCallback(skuCode);
				break;
			case STATE_COMPLETE_RESTORE:
				purchaseRestoreCallback(skuCode);
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Same lookup as getInAppProduct: null when no name_id matches.
	/// </summary>
	public static InAppProduct getProductByNameID(string name_id)
	{
		foreach (var o in ProductsList)
			if (o.name_id==name_id)
				return o;
		
		return null;
	}

	/// <summary>
	/// Builds two JSON string arrays for mobileIntegration.initInapps: every product id, and only
	/// the permanent ones for restoring. With the current table the restore array holds the four
	/// era ids.
	/// </summary>
	public static void retrieveInAppPrices()
	{
		string names="[";
		string restore="[";
		for (int i = 0; i < (ProductsList.Length); i++)
		{
			// After "[" and the first quoted id the length is above 2, so a comma is added only
			// before later entries.
			if(names.Length>2)
				names+=",";
			names+="\""+ProductsList[i].name_id+"\"";

			if(restore.Length>2)
				restore+=",";
			if (ProductsList[i].permanent)
				restore+="\""+ProductsList[i].name_id+"\"";
		}
		
		names+="]";
		restore+="]";

		// An empty reply leaves the default prices; otherwise the reply is parsed as a JSON object
		// keyed by product id, and ids it lacks keep their defaults.
		string result = mobileIntegration.initInapps(names,restore);
		if (result != string.Empty)
		{
			Hashtable jsonObj = (Hashtable) JSONParse.JSONParse(result);

			for (int i = 0; i < ProductsList.Length; i++)
			{
				if (jsonObj.Contains(ProductsList[i].name_id))
				{
					ProductsList[i].price=(string) jsonObj[ProductsList[i].name_id];
					// Replaces the euro sign with "EUR" in the displayed price.
					ProductsList[i].price = ProductsList[i].price.Replace("€","EUR");
				}
			}
		}
	}

	public virtual void OnEnable(){
		//tell our 'HandleGetTapPointsSucceeded' function
		//to listen for TapjoyPlugin's 'getTapPointsSucceeded' event
		TapjoyPlugin.getTapPointsSucceeded += HandleGetTapPointsSucceeded;
		
		//tell our 'HandleSpendTapPointsSucceeded' function
		//to listen for TapjoyPlugin's 'spendTapPointsSucceeded' event
		TapjoyPlugin.spendTapPointsSucceeded += HandleSpendTapPointsSucceeded;
		
		//tell our 'HandleAwardTapPointsSucceeded' function
		//to listen for TapjoyPlugin's 'awardTapPointsSucceeded' event
		TapjoyPlugin.awardTapPointsSucceeded += HandleAwardTapPointsSucceeded;

		TapjoyPlugin.viewClosed += HandleViewClosed;
	}
	
	//Unsubscribe the Event Handlers if the Object is disabled
	public virtual void OnDisable(){
		//stop 'HandleGetTapPointsSucceeded' function
		//from listening for TapjoyPlugin's 'getTapPointsSucceeded' event
		TapjoyPlugin.getTapPointsSucceeded -= HandleGetTapPointsSucceeded;
		
		//stop 'HandleSpendTapPointsSucceeded' function
		//from listening for TapjoyPlugin's 'spendTapPointsSucceeded' event
		TapjoyPlugin.spendTapPointsSucceeded -= HandleSpendTapPointsSucceeded;
		
		//stop 'HandleAwardTapPointsSucceeded' function
		//from listening for TapjoyPlugin's 'awardTapPointsSucceeded' event
		TapjoyPlugin.awardTapPointsSucceeded -= HandleAwardTapPointsSucceeded;

		TapjoyPlugin.viewClosed -= HandleViewClosed;
	}
	
	/// <summary>
	/// Adds the pending awarded_points to the coin balance, then zeroes them so a later award is
	/// not counted twice.
	/// </summary>
	public virtual void HandleAwardTapPointsSucceeded() {
		// add awarded_points to current_points
		LevelSelection.coins_manager.num_points = LevelSelection.coins_manager.num_points + LevelSelection.coins_manager.awarded_points;
		
		//reset for the next time
		LevelSelection.coins_manager.awarded_points = 0;
	}
	
	public virtual void HandleGetTapPointsSucceeded(int points) {
		// simply update our points
		LevelSelection.coins_manager.num_points = points;
	}

	/// <summary>
	/// Asks for the current point balance when an offer view closes; the answer arrives through
	/// HandleGetTapPointsSucceeded.
	/// </summary>
	public virtual void HandleViewClosed(TapjoyViewType type)
	{
		TapjoyPlugin.GetTapPoints();
	}
	
	/// <summary>
	/// After a successful spend, unlocks the queued era, clears the queue and stores the remaining
	/// balance.
	/// </summary>
	public virtual void HandleSpendTapPointsSucceeded(int points) {
		// debit successful, unlock
		unlockEra(tapjoy_level_to_unlock);
		// reset for next time
		tapjoy_level_to_unlock = -1;
		// store new points
		LevelSelection.coins_manager.num_points = points;
	}
}
