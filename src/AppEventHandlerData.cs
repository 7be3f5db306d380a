/*
 * Holds the app's build and store settings as a ScriptableObject asset: bundle version, bundle id,
 * game and company names and a leaderboard id. Each setting has a free or iOS field and an Android
 * field, and every public property returns the Android one. Instance loads the asset from
 * Resources on first use and caches it in a static field.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AppEventHandlerData", menuName = "Template/AppEventHandlerData", order = 1)]
[ExecuteInEditMode]
public class AppEventHandlerData : ScriptableObject
{
	private static AppEventHandlerData instance = null;

	public int bundleVersionCodeAndroid;

	public enum PrizeType { Free, Coins, Euros };
	public enum Account { None, LabCave, Wellanor, Dradarel, JalviTra, LabCaveTopGames };
	public Account accountiOS = Account.Wellanor;
	public Account accountAndroid = Account.Wellanor;
	
	public string bundleVersionFree = "1.0.0";
	public string bundleVersionAndroid = "1.0.0";
	public string bundleIdFree = "com.Car.Speed.Racing.CSR";
	public string bundleIdAndroid = "com.Car.Speed.Racing.CSR";
	
	public string gameNameFree = "Car Speed Racing";
	public string gameNameAndroid = "Car Speed Racing";
	
	public string companyNameiOS = "Example Studio";
	public string companyNameAndroid = "Wellanor Games";
	
	public string codeGame = "D030";
	public string base64 = "";
	
	public string leaderboardIdFree = "gc.topspeedrunnerfree.wellanorgames.com";
	public string leaderboardIdAndroid = "gc.topspeedrunnerfree.wellanorgames.com";

	private AppEventHandlerData() { }
	
	public Account account
	{
		get
		{
			return accountAndroid;
		}
	}
	
	public string BundleVersion
	{
		get
		{
			return bundleVersionAndroid;
		}
	}
	
	public string BundleId
	{
		get
		{
			return bundleIdAndroid;
		}
	}
	
	public string BundleIdPurchases
	{
		get
		{
			// A dot is appended before lowercasing, so a BundleId of "Com.A.B" gives "com.a.b.".
			return (BundleId + ".").ToLower();
		}
	}
	
	public string GameName
	{
		get
		{
			return gameNameAndroid;
		}
	}
	
	public string CompanyName
	{
		get
		{
			return companyNameAndroid;
		}
	}
	
	public string LeaderboardId
	{
		get
		{
			return leaderboardIdAndroid;
		}
	}

	public static AppEventHandlerData Instance 
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load("AppEventHandlerData") as AppEventHandlerData;

				// If no asset named AppEventHandlerData is found in a Resources folder, a new
				// in-memory instance holding the field defaults is used instead.
				if (instance == null)
					instance = AppEventHandlerData.CreateInstance<AppEventHandlerData>();
			}
				
			return instance;
		}
	}
}
