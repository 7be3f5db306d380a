// Stand-in for the LabCave SDK: ad mediation, billing, game center, local notifications and
// analytics. The services are not rebuilt: it keeps what it is asked, so that a test or a run can
// read it back. Billing answers unpaid unless a test marks a product bought, the player is not
// signed in until a test says so, and the platform's callbacks are delegate fields a test can raise.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LabCave
{
	public class AchievementInfo
	{
		public string Id;
		public bool Obtained;
	}

	public static class Bridge
	{
		public static Action<bool> OnGameCenterAuth;
		public static Action<bool, int> OnScoreLoaded;
		public static Action OnPlayerDisconnected;
		public static Action<List<AchievementInfo>> OnAchievementsLoaded;
		public static Action<bool> OnBillingConnected;
		public static Action<bool> OnRetrieveProductFinished;
		public static Action<string, string, string, bool> OnTransactionComplete;
		public static Action<bool, string, string> OnProductConsumed;

		public static bool IsPlayerConnected;
		public static bool notificationPermissionAsked;
		public static int gameCenterStarts;
		public static int badgeNumber;
		public static List<string> products = new List<string>();
		public static List<string> purchased = new List<string>();
		public static List<string> consumed = new List<string>();
		public static List<string> listeners = new List<string>();
		public static List<string> achievementsRegistered = new List<string>();
		public static List<string> achievementsUnlocked = new List<string>();
		public static List<string> leaderboardsShown = new List<string>();
		public static List<string> scoresAsked = new List<string>();
		public static List<(int score, string leaderboard)> scoresReported = new List<(int, string)>();
		public static List<(int seconds, string text)> notifications = new List<(int, string)>();
		public static List<string> events = new List<string>();
		public static List<string> screens = new List<string>();

		public static void addEventListener(string eventName)
		{
			listeners.Add(eventName);
		}

		public static void removeEventListener(string eventName)
		{
			listeners.Remove(eventName);
		}

		public static void initGameCenterManager()
		{
			gameCenterStarts++;
		}

		public static void RegisterAchievement(string id)
		{
			achievementsRegistered.Add(id);
		}

		/// <summary>
		/// Answered by the platform through OnAchievementsLoaded.
		/// </summary>
		public static void LoadAchievements()
		{
		}

		public static void UnlockAchievement(string id)
		{
			achievementsUnlocked.Add(id);
		}

		public static void showLeaderboard(string leaderboardId)
		{
			leaderboardsShown.Add(leaderboardId);
		}

		public static void loadCurrentPlayerScore(string leaderboardId)
		{
			scoresAsked.Add(leaderboardId);
		}

		public static void reportScore(int score, string leaderboardId)
		{
			scoresReported.Add((score, leaderboardId));
		}

		public static void RequestNotificationPermissions()
		{
			notificationPermissionAsked = true;
		}

		public static void ScheduleNotification(int seconds, string text, bool sound, int badge)
		{
			notifications.Add((seconds, text));
		}

		public static void CancelAllLocalNotifications()
		{
			notifications.Clear();
		}

		public static void ApplicationIconBadgeNumber(int number)
		{
			badgeNumber = number;
		}

		public static void logEventGoogleAnalytics(string category, string action, string label, long? value = null)
		{
			events.Add(category + "/" + action + "/" + label);
		}

		public static void logScreenGoogleAnalytics(string screen)
		{
			screens.Add(screen);
		}

		public static void addProduct(string productId)
		{
			products.Add(productId);
		}

		public static void SubscribeInAppPurchases()
		{
		}

		public static void loadStore()
		{
			OnBillingConnected?.Invoke(true);
		}

		public static void RetrieveProducDetails()
		{
			OnRetrieveProductFinished?.Invoke(true);
		}

		public static bool IsProductPurchased(string productId)
		{
			return purchased.Contains(productId);
		}

		public static void Consume(string productId)
		{
			if (purchased.Remove(productId))
			{
				consumed.Add(productId);
				OnProductConsumed?.Invoke(true, productId, string.Empty);
			}
			else
				OnProductConsumed?.Invoke(false, productId, "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED");
		}
	}
}

public enum LabCaveMediationBannerSettings { SMART_BOTTOM }

public interface LabCaveMediationDelegate
{
	void OnMediationLoaded(LabCaveMediation.AdTypes adType);
	void OnError(string description, LabCaveMediation.AdTypes type, string zoneId);
	void OnClick(LabCaveMediation.AdTypes adType, string provider, string zoneId);
	void OnClose(LabCaveMediation.AdTypes adType, string provider, string zoneId);
	void OnShow(LabCaveMediation.AdTypes adType, string provider, string zoneId);
	void OnReward(LabCaveMediation.AdTypes adType, string provider, string zoneId);
}

public static class LabCaveMediation
{
	public enum AdTypes { interstital, video, rewardedVideo, customBanner }

	public static Vector2 bannerSize = new Vector2(1080, 150);
	public static bool ready;
	public static bool bannerShown;
	public static List<string> zonesShown = new List<string>();
	static LabCaveMediationDelegate listener;

	public static void InitWithAppId(string appId, LabCaveMediationDelegate mediationDelegate)
	{
		listener = mediationDelegate;
		ready = true;
		listener.OnMediationLoaded(AdTypes.interstital);
	}

	public static bool isInterstitialReady()
	{
		return ready;
	}

	public static bool isBannerReady()
	{
		return ready;
	}

	public static void ShowInterstitialWithZone(string zoneId)
	{
		zonesShown.Add(zoneId);
		listener.OnShow(AdTypes.interstital, "stand-in", zoneId);
	}

	public static void ShowBannerWithZone(string zoneId, LabCaveMediationBannerSettings settings)
	{
		zonesShown.Add(zoneId);
		bannerShown = true;
		listener.OnShow(AdTypes.customBanner, "stand-in", zoneId);
	}

	public static void HideBanner()
	{
		bannerShown = false;
	}
}
