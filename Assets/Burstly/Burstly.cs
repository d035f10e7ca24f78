using UnityEngine;
#if UNITY_ANDROID 
#endif

public class Burstly {

	public Burstly(){
	}

	public static void init(string pubID, string zoneID){
		return;
	}
	
	public static void showOfferWall(){
		return;
	}
	
	public static void requestCurrentBalance(){
		return;
	}
	
	public static int getBalance(){
		return 0;
	}
	
	public static void increaseBalance(int amount, string type){
		return;
	}
	
	public static void decreaseBalance(int amount, string type){
		return;
	}
	
}
