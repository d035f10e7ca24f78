/*
 * Relays balance results, which arrive as string-argument methods on a persistent GameObject, to
 * static events. A success string is parsed to an int, and a failure raises a parameterless event.
 */
using UnityEngine;
using System;

public class BurstlyManager : MonoBehaviour {
	
	public static event Action<int> balanceUpdatedSuccess;
	public static event Action balanceUpdatedFailed;
	
	// Use this for initialization
	void Start () {
		gameObject.name = name;
		// Keeps the object across scene loads so the handler methods stay reachable.
		DontDestroyOnLoad(gameObject);
	}
	
	void onBalanceUpdatedHandler(string coins){
		if (balanceUpdatedSuccess != null){
			// int.Parse throws on text that is not a whole number, such as an empty string.
			balanceUpdatedSuccess (int.Parse(coins));
			
		}
	}
	
	void onBalanceUpdatedFailed(string data){
		if (balanceUpdatedFailed != null){
			balanceUpdatedFailed();
		}
	}
}
