// Stand-in for the studio's native mobile plugin (billing, ads, analytics, cross promotion, downloads); it answers unpaid.
public static class mobileIntegration
{
	public const string PRODUCT_ID = "train_crisis";

	public static string id_banner = string.Empty;
	public static string titulo = string.Empty;
	public static string descripcion = string.Empty;

	// Test hooks: the answer the next purchase gets (0 paid, 2 cancelled, 3 failed), the restored
	// products (a JSON array), the price list initInapps gives (a JSON object), the banner on offer.
	public static int purchaseAnswer = 2;
	public static string restoredProducts = string.Empty;
	public static string prices = string.Empty;
	private static string offeredId = string.Empty;
	private static string offeredTitle = string.Empty;
	private static string offeredText = string.Empty;

	private static int state = 1;
	private static string sku = string.Empty;

	public static void offerBanner(string id, string title, string text)
	{
		offeredId = id;
		offeredTitle = title;
		offeredText = text;
	}

	public static void inicializar(string url, bool lite)
	{
	}

	public static void trackPageView(string page)
	{
	}

	public static void showAd()
	{
	}

	public static void hideAd()
	{
	}

	public static void GetCrossPromotion(bool isAmazon)
	{
		if (offeredId == string.Empty)
			return;
		id_banner = offeredId;
		titulo = offeredTitle;
		descripcion = offeredText;
	}

	public static void startPurchaseInApp(string productSku)
	{
		state = purchaseAnswer;
		sku = productSku;
		UnityEngine.Debug.Log("mobileIntegration purchase " + productSku + ": " + (state == 0 ? "paid" : "not paid"));
	}

	public static int getResponseState()
	{
		return state;
	}

	public static string getSKU()
	{
		return sku;
	}

	public static void unityMessageRead()
	{
		state = 1;
	}

	public static void restorePurchases()
	{
		if (restoredProducts == string.Empty)
			return;
		state = 4;
		sku = restoredProducts;
	}

	public static string initInapps(string namesJson, string restoreJson)
	{
		return prices;
	}

	public static bool persistentDownloadExists(string file, int build)
	{
		return false;
	}

	public static string getAssetDownloadURL(string file, bool cached, int build)
	{
		return "http://assets.games.example/build" + build + "/" + file;
	}

	public static void savePersistentAsset(string file, byte[] data, int build)
	{
	}
}
