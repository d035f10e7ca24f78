/*
 * All ussage of inApp purchase should be in this class
 */

using System.Collections.Generic;
using UnityEngine;
using System;



public class inApp{
	
	private static bool goodInit = false;
	
	public static List<inAppProduct> products = null;
	
	/// <summary>
	/// Ignores the given ids and reports false.
	/// </summary>
	public static bool initInApp(String[] in_app_ids){
		return false;
	}
	
	/// <summary>
	/// Returns false for every id.
	/// </summary>
	public static bool purchased(string idProduct){
		
		return false;
	}
	
	public static void purchase(string idProduct){
		
	}
	
	public static void recover(){
		
	}
	
	public static void requestProducts(){
		
	}
	
	/// <summary>
	/// Returns false, so code waiting on loaded products never sees them.
	/// </summary>
	public static bool productsLoaded(){
		return false;
	}
	
	public static void getProducts(){
		
	}
	
	
	/// <summary>
	/// Returns null for every id, so callers must handle a missing product.
	/// </summary>
	public static inAppProduct getProductForId(string _id){
		return null;
	}
}
