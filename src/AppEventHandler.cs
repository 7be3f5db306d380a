/*
 * Connects the game to the LabCave bridge and ad mediation, keeping achievements, leaderboard
 * score, store purchases, ads and local notifications in step with saved game data. Awake sets the
 * singleton, subscribes to game-center events and registers store products, and Start sets up
 * mediation, localized notification texts and the first-ad sequence. Mediation callbacks mostly
 * raise bool flags that Update clears and acts on in the frame loop, where it also runs the
 * main-menu ad timer and the back-key quit dialog. Purchases either unlock items at once or go
 * through a consume step that credits the pack. After product details load, Update compares store
 * ownership with saved ownership. Pausing or quitting schedules local notifications, and resuming
 * cancels them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Purchases;
using LabCave;
using UnityEngine;

/// <summary>
/// Implements LabCaveMediationDelegate so the mediation SDK can call OnMediationLoaded, OnError,
/// OnClick, OnClose, OnShow and OnReward on this component.
/// </summary>
public class AppEventHandler : MonoBehaviour, LabCaveMediationDelegate
{
    /// <summary>
    /// Static and assigned in Awake. It supplies the leaderboard id, the product-id prefix and the
    /// app version, so the static version helpers only work after an Awake has run.
    /// </summary>
    private static AppEventHandlerData appData;
    /// <summary>
    /// These five flags are set by mediation callbacks and cleared by the matching call* method
    /// that Update runs. Each callback's UI and sound work therefore happens once, in the next
    /// frame.
    /// </summary>
    private bool bannerShowed;
    private bool rewardedShow;
    private bool showLCMAdSound;
    private bool closeLCMAd;
    private bool errorLCMAd;

    public delegate void ApplicationDidBecameActive();
    public delegate void TransactionCompleteEventHandler(bool succeeded);
    /// <summary>
    /// Both events and the action start with an empty delegate, so they can be invoked without a
    /// null check even when nothing has subscribed.
    /// </summary>
    public event ApplicationDidBecameActive OnApplicationDidBecameActive = delegate { };
    public event TransactionCompleteEventHandler OnTransactionFinished = delegate { };
    public Action OnPlayerMadeAPurchase = delegate { };

    /// <summary>
    /// Each of these ids is appended to BundleIdPurchases to form a store product id. For example,
    /// a prefix "com.game." with NoAdsId gives "com.game.noads". The purchase switch removes the
    /// prefix again before comparing.
    /// </summary>
    public const string DoubleCoinsId = "doublecoins";
    public const string NoAdsId = "noads";
    public const string PackIniId = "boostpackoffer";
    public const string PackStarterId = "packstarter";
    public const string PackSkinsId = "pack02";
    public const string PackCarsId = "pack03";
    public const string PackStarterShopId = "pack_01";
    public const string PackBoostId = "boostpack";
    public const string PackShopSkinsId = "unlockallskins";
    public const string PackShopCarsId = "unlockallcars";
    /// <summary>
    /// These three ids are only registered with the store in InitBilling. No purchase branch in
    /// this class matches them.
    /// </summary>
    private const string player3Id = "reddilo";
    private const string player4Id = "darkbrownovi";
    private const string oldUnlockAllId = "unlockall";

    //Notifications
    private readonly int[] NotificationsTime = new int[] {
            2 * 24 * 3600, //2 days
            5 * 24 * 3600, //5 days
            7 * 24 * 3600, //7 days
            15 * 24 * 3600,//15 days
            2074000,
            30 * 24 * 3600,//30 days
            60 * 24 * 3600//60 days
        };
    /// <summary>
    /// Filled in Start in parallel with NotificationsTime, so index i pairs a delay with its text.
    /// It stays null until Start runs, which is why the pause handler checks it before scheduling.
    /// </summary>
    private string[] NotificationsText;
    /// <summary>
    /// Built in Start. It is the message for the free-box notification that is scheduled on pause
    /// and on quit.
    /// </summary>
    private string FreeGiftText;
    /// <summary>
    /// Set in Awake. It gates notifications, ads and the menu logic in Update, so none of these run
    /// in the editor or on other platforms.
    /// </summary>
    private bool isiOSorAndroid;

    private bool firstAppLauch;
    /// <summary>
    /// Keeps InitAchievements from registering and loading achievements a second time when
    /// authentication succeeds again in the same session.
    /// </summary>
    private bool achievementsLoaded = false;
    private int playerConnectionAttemps = 0;
    /// <summary>
    /// Caps how many launches try automatic sign-in while the player has never been saved as
    /// connected. See InitAndroid.
    /// </summary>
    private int maxConnectionAttemps = 3;
    /// <summary>
    /// Set when product details finish loading. Update clears it after running
    /// checkPendingPurchases once on the main menu.
    /// </summary>
    private bool checkPurchases = false;
    private bool firstAd = true;
    /// <summary>
    /// Set by OnMediationLoaded when an interstitial or video loads. FirstAd waits on it before the
    /// first promotion.
    /// </summary>
    private bool firstAdLoaded;


    public static AppEventHandler Instance { get { return instance; } }

    private static AppEventHandler instance;
    /// <summary>
    /// Seconds the player must stay idle on the main menu before Update tries an interstitial.
    /// </summary>
    public float TimeBetweenAds = 30;
    public float TimeBetweenCrosspromoInterstitials = 300;
    /// <summary>
    /// Static menu-idle timer, in seconds. Update adds to it, and ShowPromotion,
    /// ResetAdvertisingTimer and the focus ad reset it to zero.
    /// </summary>
    private static float totalTime = 0;
    /// <summary>
    /// Race counter that starts at 1. It is increased by UpdateAddRaces, reset to 1 by
    /// RasetAddRaces and read by GetAddRaces.
    /// </summary>
    private static int addRaces = 1;
    private static float nextCrosspromoInterstitial = float.PositiveInfinity;
    private bool isAppDidBecomeActive;
    /// <summary>
    /// Becomes true five seconds after an ad closes (AdPrepared) and false whenever an ad shows
    /// (NotifyAdShown). OnApplicationFocus shows an ad only while it is true.
    /// </summary>
    private bool anuncio;
    /// <summary>
    /// Static, so products and billing handlers are registered once per process, even when another
    /// instance's Awake calls InitBilling.
    /// </summary>
    private static bool listnersAddedBilling;
	/// <summary>
	/// Parallel to AchievementPoints. Achievements[i] unlocks once the saved high score reaches
	/// AchievementPoints[i].
	/// </summary>
	public static readonly string[] Achievements = new string[]{"achievement_slow_robber",
																"achievement_regular_robber",
																"achievement_fast_robber",
																"achievement_faster_robber",
																"achievement_the_fastest_robber"};

	/// <summary>
	/// Thresholds in ascending order. For example, a high score of 150000 reaches the first three
	/// entries, so OnGameCenterAuth unlocks the first three achievements.
	/// </summary>
	public static readonly int[] AchievementPoints = new int[]{2500,
															   10000,
															   100000,
															   1000000,
															   2000000};

	public static int RacesBetweenAds = 2;


    #region UNITY_METHODS

    private void Awake()
	{
		// Each Awake overwrites the static instance, so the most recently woken component is the
		// one Instance returns.
		instance = this;

		appData = AppEventHandlerData.Instance;

		InitIOS();
		InitAndroid();

        isiOSorAndroid = (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android);

        // Runs last in Awake. After the first call it does nothing, because of
        // listnersAddedBilling.
        InitBilling();
	}

    /// <summary>
    /// Registers the achievement id of every character and vehicle whose id is not empty, then asks
    /// the bridge to load achievements. OnAchievementsLoaded handles the result and unsubscribes
    /// itself afterwards.
    /// </summary>
    private void InitAchievements()
    {
		for (int i = 0; i < PurchasesManager.Instance.Characters.Length; ++i)
		{
			if (!string.IsNullOrEmpty(PurchasesManager.Instance.Characters[i].AchievementId))
			{
				LabCave.Bridge.RegisterAchievement(PurchasesManager.Instance.Characters[i].AchievementId);
			}
		}
        for (int i = 0; i < PurchasesManager.Instance.Vehicles.Length; ++i)
        {
			if (!string.IsNullOrEmpty(PurchasesManager.Instance.Vehicles[i].AchievementId))
			{
                LabCave.Bridge.RegisterAchievement(PurchasesManager.Instance.Vehicles[i].AchievementId);
			}
        }
		LabCave.Bridge.LoadAchievements();
		LabCave.Bridge.OnAchievementsLoaded += OnAchievementsLoaded;
    	LabCave.Bridge.addEventListener("GAME_CENTER_ACHIEVEMENTS_LOADED");
    }
	/// <summary>
	/// Syncs achievements and unlocks in both directions for items not sold for real money. An item
	/// unlocked locally but not obtained online has its achievement unlocked. An item obtained
	/// online but locked locally is unlocked locally. Items whose achievement is not in the list
	/// are skipped. Real-money items are left to the store check in checkPendingPurchases.
	/// </summary>
	private void OnAchievementsLoaded (List<AchievementInfo> achievementList)
	{
        for (int i = 0; i < PurchasesManager.Instance.Characters.Length; ++i)
		{
			if (PurchasesManager.Instance.Characters[i].Currency != CurrencyType.RealMoney)
			{
				AchievementInfo achievement = getAchievement(PurchasesManager.Instance.Characters[i].AchievementId, achievementList);

				if (achievement == null)
				{
					continue;
				}

				if (PurchasesManager.Instance.Characters[i].IsUnlocked && !achievement.Obtained)
				{
					LabCave.Bridge.UnlockAchievement(achievement.Id);
				}
				else if (!PurchasesManager.Instance.Characters[i].IsUnlocked && achievement.Obtained)
				{
					PurchasesManager.Instance.UnlockCharacter(i, false, true);
				}
			}
		}
        for (int i = 0; i < PurchasesManager.Instance.Vehicles.Length; ++i)
		{
			if (PurchasesManager.Instance.Vehicles[i].Currency != CurrencyType.RealMoney)
			{
				AchievementInfo achievement = getAchievement(PurchasesManager.Instance.Vehicles[i].AchievementId, achievementList);

				if (achievement == null)
				{
					continue;
				}

				if (PurchasesManager.Instance.Vehicles[i].IsUnlocked && !achievement.Obtained)
				{
					LabCave.Bridge.UnlockAchievement(achievement.Id);
				}
				else if (!PurchasesManager.Instance.Vehicles[i].IsUnlocked && achievement.Obtained)
				{
					PurchasesManager.Instance.UnlockVehicle(i, false, true);
				}
    		}
		}

		// Set before unsubscribing, so a later successful authentication skips InitAchievements.
		achievementsLoaded = true;

		LabCave.Bridge.removeEventListener("GAME_CENTER_ACHIEVEMENTS_LOADED");
		LabCave.Bridge.OnAchievementsLoaded -= OnAchievementsLoaded;
	}

	/// <summary>
	/// List.Find returns null when no entry's Id equals the given id. Both callers then skip that
	/// item.
	/// </summary>
	private AchievementInfo getAchievement (string id, List<AchievementInfo> achievementList)
	{
		return achievementList.Find (achievement => achievement.Id == id);
	}

	/// <summary>
	/// Starts mediation with this component as its delegate and builds the localized notification
	/// texts. On mobile it also starts the first-ad flow or the sign-in, and clears notifications
	/// left from an earlier session.
	/// </summary>
	void Start()
	{
        LabCaveMediation.InitWithAppId("YOUR_LABCAVE_APP_ID", this);
        Debug.Log("MOBUSIMEDIATION--> INIT MEDIATION");


        TranslationsManager tm = TranslationsManager.Instance;

        // Sized from NotificationsTime, so the scheduling loops can use one index for both arrays.
        NotificationsText = new string[NotificationsTime.Length];

		NotificationsText[0] = tm.GetTranslationWithFullId("NOTIFICACIONES/NOTIFICACION_01");
		NotificationsText[1] = tm.GetTranslationWithFullId("NOTIFICACIONES/NOTIFICACION_02");
        NotificationsText[2] = tm.GetTranslationWithFullId("NOTIFICACIONES/NOTIFICACION_03");
        NotificationsText[3] = tm.GetTranslationWithFullId("NOTIFICACIONES/NOTIFICACION_04");
        NotificationsText[4] = tm.GetTranslationWithFullId("NOTIFICACIONES/NOTIFICACION_05");
        NotificationsText[5] = tm.GetTranslationWithFullId("NOTIFICACIONES/NOTIFICACION_06");
        NotificationsText[6] = tm.GetTranslationWithFullId("NOTIFICACIONES/NOTIFICACION_07");

        string giftIcon = "⛽";
        FreeGiftText = giftIcon + " " + tm.GetTranslationWithFullId("NOTIFICACIONES/FREE_GIFT") + " " + giftIcon;

        if (isiOSorAndroid)
        {
            // The first-ad sequence starts only when no-ads has not been bought and the tutorial
            // flag is off. That sequence also starts the game-center sign-in.
            if (!GameData.LoadNoAds() && !GameData.LoadTutorial())
            {
                StartCoroutine(DelayedShowTapdaq());
            }
            // With no-ads bought, DelayedShowTapdaq is not started. The sign-in that it would
            // start runs here instead.
            if(isiOSorAndroid && GameData.LoadNoAds() && !Bridge.IsPlayerConnected)
            {
                Bridge.initGameCenterManager();                
            }
            // On launch, asks for notification permission and clears any notifications and badge
            // scheduled by the previous pause or quit.
            Bridge.RequestNotificationPermissions();
            Bridge.CancelAllLocalNotifications();
            Bridge.ApplicationIconBadgeNumber(0);
        }

        GameData.DisableFirstTimeUseBehaviourIfNecessary();
    }
    /// <summary>
    /// Waits until PatternSystem reports loading complete, then one more second. It then starts
    /// FirstAd by name and connects the game center if no player is connected.
    /// </summary>
    IEnumerator DelayedShowTapdaq()
    {
        while(!PatternSystem.Instance.GetLoadingComplete())
        {
            yield return null;
        }

        yield return new WaitForSeconds(1.0f);

        StartCoroutine("FirstAd");

        if (!Bridge.IsPlayerConnected)
        {
            Bridge.initGameCenterManager();
        }
    }


    /// <summary>
    /// Polls once per second for as long as no interstitial or video has loaded. After a further
    /// second it starts the five-second promotion chain and shows the banner.
    /// </summary>
    IEnumerator FirstAd()
    {
        while (!firstAdLoaded)
        {
            yield return new WaitForSeconds(1);
        }
        yield return new WaitForSeconds(1.0f);
        if (firstAdLoaded)
        {
            DelayedGUIControllerMobusi();
            LCMBannerAdsManager.Instance.ShowMobusiBannerAd();
        }
    }

	private void InitIOS()
	{
	    
	}

	/// <summary>
	/// Subscribes to authentication, score and disconnect events on every platform. When a player
	/// is already connected, the auth handler runs immediately.
	/// </summary>
	private void InitAndroid()
	{

		LabCave.Bridge.addEventListener("GAME_CENTER_PLAYER_AUTHENTICATED");
        LabCave.Bridge.addEventListener("GAME_CENTER_LEADERBOARD_SCORE_LOADED");
        LabCave.Bridge.addEventListener("PLAYER_DISCONNECTED");
        
        Bridge.OnGameCenterAuth += OnGameCenterAuth;
		Bridge.OnScoreLoaded += OnScoreLoaded;
        Bridge.OnPlayerDisconnected += OnPlayerDisconnected;

        if (Bridge.IsPlayerConnected)
        {
            OnGameCenterAuth(true);
        }

        // Automatic sign-in runs when the player was connected before, or while the attempt count
        // is below maxConnectionAttemps. For example, with 2 stored attempts and no saved
        // connection, 2 < 3, so it tries and stores 3. The next launch then skips sign-in unless a
        // connection has been saved since.
        int numberOfConnections = GameData.LoadPlayerConnectionAttemps();

        if (GameData.LoadPlayerConnected() || (numberOfConnections < maxConnectionAttemps))
        {
            numberOfConnections++;
            GameData.SavePlayerConnectionAttemps(numberOfConnections);
            if(!Bridge.IsPlayerConnected)
            {
                Bridge.initGameCenterManager();
            }
        }
	}

    /// <summary>
    /// Builds every product id as BundleIdPurchases plus a suffix and registers it: the fixed ids,
    /// each real-money vehicle and character that has a ProductId, and every pack. It then
    /// subscribes to purchase, consume and setup events and loads the store. OnBillingConnected
    /// continues the chain.
    /// </summary>
    private void InitBilling()
    {
        if(listnersAddedBilling)
        {
            return;
        }
        string bundleId = AppEventHandlerData.Instance.BundleIdPurchases;

        LabCave.Bridge.addProduct(bundleId + DoubleCoinsId);
        LabCave.Bridge.addProduct(bundleId + NoAdsId);
        LabCave.Bridge.addProduct(bundleId + player3Id);
        LabCave.Bridge.addProduct(bundleId + player4Id);
        LabCave.Bridge.addProduct(bundleId + oldUnlockAllId);

		foreach(VehicleData v in PurchasesManager.Instance.Vehicles)
		{
			if (v.Currency == CurrencyType.RealMoney && !string.IsNullOrEmpty(v.ProductId))
			{
				LabCave.Bridge.addProduct(bundleId + v.ProductId);
			}
		}
		foreach(CharacterData c in PurchasesManager.Instance.Characters)
		{
			if (c.Currency == CurrencyType.RealMoney && !string.IsNullOrEmpty(c.ProductId))
			{
				LabCave.Bridge.addProduct(bundleId + c.ProductId);
			}
		}

		foreach(Pack p in PurchasesManager.Instance.Packs)
		{
			LabCave.Bridge.addProduct(bundleId + p.Id);
		}
		foreach(Pack p in PurchasesManager.Instance.CoinPacks)
		{
			LabCave.Bridge.addProduct(bundleId + p.Id);
		}
		foreach(Pack p in PurchasesManager.Instance.BuckPacks)
		{
			LabCave.Bridge.addProduct(bundleId + p.Id);
		}

        // ON_PRODUCT_PURCHASED is the event behind OnTransactionComplete. ON_PRODUCT_CONSUMED
        // feeds OnProductConsumed, and the setup event feeds OnBillingConnected.
        LabCave.Bridge.addEventListener("ON_PRODUCT_PURCHASED");
        LabCave.Bridge.addEventListener("ON_PRODUCT_CONSUMED");
        LabCave.Bridge.OnProductConsumed += OnProductConsumed;
        LabCave.Bridge.addEventListener("ON_BILLING_SETUP_FINISHED");
        LabCave.Bridge.OnBillingConnected += OnBillingConnected;
        LabCave.Bridge.OnTransactionComplete += OnTransactionComplete;

		LabCave.Bridge.SubscribeInAppPurchases();
		LabCave.Bridge.loadStore();

        listnersAddedBilling = true;
    }

	/// <summary>
	/// Saves game data to disk before the app exits.
	/// </summary>
	private void OnApplicationQuit()
	{
        GameData.SaveToDisk();
	}

	/// <summary>
	/// When focus comes back, shows an interstitial only if all of these hold: loading is done and
	/// the tutorial flag is off; no purchase is running and at least 2 seconds have passed since
	/// the last one ended; the player is either on an idle main menu outside the premium screen, or
	/// paused in a race and not resuming; and anuncio is true.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
        Debug.Log("LCMMEDIATION--> On Application focus" + focus);

        if (PatternSystem.instance.GetLoadingComplete() && !GameData.LoadTutorial())
        {
            if (!ShopCharacter.instance.buying && Time.time - ShopCharacter.instance.buyingEnd > 2f)
            {
                if (GameAttribute.gameAttribute != null)
                {

                    if ((!GameAttribute.gameAttribute.isPlaying && MainMenuSceneController.Instance != null && GUIController.instance != null &&
                    !MainMenuSceneController.Instance.IsAnimation() && !GUIController.instance.PlayerIsOnPremiunScreen()) || 
                    (GameAttribute.gameAttribute.isPlaying && GameAttribute.gameAttribute.pause && !GUIController.instance.IsResuming()))
                    {
                        if (focus && anuncio)
                        {
                            Debug.Log("LCMMEDIATION--> On Application focus anuncio" + anuncio);
                            isAppDidBecomeActive = true;
                            // Resets the menu timer so the idle-ad logic in Update does not show a
                            // second ad right after this one.
                            totalTime = 0;
                            StartCoroutine(DelayedShowPromotion(0, "application-did-become-active"));
                        }
                    }
                }
            }
        }
	}

	/// <summary>
	/// On pause, saves missions and data, pauses sounds, schedules every notification plus a
	/// free-gift reminder, and suspends a race in progress. On resume, it reverses the sound,
	/// notification and suspension steps and raises OnApplicationDidBecameActive.
	/// </summary>
	private void OnApplicationPause (bool paused)
	{
        // Nos vamos a segundo plano
		if (paused)
		{
            GameData.SaveMissionsAttributes();

            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PauseAllSounds();
            }

            GameData.SaveToDisk();

			if(isiOSorAndroid && NotificationsText != null)
            {
				for (int i = 0; i < NotificationsTime.Length; i++)
				{
					Bridge.ScheduleNotification(NotificationsTime[i], NotificationsText[i], true, 1);
				}

                // The free-gift reminder is scheduled only while no free box is available. At the
                // daily maximum it fires at the reset time. Otherwise it fires at whichever comes
                // first, the next box or the reset. For example, a next box in 1800 s and a reset
                // in 7200 s gives 1800 s.
                if (!ShopCharacter.Instance.IsFreeBoxAvailable())
				{
                    if (ShopCharacter.Instance.MaxFreeBoxes())
                    {
                        // The tick difference between the target time and UtcNow becomes a
                        // TimeSpan, whose TotalSeconds is truncated to an int delay.
                        Bridge.ScheduleNotification((int) new TimeSpan(ShopCharacter.Instance.GetNextFreeBoxResetTime().Ticks - DateTime.UtcNow.Ticks).TotalSeconds, FreeGiftText, true, 1);
                    }
                    else
                    {
                        int timeToFreeBox = (int)new TimeSpan(ShopCharacter.Instance.GetNextFreeBoxTime().Ticks - DateTime.UtcNow.Ticks).TotalSeconds;
                        int timeToReset = (int) new TimeSpan(ShopCharacter.Instance.GetNextFreeBoxResetTime().Ticks - DateTime.UtcNow.Ticks).TotalSeconds;
                        Bridge.ScheduleNotification(timeToFreeBox < timeToReset ? timeToFreeBox : timeToReset, FreeGiftText, true, 1);
                    }
                }
            }

            if (GameAttribute.gameAttribute != null && GUIController.instance != null)
            {
                // Suspends a race that is running, or one that is in the middle of resuming. A
                // race the player has already paused is left as it is.
                if (!GameAttribute.gameAttribute.pause || GUIController.instance.IsResuming())
                {
                    GUICallbacks.instance.OnClickGPSuspend();
                }
            }
		}
        else
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.ResumeAllSounds();
            }
            // Estamos volviendo a la coca-corsa
            if (GUIController.Instance != null)
            {
                // Gives the GUI a chance to refresh the free-box state after time has passed in
                // the background.
                GUIController.Instance.FreeBox();
            }

            if (isiOSorAndroid)
            {
                Bridge.CancelAllLocalNotifications();
                Bridge.ApplicationIconBadgeNumber(0);
            }

            // Undoes the suspension that the pause branch applied through OnClickGPSuspend.
            if (GameAttribute.gameAttribute != null && GameAttribute.gameAttribute.suspended)
            {
                GUICallbacks.instance.OnClickGPResumeSuspend();
            }

            OnApplicationDidBecameActive();
        }
	}

    /// <summary>
    /// Starts the launch promotion with a 5 second delay and the "start-1" zone tag.
    /// </summary>
    void delayedShowPromotion()
    {
        StartCoroutine(DelayedShowPromotion(5, "start-1"));
    }

    /// <summary>
    /// Waits the given seconds, then waits frame by frame until a GUIController exists and the news
    /// panel is closed, and then calls ShowPromotion with the tag.
    /// </summary>
    IEnumerator DelayedShowPromotion(float time, string tag)
    {
        yield return new WaitForSeconds(time);

        while (GUIController.Instance == null || GUIController.Instance.IsPanelNews())
        {
            yield return 0;
        }

        ShowPromotion(tag);
    }

    /// <summary>
    /// Clears the flags raised by mediation callbacks and acts on each one. On mobile, and only
    /// while the main menu is showing without the reward or news panels, it also runs the idle-ad
    /// timer, the deferred purchase check and the back-key quit dialog.
    /// </summary>
    void Update()
    {
        if (bannerShowed)
        {
            callUpdateBanner();
        }

        if (rewardedShow)
        {
            callReward();
        }

        if (showLCMAdSound)
        {
            callOnShowLCMSounds();
        }

        if (closeLCMAd)
        {
            callCloseLCMAd();
        }

        if (errorLCMAd)
        {
            callErrorLCMAd();
        }

        if (isiOSorAndroid && PatternSystem.instance.GetLoadingComplete() && !GameData.LoadTutorial())
        {
            if (GameAttribute.gameAttribute != null && !GameAttribute.gameAttribute.isPlaying &&
                GUIController.Instance != null && GUIController.instance.IsPanelIni() && !GUIController.instance.IsPanelReward() && !GUIController.instance.IsPanelNews())
            {
                // The idle timer pauses while the rate-me panel is open.
                if(!GUIController.Instance.IsPanelRateMe())
                {
                    totalTime += Time.deltaTime;
                }

                // With TimeBetweenAds at 30, the check fires after 30 s on the menu. The timer
                // resets whether or not an ad was ready, so an ad that is not ready means another
                // full 30 s wait.
                if (totalTime >= TimeBetweenAds && GUIController.instance.IsPanelIni() && GameController.Instance != null && !GameController.instace.noAds)
                {
                    if (LabCaveMediation.isInterstitialReady())
                    {
                        LabCave.Bridge.logEventGoogleAnalytics("Ads", "Show Static", "main-menu", null);

                        NotifyAdShown();
                        LabCaveMediation.ShowInterstitialWithZone("main-menu");
                    }

                    totalTime = 0;
                }
                // The store check is deferred to the main menu and runs once for each successful
                // product-detail load.
                if (checkPurchases)
                {
                    checkPendingPurchases();
                    checkPurchases = false;
                }

                // The Escape key (the Android back button) pauses the game unless the pause or
                // consumables panel is already open. It then opens a quit dialog whose result goes
                // to OnQuitDialogComplete.
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    if (GUIController.Instance != null && !GUIController.instance.IsPanelPause() && !GUIController.instance.IsPanelConsumibles())
                    {
                        GUICallbacks.instance.OnClickGPPause();
                    }

                    if (GUIController.Instance != null)
                    {
                        Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_48"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_49"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_50"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_51"));
                        dialog.OnComplete += OnQuitDialogComplete;
                    }
                }
            }
        }
    }

    /// <summary>
    /// When the player confirms, schedules the same notifications as the pause handler, then quits.
    /// A cancelled dialog does nothing.
    /// </summary>
    private void OnQuitDialogComplete(bool result)
    {
        if (result)
        {
            if (isiOSorAndroid)
            {
                for (int i = 0; i < NotificationsTime.Length; i++)
                {
                    Bridge.ScheduleNotification(NotificationsTime[i], NotificationsText[i], true, 1);
                }
                if (ShopCharacter.Instance != null)
                {
                    if (!ShopCharacter.Instance.IsFreeBoxAvailable())
                    {
                        if (ShopCharacter.Instance.MaxFreeBoxes())
                        {
                            Bridge.ScheduleNotification((int) new TimeSpan(ShopCharacter.Instance.GetNextFreeBoxResetTime().Ticks - DateTime.UtcNow.Ticks).TotalSeconds, FreeGiftText, true, 1);
                        }
                        else
                        {
                            int timeToFreeBox = (int)new TimeSpan(ShopCharacter.Instance.GetNextFreeBoxTime().Ticks - DateTime.UtcNow.Ticks).TotalSeconds;
                            int timeToReset = (int) new TimeSpan(ShopCharacter.Instance.GetNextFreeBoxResetTime().Ticks - DateTime.UtcNow.Ticks).TotalSeconds;
                            Bridge.ScheduleNotification(timeToFreeBox < timeToReset ? timeToFreeBox : timeToReset, FreeGiftText, true, 1);
                        }
                    }
                }
            }

            Application.Quit();
        }
    }

    void OnApplicationDidEnterBackground()
	{

	}
	void OnApplicationWillResignActive()
	{

	}

	void OnApplicationDidBecomeActive ()
	{
		
    }
	#endregion

	#region GAME_CENTER_MANAGER
	/// <summary>
	/// Reads the saved connection flag, not the bridge's live IsPlayerConnected state.
	/// </summary>
	public static bool IsPlayerGameCenterAuthenticated()
	{
        return GameData.LoadPlayerConnected();
    }

    /// <summary>
    /// On success, saves the connected flag and loads achievements once per session. It opens the
    /// leaderboard if the saved flag asks for it, requests the remote score (which arrives in
    /// OnScoreLoaded), and unlocks every score achievement the saved high score has reached.
    /// </summary>
    public void OnGameCenterAuth(bool resultIsSucceeded)
	{
        if (!resultIsSucceeded)
        {
            return;
        }

        GameData.SavePlayerConnected(true);

        if (!achievementsLoaded)
        {
            InitAchievements();
        }

		if(GameData.LoadShowingLeaderboard())
		{
            // The flag is cleared before the leaderboard opens, so it opens only once per request.
            GameData.SaveShowingLeaderboard(false);
			Bridge.showLeaderboard(appData.LeaderboardId);
		}

        Bridge.loadCurrentPlayerScore(appData.LeaderboardId);

        for (int i = 0; i < AchievementPoints.Length; ++i)
        {
            if (GameData.LoadHighScore() >= AchievementPoints[i])
            {
                Bridge.UnlockAchievement(Achievements[i]);
            }
        }
	}

    /// <summary>
    /// Keeps the larger of the local and remote scores. For example, remote 8000 and local 5000
    /// saves 8000 and reports nothing, because the two are then equal. Remote 3000 and local 5000
    /// reports 5000 to the leaderboard.
    /// </summary>
    public void OnScoreLoaded(bool resultIsSucceeded, int loadedScore)
	{
		if(resultIsSucceeded)
		{
            if (loadedScore > GameData.LoadHighScore())
			{
                GameData.SaveHighScore(loadedScore);

				if(GUIController.instance != null)
				{
					GUIController.instance.SetHighScore(GameData.LoadHighScore());
				}

            }

            if (GameData.LoadHighScore() > 0 && GameData.LoadHighScore() > loadedScore && Bridge.IsPlayerConnected)
            {
                Bridge.reportScore(GameData.LoadHighScore(), appData.LeaderboardId);
            }

		}
	}
    /// <summary>
    /// Clearing the saved flag makes InitAndroid depend only on the attempt counter for later
    /// automatic sign-ins.
    /// </summary>
    private void OnPlayerDisconnected()
    {
        GameData.SavePlayerConnected(false);
    }

    #endregion

    #region BILLING

    /// <summary>
    /// A success processes the product, plays the buy sound and raises OnTransactionFinished(true)
    /// and OnPlayerMadeAPurchase. A failure maps the error string to a dialog, resets a pending
    /// save-me purchase on cancellation, clears the shop's buying flag and raises
    /// OnTransactionFinished(false).
    /// </summary>
    private void OnTransactionComplete(string state, string productIdentifier, string error, bool isSuccess)
	{
		if(isSuccess){
			OnProcessingPurchasedProduct(productIdentifier);

            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.Play("BuyClick");
            }

            OnTransactionFinished(true);
            OnPlayerMadeAPurchase();
		}else{
			if(error == "ON_BILLING_SETUP_FINISHED" || error == "BILLINGHELPERR_USER_CANCELLED")
			{
				if (GameData.LoadBuyingNutsFromSaveMe())
				{
					GameData.SaveBuyingNutsFromSaveMe(false);
					GameController.instace.ResetSaveMe();
				}
			}else if(error == "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE")
			{
                Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_37"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_38"));
                dialog.OnComplete += OnCompleteMessage;
			}else if(error == "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED")
			{
                Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_40"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_41"));
                dialog.OnComplete += OnCompleteMessage;
			}else if(error == "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE" ||
									  error == "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR" ||
									  error == "BILLING_RESPONSE_RESULT_ERROR" ||
				                      error == "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED")
			{
                Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_35"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_36"));
                dialog.OnComplete += OnCompleteMessage;
			}
            if (ShopCharacter.Instance != null)
            {
                ShopCharacter.instance.buying = false;
            }

            OnTransactionFinished(false);
		}
	}

	/// <summary>
	/// Matches the full store id against vehicles, then characters, returning after the first
	/// match. Consumable packs are consumed, and OnProcessingConsumeProduct credits them later.
	/// Non-consumable packs are credited here. Coin and buck packs are always consumed. Finally,
	/// the prefix is removed for the double-coins and no-ads switch.
	/// </summary>
	private void OnProcessingPurchasedProduct(string packId)
	{
        for (int i = 0; i < PurchasesManager.Instance.Vehicles.Length; i++)
		{
			if (packId == PurchasesManager.Instance.Vehicles[i].ProductBundle)
			{
                PurchasesManager.Instance.UnlockVehicle(i, true, true);
                if (ShopCharacter.Instance != null)
                {
                    ShopCharacter.Instance.SelectCar(i);
                    ShopCharacter.instance.buying = false;
                }
				return;
			}
		}

        for (int i = 0; i < PurchasesManager.Instance.Characters.Length; i++)
		{
            if (packId == PurchasesManager.Instance.Characters[i].ProductBundle)
			{
                PurchasesManager.Instance.UnlockCharacter(i, true, true);
                if (ShopCharacter.Instance != null)
                {
                    ShopCharacter.Instance.SelectSkin(i);
                    ShopCharacter.instance.buying = false;
                }
				return;
			}
		}

		foreach (Pack p in PurchasesManager.Instance.Packs)
		{
			if (p.Bundle == packId)
			{
				if (p.IsConsumable) {
                    Bridge.Consume(packId);
				} else {
					p.OnPackBought(true);
                    if (ShopCharacter.Instance != null)
                    {
                        ShopCharacter.Instance.buying = false;
                    }
				}
			}

            if (GUIController.Instance != null)
            {
                GUIController.Instance.ShowBanner();
            }
		}

		foreach (Pack p in PurchasesManager.Instance.CoinPacks)
		{
			if (p.Bundle == packId)
			{
				Bridge.Consume(packId);
			}
		}
		foreach (Pack p in PurchasesManager.Instance.BuckPacks)
		{
			if (p.Bundle == packId)
			{
				Bridge.Consume(packId);
			}
		}

		// Replace removes every occurrence of the prefix. For example, "com.game.noads" becomes
		// "noads" and matches NoAdsId.
		switch(packId.Replace(appData.BundleIdPurchases, string.Empty))
		{
		    case DoubleCoinsId:
                PurchasesManager.Instance.BuyCoinsx2();
                if (ShopCharacter.Instance != null)
                {
                    ShopCharacter.Instance.buying = false;
                }
                break;

            case NoAdsId:
                PurchasesManager.Instance.BuyNoAds();
                if (ShopCharacter.Instance != null)
                {
                    ShopCharacter.Instance.buying = false;
                }
                break;
        }
    }


	/// <summary>
	/// Handles a failed consume with the same error-to-dialog mapping as a failed purchase, but
	/// raises no transaction event.
	/// </summary>
	public void OnProductConsumed(bool isSuccess, string productIdentifier, string error)
	{
		if(isSuccess){
			OnProcessingConsumeProduct(productIdentifier);
		}else{
			if(error == "ON_BILLING_SETUP_FINISHED" || error == "BILLINGHELPERR_USER_CANCELLED")
			{
				if (GameData.LoadBuyingNutsFromSaveMe())
				{
					GameData.SaveBuyingNutsFromSaveMe(false);
					GameController.instace.ResetSaveMe();
				}
			}else if(error == "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE")
			{
                Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_37"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_38"));
                dialog.OnComplete += OnCompleteMessage;
			}else if(error == "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED")
			{
                Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_40"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_41"));
                dialog.OnComplete += OnCompleteMessage;
			}else if(error == "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE" ||
				error == "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR" ||
				error == "BILLING_RESPONSE_RESULT_ERROR" ||
				error == "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED")
			{
                Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_35"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_36"));
                dialog.OnComplete += OnCompleteMessage;
			}

            if (ShopCharacter.Instance != null)
            {
                ShopCharacter.instance.buying = false;
            }
		}
	}

	/// <summary>
	/// Credits a pack once the store confirms the consume. For a buck pack bought from the save-me
	/// screen while the race is still on with life at or below zero, it also calls DoSaveMe on the
	/// shop after 0.1 s.
	/// </summary>
	private static void OnProcessingConsumeProduct(string packId)
	{
		foreach(Pack p in PurchasesManager.Instance.Packs)
		{
			if(p.Bundle == packId)
			{
				p.OnPackBought(true);
                if (ShopCharacter.Instance != null)
                {
                    ShopCharacter.instance.buying = false;
                }

				 if(GUIController.Instance != null)
				 {
				 	GUIController.Instance.ShowBanner();
				 }
			}
		}

		foreach(Pack p in PurchasesManager.Instance.CoinPacks)
		{
			if(packId == p.Bundle)
			{
				p.OnPackBought(true);
				return;
			}
		}
		foreach(Pack p in PurchasesManager.Instance.BuckPacks)
		{
			if(packId == p.Bundle)
			{
				p.OnPackBought(true);

                if (GameData.LoadBuyingNutsFromSaveMe())
                {
                    GameData.SaveBuyingNutsFromSaveMe(false);

                    if (GameController.Instance != null)
                    {
                        if (GameController.instace.IsPlaying() && GameAttribute.gameAttribute.life <= 0)
                        {
                            ShopCharacter.Instance.Invoke("DoSaveMe", 0.1f);
                        }
                    }
                }
                return;
            }
		}
	}

    /// <summary>
    /// Unsubscribes before anything else, so only the first setup result is handled. On success it
    /// requests product details, which go to OnRetriveProductsFinised.
    /// </summary>
    private void OnBillingConnected(bool isSuccess)
    {
        LabCave.Bridge.OnBillingConnected -= OnBillingConnected;

        if (isSuccess)
        {
            LabCave.Bridge.addEventListener("ON_RETRIEVE_PRODUC_FINISHED");
            LabCave.Bridge.OnRetrieveProductFinished += OnRetriveProductsFinised;
            LabCave.Bridge.RetrieveProducDetails();
        }
    }

    /// <summary>
    /// One-shot handler. Success only sets checkPurchases, so the store check waits for Update on
    /// the main menu. Failure shows an error dialog.
    /// </summary>
    private void OnRetriveProductsFinised(bool isSuccess)
    {
        LabCave.Bridge.OnRetrieveProductFinished -= OnRetriveProductsFinised;

        if (isSuccess)
        {
            checkPurchases = true;
        }
        else
        {
            Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_42"),Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_43"));
        }
    }

    /// <summary>
    /// Compares the store with saved ownership in both directions. A product the store owns but the
    /// save lacks is granted. Something saved without store ownership is refunded, except cars and
    /// skins unlocked from a box. Owned consumable packs are consumed so the consume callback
    /// credits them, and leftover coin and buck purchases are consumed too.
    /// </summary>
    void checkPendingPurchases()
    {
        string bundleId = AppEventHandlerData.Instance.BundleIdPurchases;

        string item = bundleId + DoubleCoinsId;

        if (Bridge.IsProductPurchased(item))
        {
            if (!GameData.LoadCoinsx2())
            {
                PurchasesManager.Instance.BuyCoinsx2();
            }
        }
        else if (GameData.LoadCoinsx2())
        {
            PurchasesManager.Instance.RefundCoinsx2();
        }

        item = bundleId + NoAdsId;

        if (Bridge.IsProductPurchased(item))
        {
            if (!GameData.LoadNoAds())
            {
                PurchasesManager.Instance.BuyNoAds();
            }
        }
        else if (GameData.LoadNoAds())
        {
            PurchasesManager.Instance.RefundNoAds();
        }

		for (int i = 0; i < PurchasesManager.Instance.Vehicles.Length; i++)
		{
			string productId = PurchasesManager.Instance.Vehicles[i].ProductId;

			if (!string.IsNullOrEmpty(productId) && Bridge.IsProductPurchased(bundleId + productId))
			{
                if (!GameData.LoadUnlockCar(i))
				{
					PurchasesManager.Instance.UnlockVehicle(i, false, false);
				}
			}
            else if (PurchasesManager.Instance.Vehicles[i].Currency == CurrencyType.RealMoney && GameData.LoadUnlockCar(i) && !GameData.LoadUnlockCarBox(i))
			{
				PurchasesManager.Instance.RefundVehicle(i);
			}
		}

		for (int i = 0; i < PurchasesManager.Instance.Characters.Length; i++)
		{
			string productId = PurchasesManager.Instance.Characters[i].ProductId;

			if (!string.IsNullOrEmpty(productId) && Bridge.IsProductPurchased(bundleId + productId))
			{
                if (!GameData.LoadUnlockSkin(i))
				{
					PurchasesManager.Instance.UnlockCharacter(i, false, false);
				}
			}
            else if (PurchasesManager.Instance.Characters[i].Currency == CurrencyType.RealMoney && GameData.LoadUnlockSkin(i) && !GameData.LoadUnlockSkinBox(i))
			{
				PurchasesManager.Instance.RefundCharacter(i);
			}
		}

		foreach (Pack p in PurchasesManager.Instance.Packs)
		{
			if (Bridge.IsProductPurchased(p.Bundle))
			{
				// For packs, a consumable is consumed whenever the store reports it as owned. A
				// non-consumable is restored only when it has a GameDataId that is not yet
				// unlocked.
				if(p.IsConsumable || (!string.IsNullOrEmpty(p.GameDataId) && !GameData.IsPackUnlocked(p.GameDataId)))
				{
					if (p.IsConsumable) {
						Bridge.Consume(p.Bundle);
					} else {
						p.OnPackRestored();
					}
				}
			}
			else if (!string.IsNullOrEmpty(p.GameDataId) && GameData.IsPackUnlocked(p.GameDataId))
			{
				p.OnRefund();
			}
		}
		foreach (Pack p in PurchasesManager.Instance.CoinPacks)
		{
			if (Bridge.IsProductPurchased(p.Bundle))
			{
				Bridge.Consume(p.Bundle);
            }
        }
		foreach (Pack p in PurchasesManager.Instance.BuckPacks)
		{
			if (Bridge.IsProductPurchased(p.Bundle))
			{
				Bridge.Consume(p.Bundle);
            }
        }
    }

    /// <summary>
    /// Runs when an error dialog closes, and cancels a pending save-me purchase so the save-me flow
    /// can reset.
    /// </summary>
    void OnCompleteMessage(bool result)
    {
        if (GameData.LoadBuyingNutsFromSaveMe())
        {
            GameData.SaveBuyingNutsFromSaveMe(false);
            GameController.instace.ResetSaveMe();
        }
    }
    #endregion

    #region VEHICLES

    // --------------------------------- PLAYER --------------------------------- //
    public static string GetPlayerId(int nplayer)
	{
		// Index into Vehicles without a range check, so an out-of-range index throws
		// IndexOutOfRangeException. GetSkinId does the same for Characters.
		return PurchasesManager.Instance.Vehicles[nplayer].ProductBundle;
	}
	public static string GetSkinId(int nskin)
	{
		return PurchasesManager.Instance.Characters[nskin].ProductBundle;
	}

	public static int GetPlayerIndex(string playerId)
	{
		return PurchasesManager.Instance.GetVehicleIndex(playerId);
	}

	public static int GetSkinIndex(string skinId)
	{
		return PurchasesManager.Instance.GetCharacterIndex(skinId);
	}
	#endregion

	public static void ResetAdvertisingTimer()
	{
		// Restarts the main-menu idle-ad countdown.
		totalTime = 0;
    }

    public static void UpdateAddRaces()
    {
        addRaces++;
    }

    public static void RasetAddRaces()
    {
        addRaces = 1;
    }

    public static int GetAddRaces()
    {
        return addRaces;
    }

    /// <summary>
    /// The whole block runs only on mobile, with the tutorial flag off and no-ads not bought.
    /// Inside it, totalTime resets even when no interstitial was ready to show.
    /// </summary>
    private void ShowPromotion(string tag)
	{
		if(isiOSorAndroid && !GameData.LoadTutorial() && !GameData.LoadNoAds())
		{
            if (LabCaveMediation.isInterstitialReady())
            {
                NotifyAdShown();
				LabCaveMediation.ShowInterstitialWithZone(tag);
                LabCave.Bridge.logEventGoogleAnalytics("Ads", "Show Static", tag, null);
                isAppDidBecomeActive = false;
            }
			totalTime = 0;
		}
	}

    /// <summary>
    /// Clearing anuncio blocks focus-triggered ads until AdPrepared sets it again, five seconds
    /// after the next ad closes.
    /// </summary>
    public void NotifyAdShown()
    {
        anuncio = false;
    }

    /// <summary>
    /// Sets anuncio after the given delay. It is started with 5 seconds from callCloseLCMAd.
    /// </summary>
    IEnumerator AdPrepared(float time)
    {
        yield return new WaitForSeconds(time);
        Debug.Log("MOBUSIMEDIATION--> Anuncio a TRUE (AdPrepared)");
        anuncio = true;
    }

    void DelayedGUIControllerMobusi()
    {
        StartCoroutine(waitUntilGUIControllerMobusi());
    }

    IEnumerator waitUntilGUIControllerPremium()
    {
        while (!PatternSystem.Instance.GetLoadingComplete())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Waits for loading to complete, then starts the delayed "start-1" promotion.
    /// </summary>
    IEnumerator waitUntilGUIControllerMobusi()
    {
        while (!PatternSystem.Instance.GetLoadingComplete())
        {
            yield return null;
        }

        delayedShowPromotion();
    }

    /// <summary>
    /// Only interstitial and video loads set firstAdLoaded. Banner loads do not release FirstAd.
    /// </summary>
    public void OnMediationLoaded(LabCaveMediation.AdTypes adType)
    {
        Debug.Log("LCMMEDIATIONCALLBACKS-->OnLoad " + adType);
        if(adType == LabCaveMediation.AdTypes.interstital || adType == LabCaveMediation.AdTypes.video)
        {
            firstAdLoaded = true;
        }
    }

    /// <summary>
    /// Shows the error dialog for a rewarded-video failure that OnError flagged.
    /// </summary>
    private void callErrorLCMAd()
    {
        errorLCMAd = false;
        Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
    }

    /// <summary>
    /// Only rewarded-video errors raise the dialog flag. Errors from other ad types are just
    /// logged.
    /// </summary>
    public void OnError(string description, LabCaveMediation.AdTypes type, string zoneId)
    {
        Debug.Log("LCMMEDIATIONCALLBACKS-->" + zoneId + " OnError " + description + "Ad Type " + type);
        if (type == LabCaveMediation.AdTypes.rewardedVideo)
        {
            errorLCMAd = true;
        }
    }

    public void OnClick(LabCaveMediation.AdTypes adType, string provider, string zoneId)
    {
        Debug.Log("LCMMEDIATIONCALLBACKS-->" + zoneId + " OnClick Provider " + provider + " Ad Type " + adType);
    }

    /// <summary>
    /// After an ad closes, anuncio is re-armed in 5 s and sounds resume. On Android, EnableMailBtt
    /// turns the mail button back on one frame later, reversing callOnShowLCMSounds.
    /// </summary>
    private void callCloseLCMAd()
    {
        closeLCMAd = false;
        StartCoroutine(AdPrepared(5));
        firstAd = false;
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.ResumeAllSounds();
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            StartCoroutine("EnableMailBtt");
        }
    }

    public void OnClose(LabCaveMediation.AdTypes adType, string provider, string zoneId)
    {
        Debug.Log("LCMMEDIATIONCALLBACKS-->" + zoneId + " OnClose Provider " + provider + " Ad Type " + adType);
        closeLCMAd = true;
    }

    /// <summary>
    /// Resizes the banner after OnShow reports a custom banner.
    /// </summary>
    private void callUpdateBanner()
    {
        LCMBannerAdsManager.Instance.UpdateBannerSize();
        bannerShowed = false;
    }

    /// <summary>
    /// Pauses all sounds while a full-screen ad is showing. On Android it also disables the mail
    /// button until the ad closes.
    /// </summary>
    private void callOnShowLCMSounds()
    {
        showLCMAdSound = false;
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PauseAllSounds();
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            GUIController.instance.DisableMailBtt();
        }
    }

    /// <summary>
    /// Every ad type clears anuncio, banners included. A custom banner triggers a resize. Any other
    /// type triggers the sound pause.
    /// </summary>
    public void OnShow(LabCaveMediation.AdTypes adType, string provider, string zoneId)
    {
        Debug.Log("LCMMEDIATIONCALLBACKS-->" + zoneId + " OnShow Provider " + provider + " Ad Type " + adType);
        NotifyAdShown();

        if(adType.Equals(LabCaveMediation.AdTypes.customBanner))
        {
            bannerShowed = true;
        } else {
            showLCMAdSound = true;
        }
    }

    /// <summary>
    /// Sends the reward to the screen that is open. On save-me the run continues, on the main menu
    /// a free box opens after 0.3 s, and otherwise the shop adds freeCoins with the "FreeCoins"
    /// tag.
    /// </summary>
    public void callReward()
    {
        rewardedShow = false;
        if (GUIController.instance.IsPanelSaveMe())
        {
            Debug.Log("LCMMEDIATION-->IsPanelSaveMe");
            GUICallbacks.instance.OnGPSaveMeVideoComplete();
        }
        else if (GUIController.instance.IsPanelIni())
        {
            Debug.Log("LCMMEDIATION-->IsPanelIni");
            StartCoroutine("DelayedUseFreeBox");
        }
        else
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.Play("BuyClick");
            }

            ShopCharacter.instance.AddCoins(ShopCharacter.instance.freeCoins, "FreeCoins");
        }
    }

    /// <summary>
    /// Only raises rewardedShow, so the reward is handed out in Update through callReward.
    /// </summary>
    public void OnReward(LabCaveMediation.AdTypes adType, string provider, string zoneId)
    {
        Debug.Log("LCMMEDIATIONCALLBACKS-->" + zoneId + " OnReward Provider " + provider + " Ad Type " + adType);

        rewardedShow = true;
    }

    IEnumerator DelayedUseFreeBox()
    {
        Debug.Log("LCMMEDIATION--> Waiting DelayedUseFreebox()");
        // A veces el use freebox se produce durante la animación que hace picar al coche y así salían situaciones extrañas
        // que lo ponía el primero en el podium a 0km/h y todos los demás comodones pasando por su lado
        yield return new WaitForSeconds(0.3f);
        Debug.Log("LCMMEDIATION--> Going to UseFreeBox()");
        ShopCharacter.instance.UseFreeBox();
        Debug.Log("LCMMEDIATION--> Already UseFreeBox()");
    }

	/// <summary>
	/// True only when a version was stored before and it differs from the current one, for example
	/// stored "1.2" against current "1.3". When the stored version is an empty string, the result
	/// is false.
	/// </summary>
	public static bool FirstTimeNewVersion()
	{
		return (appData.BundleVersion != GameData.LoadBundleVersion() && GameData.LoadBundleVersion() != string.Empty);
	}

	public static void UpdateToNewVersion()
	{
		// Once the current version is stored, FirstTimeNewVersion returns false until the app
		// version changes again.
		GameData.SaveBundleVersion(appData.BundleVersion);
	}

    /// <summary>
    /// Waits one frame before re-enabling the mail button. It is started by name from
    /// callCloseLCMAd on Android.
    /// </summary>
    IEnumerator EnableMailBtt()
    {
        yield return 0;
        GUIController.instance.EnableMailBtt();
    }
}
