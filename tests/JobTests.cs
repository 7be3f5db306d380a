/*
 * Drives the game through the scene that GameScene.Build makes and the stub Engine's frame loop,
 * one test per job, and checks what reaches Bridge, LabCaveMediation, GameData and the GUI. Each
 * test begins as a fresh install through GameTest's constructor. Time moves only by Engine.Step,
 * which adds 0.02 seconds, or Engine.Run, which steps until the given game time has passed. Store,
 * ad and sign-in callbacks are called directly, so their effects are checked at once or after the
 * frames the test steps.
 */
using System.Linq;
using LabCave;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, through the scene that the start builds and the frame loop.
/// </summary>
public class JobTests : GameTest
{
	[Fact]
	public void StartUpRegistersProductsSignsInAndReadsNotificationTexts()
	{
		// Launch steps one frame, so every Awake and Start in the built scene has run before these
		// checks.
		Launch();

		// Assert.Equal on sequences also compares order, so the products must be registered in
		// exactly this order.
		Assert.Equal(new[] { "doublecoins", "noads", "reddilo", "darkbrownovi", "unlockall", "sportscar", "goldenrobber",
			"boostpack", "packstarter", "coins01", "bucks01" }.Select(p => Store + p), Bridge.products);
		Assert.Equal(1, Bridge.gameCenterStarts);
		Assert.Equal(1, GameData.LoadPlayerConnectionAttemps());
		Assert.True(LabCaveMediation.isInterstitialReady());

		// The notification texts are checked through the first notification that going to the
		// background queues.
		Engine.Send("OnApplicationPause", true);
		Assert.Equal("Your car is waiting on the road. Come back for a race!", Bridge.notifications[0].text);
	}

	[Fact]
	public void LoadingScreenFillsTheBarFromPatternsThenTheSceneLoad()
	{
		Launch();
		Engine.Step();
		Engine.Step();
		// After two more frames the bar must already be above 0.01, yet still no higher than half.
		Assert.InRange(GameScene.loadBar.value, 0.01f, 0.5f);

		// Until the patterns finish loading, the bar stays in its first half; the rest is left for
		// the scene load.
		while (!PatternSystem.instance.GetLoadingComplete())
		{
			Assert.InRange(GameScene.loadBar.value, 0f, 0.5f);
			Engine.Step();
		}
		// One second is 50 frames, more than the roughly ten frames the stub SceneManager takes to
		// raise progress by 0.1 up to 0.9 and then finish.
		Engine.Run(1);

		Assert.Equal(1f, GameScene.loadBar.value);
		Assert.Equal("GamePlay", Engine.LoadedScene);
		Assert.Equal(new[] { "Install/_/_", "LoadScreen/Start/Start_ftue" }, Bridge.events);
		Assert.Equal(new[] { "LoadScreen" }, Bridge.screens);
	}

	[Fact]
	public void FirstInterstitialAndBannerMoveTheCamerasButTheBlackOne()
	{
		// A high score of 100 puts the player past the tutorial; ten seconds are 500 frames.
		Launch(100);
		Engine.Run(10);

		Assert.Equal(new[] { "banner", "start-1" }, LabCaveMediation.zonesShown);
		// A 150-pixel banner on the stub's 1920-pixel-high screen lifts the first camera's
		// viewport by 150/1920, about 0.078, while the second camera stays at y 0.
		Assert.Equal(150f / 1920, Camera.allCameras[0].rect.y, 4);
		Assert.Equal(0, Camera.allCameras[1].rect.y);

		// Hiding the banner restores y 0 at once, without a frame being stepped.
		LCMBannerAdsManager.Instance.HideMobusiBannerAd();
		Assert.Equal(0, Camera.allCameras[0].rect.y);
		Assert.False(LabCaveMediation.bannerShown);
	}

	[Fact]
	public void MainMenuInterstitialAfterTimeBetweenAdsAndPromotionOnFocusAfterAnAd()
	{
		Launch(100);
		Engine.Run(40);
		// Forty seconds bring the main-menu interstitial after start-1; after ten, only the banner
		// and start-1 had been shown.
		Assert.Equal(new[] { "banner", "start-1", "main-menu" }, LabCaveMediation.zonesShown);

		AppEventHandler.Instance.OnClose(LabCaveMediation.AdTypes.interstital, "p", "main-menu");
		// Closing the main-menu ad and waiting six seconds is what lets the next focus show the
		// promotion zone.
		Engine.Run(6);
		Engine.Send("OnApplicationFocus", true);
		Engine.Step();
		Assert.Equal("application-did-become-active", LabCaveMediation.zonesShown.Last());
	}

	[Fact]
	public void AdCallbacksPauseAndResumeSoundsAndMailButtonAndReportVideoErrors()
	{
		Launch();
		AppEventHandler.Instance.OnShow(LabCaveMediation.AdTypes.interstital, "p", "z");
		Engine.Step();
		// Showing an interstitial pauses all sound and hides the mail button within one frame.
		Assert.True(AudioListener.pause);
		Assert.False(Gui.mailButton.activeSelf);

		AppEventHandler.Instance.OnClose(LabCaveMediation.AdTypes.interstital, "p", "z");
		Engine.Step();
		// After the close, two frames pass before the sound and the mail button are checked again.
		Engine.Step();
		Assert.False(AudioListener.pause);
		Assert.True(Gui.mailButton.activeSelf);

		AppEventHandler.Instance.OnError("none", LabCaveMediation.AdTypes.rewardedVideo, "z");
		Engine.Step();
		Assert.Equal("Video not available", Gui.dialog.Title);
	}

	[Fact]
	public void RewardedVideoRevivesOnSaveMeOpensFreeBoxOnMainAndGivesCoinsInShop()
	{
		Launch();
		Gui.panelSaveMe.SetActive(true);
		GameAttribute.gameAttribute.life = 0;
		// With the save-me panel open and no life left, a reward revives the player: life goes to
		// 1 and the panel closes.
		AppEventHandler.Instance.OnReward(LabCaveMediation.AdTypes.rewardedVideo, "p", "z");
		Engine.Step();
		Assert.Equal(1, GameAttribute.gameAttribute.life);
		Assert.False(Gui.panelSaveMe.activeSelf);

		AppEventHandler.Instance.OnReward(LabCaveMediation.AdTypes.rewardedVideo, "p", "z");
		// With no save-me panel, the reward opens a free box on the main panel; half a second is
		// allowed for its 100 coins to arrive.
		Engine.Run(0.5f);
		Assert.Equal(100, GameData.LoadCoins());
		Assert.Equal(1, GameData.LoadFreeBoxesOpened());

		Gui.panelIni.SetActive(false);
		// With the main panel hidden, the reward counts as the shop's and adds 50 coins, taking
		// 100 to 150.
		AppEventHandler.Instance.OnReward(LabCaveMediation.AdTypes.rewardedVideo, "p", "z");
		Engine.Step();
		Assert.Equal(150, GameData.LoadCoins());
	}

	[Fact]
	public void PurchaseCompleteUnlocksAndSelectsAndGrantsEveryKindOfProduct()
	{
		Launch(100);
		Engine.Run(8);

		// Buy adds the product to the store's purchased list and completes it at once, with no
		// frame stepped.
		Buy("sportscar");
		Assert.True(GameData.LoadUnlockCar(2));
		Assert.Equal(2, PlayerPrefs.GetInt("SelectedCar"));
		Assert.Contains("achievement_sportscar", Bridge.achievementsUnlocked);
		Assert.True(SoundManager.Instance.GetAudioWithName("BuyClick").IsPlaying);

		Buy("goldenrobber");
		Assert.True(GameData.LoadUnlockSkin(2));
		Assert.Equal(2, PlayerPrefs.GetInt("SelectedSkin"));

		// The starter pack grants three things: the pack flag, car 1 and 1000 coins.
		Buy("packstarter");
		Assert.True(GameData.IsPackUnlocked("starter"));
		Assert.True(GameData.LoadUnlockCar(1));
		Assert.Equal(1000, GameData.LoadCoins());

		Buy("doublecoins");
		Assert.True(GameData.LoadCoinsx2());

		// No ads also takes the banner down, so the first camera's viewport drops back to y 0.
		Buy("noads");
		Assert.True(GameData.LoadNoAds());
		Assert.True(GameController.instace.noAds);
		Assert.False(LabCaveMediation.bannerShown);
		Assert.Equal(0, Camera.allCameras[0].rect.y);
	}

	[Fact]
	public void PurchaseFailuresShowTheirDialogsAndACancelledSaveMeGivesItBack()
	{
		Launch();
		// Each error code gives its own dialog title; success is false because the error string is
		// not empty.
		Complete("noads", "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE");
		Assert.Equal("Store not available", Gui.dialog.Title);
		Complete("noads", "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED");
		Assert.Equal("Already owned", Gui.dialog.Title);
		Complete("noads", "BILLING_RESPONSE_RESULT_ERROR");
		Assert.Equal("Purchase failed", Gui.dialog.Title);

		// A cancelled bucks purchase begun from save-me clears both buying flags and swaps the
		// consumables panel back for the save-me panel.
		ShopCharacter.instance.buying = true;
		GameData.SaveBuyingNutsFromSaveMe(true);
		Gui.panelConsumibles.SetActive(true);
		Complete("bucks01", "BILLINGHELPERR_USER_CANCELLED");
		Assert.False(ShopCharacter.instance.buying);
		Assert.False(GameData.LoadBuyingNutsFromSaveMe());
		Assert.True(Gui.panelSaveMe.activeSelf);
		Assert.False(Gui.panelConsumibles.activeSelf);
	}

	[Fact]
	public void ConsumablesAreConsumedThenGrantedAndBucksFromSaveMeRevive()
	{
		Launch();
		// Boostpack is consumed at the store first, then grants 500 coins and 2 bucks.
		Buy("boostpack");
		Assert.Equal(new[] { Store + "boostpack" }, Bridge.consumed);
		Assert.Equal(500, GameData.LoadCoins());
		Assert.Equal(2, GameData.LoadBucks());

		GameAttribute.gameAttribute.isPlaying = true;
		GameAttribute.gameAttribute.life = 0;
		GameData.SaveBuyingNutsFromSaveMe(true);
		// Bucks bought from save-me during a run with no life left: the 2 bucks plus 9 from
		// bucks01 make 11, and the player is revived within 0.2 seconds.
		Buy("bucks01");
		Engine.Run(0.2f);
		Assert.Equal(11, GameData.LoadBucks());
		Assert.Equal(1, GameAttribute.gameAttribute.life);
	}

	[Fact]
	public void StoreConnectionRestoresWhatIsBoughtAndTakesBackWhatIsNot()
	{
		// The saved no-ads and skin-2 flags have no store purchase behind them, while four
		// products are owned at the store before launch.
		GameData.SaveNoAds(true);
		GameData.SaveUnlockSkin(2, true);
		foreach (string product in new[] { "doublecoins", "sportscar", "packstarter", "boostpack" })
			Bridge.purchased.Add(Store + product);
		Launch(100);
		Engine.Run(1);

		Assert.True(GameData.LoadCoinsx2());
		Assert.False(GameData.LoadNoAds());
		Assert.True(GameData.LoadUnlockCar(2));
		Assert.False(GameData.LoadUnlockSkin(2));
		Assert.True(GameData.IsPackUnlocked("starter"));
		// The 1500 coins are 1000 from the starter pack plus 500 from the boost pack.
		Assert.Equal(1500, GameData.LoadCoins());

		// After the relaunch, everything restored above is taken back and coins fall from 1500 to
		// 500.
		Relaunch();
		Engine.Run(1);
		Assert.False(GameData.LoadCoinsx2());
		Assert.False(GameData.LoadUnlockCar(2));
		Assert.False(GameData.IsPackUnlocked("starter"));
		Assert.False(GameData.LoadUnlockCar(1));
		Assert.Equal(500, GameData.LoadCoins());
	}

	[Fact]
	public void GameCenterSignInScoresAchievementsAndDisconnection()
	{
		GameData.SaveShowingLeaderboard(true);
		// The saved request opens the leaderboard at sign-in, and a score of 150000 unlocks three
		// robber achievements.
		Launch(150000);
		string leaderboard = AppEventHandlerData.Instance.LeaderboardId;

		Bridge.IsPlayerConnected = true;
		Bridge.OnGameCenterAuth(true);
		Assert.Equal(new[] { leaderboard }, Bridge.leaderboardsShown);
		Assert.Equal(new[] { leaderboard }, Bridge.scoresAsked);
		Assert.Equal(new[] { "achievement_slow_robber", "achievement_regular_robber", "achievement_fast_robber" }, Bridge.achievementsUnlocked);
		Assert.Equal(new[] { "achievement_robber", "achievement_truck", "achievement_sportscar" }, Bridge.achievementsRegistered);

		// An achievement reported as obtained unlocks its car locally: achievement_truck gives car
		// 1.
		Bridge.OnAchievementsLoaded(new[] { new AchievementInfo { Id = "achievement_truck", Obtained = true } }.ToList());
		Assert.True(GameData.LoadUnlockCar(1));

		Bridge.OnScoreLoaded(true, 200000);
		Assert.Equal(200000, GameData.LoadHighScore());
		Assert.Equal("200000", Gui.highScoreLabel.text);
		// A lower loaded score, 100, makes the game report its own 200000 instead; that is the
		// only report made.
		Bridge.OnScoreLoaded(true, 100);
		Assert.Equal(new[] { (200000, leaderboard) }, Bridge.scoresReported);

		Bridge.OnPlayerDisconnected();
		Assert.False(AppEventHandler.IsPlayerGameCenterAuthenticated());
	}

	[Fact]
	public void BackgroundAndBackSavesPausesSchedulesAndResumesTheRun()
	{
		Launch(100);
		Engine.Run(1);
		ShopCharacter.instance.UseFreeBox();
		GameAttribute.gameAttribute.isPlaying = true;
		SoundManager.Instance.Play("GetCoin");

		// Going to the background saves prefs to the file and pauses sound. It also queues eight
		// notifications, the last of which is the free gift, 1800 seconds ahead within ten
		// seconds.
		Engine.Send("OnApplicationPause", true);
		Assert.Contains("HighScore\t100", System.IO.File.ReadAllText(PlayerPrefs.FilePath));
		Assert.True(AudioListener.pause);
		Assert.False(SoundManager.Instance.GetAudioWithName("GetCoin").IsPlaying);
		Assert.Equal(8, Bridge.notifications.Count);
		Assert.Equal("⛽ Your free gift is ready ⛽", Bridge.notifications[7].text);
		Assert.InRange(Bridge.notifications[7].seconds, 1790, 1800);
		Assert.True(GameAttribute.gameAttribute.suspended);

		Engine.Send("OnApplicationPause", false);
		Assert.False(AudioListener.pause);
		Assert.Empty(Bridge.notifications);
		Assert.True(Gui.IsResuming());
		// Coming back clears the notifications and starts the resume countdown; after 3.1 seconds
		// (155 frames) the run is unpaused and the sound plays again.
		Engine.Run(3.1f);
		Assert.False(GameAttribute.gameAttribute.pause);
		Assert.True(SoundManager.Instance.GetAudioWithName("GetCoin").IsPlaying);
	}

	[Fact]
	public void EscapeOnMainMenuPausesAndAsksToQuit()
	{
		Launch(100);
		Engine.Run(1);
		// KeyUp holds the key only for the next Step, which clears it at its end.
		Engine.KeyUp(KeyCode.Escape);
		Engine.Step();
		Assert.True(GameAttribute.gameAttribute.pause);
		Assert.True(Gui.IsPanelPause());
		Dialog dialog = Gui.dialog;
		Assert.Equal(new[] { "Quit", "Do you want to quit the game?", "Yes", "No" }, new[] { dialog.Title, dialog.Text, dialog.Yes, dialog.No });

		dialog.Answer(false);
		Assert.False(Engine.HasQuit);
		Assert.False(Gui.IsPanelDialog());

		Engine.KeyUp(KeyCode.Escape);
		Engine.Step();
		// Answering yes quits through Engine.Quit, which sends OnApplicationQuit; seven
		// notifications are queued at that point.
		Gui.dialog.Answer(true);
		Assert.True(Engine.HasQuit);
		Assert.Equal(7, Bridge.notifications.Count);
	}

	[Fact]
	public void SoundChangesMusicWithFadesAndPlaysPauseMusic()
	{
		Launch();
		Audio.Audio main = SoundManager.Instance.GetAudioWithName("MainMusic");
		Audio.Audio other = SoundManager.Instance.GetAudioWithName("BuyClick");

		// With a one-second fade, after 1.1 seconds the old music is stopped at volume 0.2 and the
		// new one plays at full volume.
		SoundManager.Instance.ChangeMusicTo("BuyClick", 1);
		Engine.Run(1.1f);
		Assert.False(main.IsPlaying);
		Assert.Equal(0.2f, main.Volume);
		Assert.True(other.IsPlaying);
		Assert.Equal(1f, other.Volume);

		// Pause music plays the main music at pitch 0.86 and stops the other track within 0.6
		// seconds.
		SoundManager.Instance.PlayPauseMusic();
		Engine.Run(0.6f);
		Assert.True(main.IsPlaying);
		Assert.Equal(0.86f, main.Pitch);
		Assert.False(other.IsPlaying);

		SoundManager.Instance.StopPauseMusic();
		Engine.Run(0.6f);
		Assert.Equal(1f, main.Pitch);
		Assert.False(main.IsPlaying);
		Assert.True(other.IsPlaying);

		// Pause and resume within the fade time: the fades still running give way to the new ones.
		SoundManager.Instance.PlayPauseMusic();
		Engine.Run(0.2f);
		SoundManager.Instance.StopPauseMusic();
		Engine.Run(0.6f);
		Assert.False(main.IsPlaying);
		Assert.True(other.IsPlaying);
		Assert.Equal(1f, other.Volume);
	}

	[Fact]
	public void CoinPitchRisesToItsTopAndGoesBackAfterThreeSeconds()
	{
		Launch();
		Audio.Audio coin = SoundManager.Instance.GetAudioWithName("GetCoinPitch");

		// The first coin gives pitch 1.05; thirteen in all would pass 1.5, where the pitch stops
		// rising.
		CoinSoundManager.Instance.PlayGetCoinApplyingPitch();
		Assert.Equal(1.05f, coin.Pitch, 4);
		for (int i = 0; i < 12; i++)
			CoinSoundManager.Instance.PlayGetCoinApplyingPitch();
		Assert.Equal(1.5f, coin.Pitch);

		// The pitch holds through 2.9 seconds and is back at 1 by 3.1, so it resets about three
		// seconds after the last coin.
		Engine.Run(2.9f);
		Assert.Equal(1.5f, coin.Pitch);
		Engine.Run(0.2f);
		Assert.Equal(1f, coin.Pitch);
	}

	[Fact]
	public void BlurIsOnWhileAPanelThatNeedsItIsShown()
	{
		Launch();
		BlurController blur = Camera.allCameras[0].GetComponent<BlurController>();
		Assert.False(blur.IsBlurEnabled());

		Gui.panelOptions.SetActive(true);
		// Blur is checked one frame after the options panel is shown or hidden.
		Engine.Step();
		Assert.True(blur.IsBlurEnabled());

		Gui.panelOptions.SetActive(false);
		Engine.Step();
		Assert.False(blur.IsBlurEnabled());
	}

	[Fact]
	public void SettingsVersionsIdsAndAdRaces()
	{
		Launch();
		Assert.Equal(Store, AppEventHandlerData.Instance.BundleIdPurchases);

		Assert.False(AppEventHandler.FirstTimeNewVersion());
		// A saved bundle version of 0.9.0 counts as a first run of a new version until
		// UpdateToNewVersion is called.
		GameData.SaveBundleVersion("0.9.0");
		Assert.True(AppEventHandler.FirstTimeNewVersion());
		AppEventHandler.UpdateToNewVersion();
		Assert.False(AppEventHandler.FirstTimeNewVersion());

		Assert.Equal(Store + "sportscar", AppEventHandler.GetPlayerId(2));
		Assert.Equal(2, AppEventHandler.GetPlayerIndex(Store + "sportscar"));
		Assert.Equal(2, AppEventHandler.GetSkinIndex(AppEventHandler.GetSkinId(2)));
		// A car id is not a skin id, so looking it up as a skin gives -1.
		Assert.Equal(-1, AppEventHandler.GetSkinIndex(Store + "sportscar"));

		AppEventHandler.UpdateAddRaces();
		Assert.Equal(2, AppEventHandler.GetAddRaces());
		AppEventHandler.RasetAddRaces();
		// RasetAddRaces puts the counter back at its fresh value of 1.
		Assert.Equal(1, AppEventHandler.GetAddRaces());
	}
}
