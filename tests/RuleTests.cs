/*
 * Checks the rules under the jobs: how often sign-in is tried, when ads may run, the default
 * banner heights, when the focus promotion is held back, failing purchases, free-box limits,
 * backgrounding during the resume countdown and muted sound. Each test starts as a fresh install,
 * and Relaunch keeps only PlayerPrefs.
 */
using LabCave;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
	[Fact]
	public void SignInIsTriedAtThreeLaunchesUnlessThePlayerWasConnected()
	{
		Launch();
		Relaunch();
		Relaunch();
		Assert.Equal(1, Bridge.gameCenterStarts);
		// Sign-in is started at each of the first three launches and not at the fourth.
		Relaunch();
		Assert.Equal(0, Bridge.gameCenterStarts);

		GameData.SavePlayerConnected(true);
		// A player saved as connected is still signed in at the fifth launch, and the saved
		// attempts then read 4.
		Relaunch();
		Assert.Equal(1, Bridge.gameCenterStarts);
		Assert.Equal(4, GameData.LoadPlayerConnectionAttemps());
	}

	[Fact]
	public void NoAdsInTheTutorialNorWithNoAds()
	{
		Launch();
		// Forty-five seconds pass with no ad during the tutorial, longer than the forty that bring
		// the main-menu ad once past it.
		Engine.Run(45);
		Assert.Empty(LabCaveMediation.zonesShown);

		GameData.SaveHighScore(100);
		GameData.SaveNoAds(true);
		Relaunch();
		Bridge.purchased.Add(Store + "noads");
		Engine.Run(45);
		Assert.Empty(LabCaveMediation.zonesShown);
	}

	[Fact]
	public void BannerIsAskedForOnlyOnceMediationIsReady()
	{
		Launch();
		LabCaveMediation.ready = false;
		LCMBannerAdsManager.Instance.ShowMobusiBannerAd();
		Engine.Run(40);
		Assert.Empty(LabCaveMediation.zonesShown);

		// Nothing was shown in 40 seconds while mediation was not ready; once it is ready, a new
		// request shows the banner within four seconds.
		LabCaveMediation.ready = true;
		LCMBannerAdsManager.Instance.ShowMobusiBannerAd();
		Engine.Run(4);
		Assert.Equal(new[] { "banner" }, LabCaveMediation.zonesShown);
	}

	[Fact]
	public void UnknownBannerSizeTakesTheDefaultHeightOfAPhoneOrATabletAndMovesNoCamera()
	{
		Launch();
		// A size of (0, -1) is unknown, so the height falls back on Screen.dpi: 150 at the stub's
		// 420 dpi, and 90 at 160 dpi.
		LabCaveMediation.bannerSize = new Vector2(0, -1);
		LCMBannerAdsManager.Instance.UpdateBannerSize();
		Assert.Equal(150, LCMBannerAdsManager.Instance.BannerRect.height);
		Assert.Equal(0, Camera.allCameras[0].rect.y);

		Screen.dpi = 160;
		LCMBannerAdsManager.Instance.HideMobusiBannerAd();
		LCMBannerAdsManager.Instance.UpdateBannerSize();
		Assert.Equal(90, LCMBannerAdsManager.Instance.BannerRect.height);
	}

	[Fact]
	public void FocusShowsNoPromotionBeforeTheAdIsPreparedNorRightAfterAPurchase()
	{
		Launch(100);
		Engine.Run(10);
		AppEventHandler.Instance.OnClose(LabCaveMediation.AdTypes.interstital, "p", "start-1");
		Engine.Step();
		Engine.Send("OnApplicationFocus", true);
		Engine.Run(6);
		Assert.DoesNotContain("application-did-become-active", LabCaveMediation.zonesShown);

		// A purchase flow that has just ended holds back the next focus promotion.
		ShopCharacter.instance.buying = true;
		ShopCharacter.instance.buying = false;
		Engine.Send("OnApplicationFocus", true);
		Engine.Step();
		Assert.DoesNotContain("application-did-become-active", LabCaveMediation.zonesShown);
	}

	[Fact]
	public void ConsumingWhatTheStoreDoesNotOwnShowsTheFailure()
	{
		Launch();
		Complete("coins01");
		Assert.Equal("Purchase failed", Gui.dialog.Title);
		Assert.Equal(0, GameData.LoadCoins());
	}

	[Fact]
	public void FreeBoxesStopAtTheDaysMostAndTheGiftIsAnnouncedAtTheReset()
	{
		Launch();
		ShopCharacter.instance.freeBoxMinutes = 0;
		for (int i = 0; i < 6; i++)
			ShopCharacter.instance.UseFreeBox();

		Assert.Equal(500, GameData.LoadCoins());
		Assert.True(ShopCharacter.instance.MaxFreeBoxes());
		Assert.False(Gui.freeBoxButton.activeSelf);

		Engine.Send("OnApplicationPause", true);
		// Once the day's most boxes are used, the gift notification is about a day away, 86400
		// seconds.
		Assert.InRange(Bridge.notifications[7].seconds, 86390, 86400);
	}

	[Fact]
	public void BackgroundDuringTheCountdownSuspendsAgainAndAPausedRunStaysOnItsPanel()
	{
		Launch();
		GameAttribute.gameAttribute.isPlaying = true;
		Engine.Send("OnApplicationPause", true);
		Engine.Send("OnApplicationPause", false);
		Engine.Run(1);
		Engine.Send("OnApplicationPause", true);
		Assert.False(Gui.IsResuming());
		Engine.Run(4);
		Assert.True(GameAttribute.gameAttribute.pause);

		// A run that the player paused keeps its panel on return, with neither suspension nor
		// countdown.
		GameAttribute.gameAttribute.suspended = false;
		GUICallbacks.instance.OnClickGPPause();
		Engine.Send("OnApplicationPause", true);
		Engine.Send("OnApplicationPause", false);
		Assert.False(GameAttribute.gameAttribute.suspended);
		Assert.False(Gui.IsResuming());
	}

	[Fact]
	public void SoundOffStaysMutedWhenSoundsResume()
	{
		PlayerPrefs.SetInt("Sound", 0);
		Launch();
		Assert.True(AudioListener.pause);

		AppEventHandler.Instance.OnClose(LabCaveMediation.AdTypes.interstital, "p", "z");
		Engine.Step();
		// With sound off, AudioListener stays paused at volume 0 even after an ad closes and the
		// app resumes.
		Engine.Send("OnApplicationPause", false);
		Assert.True(AudioListener.pause);
		Assert.Equal(0, AudioListener.volume);
	}
}
