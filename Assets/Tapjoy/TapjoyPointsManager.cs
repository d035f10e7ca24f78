/*
 * Keeps points in Tapjoy. The constructor connects with credentials for Amazon or Google Play,
 * then requests the balance, and each spend or award asks Tapjoy for the balance again.
 */
using UnityEngine;

public class TapjoyPointsManager : PointsManager{
	
	public TapjoyPointsManager(string encrpt, string label, bool isAmazon):base(encrpt, label){
		if (isAmazon) {
			// for amazon
			TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_AMAZON_APP_ID", "YOUR_TAPJOY_AMAZON_SECRET_KEY");
		} else {
			// for google play
			TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_GOOGLE_PLAY_APP_ID", "YOUR_TAPJOY_GOOGLE_PLAY_SECRET_KEY");
		}
		TapjoyPlugin.GetTapPoints();
	}
		
	public override int GetPoints(){
		return num_points;
	}
	
	public override bool SpendPoints(int num, int world){
		// Refuses to spend more than the inherited num_points.
		if (num > GetPoints())
			return false;
		TapjoyPlugin.SpendTapPoints(num);
		TapjoyPlugin.GetTapPoints();
		// Stores the amount in the inherited awarded_points for spends as well as awards.
		awarded_points = num;
		return true;
	}
	
	public override void AwardPoints(int num){
		TapjoyPlugin.AwardTapPoints(num);
		TapjoyPlugin.GetTapPoints();
		awarded_points = num;
	}
	

}
