/*
 * Keeps points in the Burstly balance. Spending deducts coins and can remember one world, and the
 * next successful balance update from BurstlyManager writes that world's unlock entry.
 */
using UnityEngine;

public class BurstlyPointsManager : PointsManager{
	
	/// <summary>
	/// A value of -1 means no unlock is pending.
	/// </summary>
	private int worldToUnlock;
	
	
	
	public BurstlyPointsManager(string encrpt, string label):base(encrpt, label){
		worldToUnlock = -1;
		Burstly.init("YOUR_BURSTLY_PUBLISHER_ID", "YOUR_BURSTLY_ZONE_ID");
		BurstlyManager.balanceUpdatedSuccess += new System.Action<int>(onBalanceUpdatedOK);
	}
		
	public override int GetPoints(){
		return Burstly.getBalance();
	}
	
	public override bool SpendPoints(int num, int world){
		// Refuses to spend more than the current balance, so nothing is deducted.
		if (num > GetPoints())
			return false;
		if (world != -1) worldToUnlock = world;
		Burstly.decreaseBalance (num, "coins");
		return true;
	}
	
	public override void AwardPoints(int num){
		Burstly.increaseBalance (num, "coins");
	}
		
	private void unLockEra(){
		Debug.Log ("Unlocking world " + worldToUnlock);
		// The key is "TJWorld" plus the world number, so world 3 gives "TJWorld3".
		PlayerPrefs.SetString("TJWorld" + worldToUnlock, EncDec.getWorldChain(worldToUnlock, "YOUR_WORLD_CHAIN_KEY", SystemInfo.deviceUniqueIdentifier));
		PlayerPrefs.Save();
		// Resets the pending world so later balance updates don't unlock it again.
		worldToUnlock = -1;
	}
	
	private void onBalanceUpdatedOK(int total){
		if (worldToUnlock != -1) unLockEra();
	}
	
}
