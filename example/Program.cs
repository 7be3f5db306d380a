// The start: it does Unity's part and no more. It builds in code the one scene that the scripts
// expect, in place of the scene file, with the values an Inspector would hold, then steps the
// frame loop for a minute of game time and quits.
using System.Reflection;
using Audio;
using Purchases;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static class GameScene
{
	/// <summary>
	/// Kept static so that Main can read the bar's value after the frame loop ends.
	/// </summary>
	public static UISlider loadBar;

	public static void Build()
	{
		GameObject sound = new GameObject("SoundManager");
		// Every clip adds its own AudioSource to the SoundManager object, so each clip keeps its
		// own volume.
		AudioLibrary library = new AudioLibrary();
		set(library, "audioLibrary", new[] {
			clip(sound, "MainMusic", Audio.Type.Music, 0.2f),
			clip(sound, "GetCoin", Audio.Type.Gameplay, 1),
			clip(sound, "GetCoinPitch", Audio.Type.Gameplay, 1),
			clip(sound, "BuyClick", Audio.Type.Gameplay, 1) });
		set(sound.AddComponent<SoundManager>(), "audioLibrary", library);
		sound.AddComponent<CoinSoundManager>();

		new GameObject("LCMBannerAdsManager").AddComponent<LCMBannerAdsManager>();
		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<Blur>();
		mainCamera.AddComponent<BlurController>();
		// The tag is set in the initializer, before AddComponent, so the camera carries its tag
		// from the moment it exists.
		new GameObject("BlackCamera") { tag = "BlackCamera" }.AddComponent<Camera>();

		// The pattern system and the loading bar are put into the loader's private fields, the way
		// the scene file would fill them.
		GameLoader loader = new GameObject("GameLoader").AddComponent<GameLoader>();
		set(loader, "patternSystem", new GameObject("PatternSystem").AddComponent<PatternSystem>());
		set(loader, "loadBar", loadBar = new GameObject("LoadBar").AddComponent<UISlider>());

		GameObject gui = new GameObject("GUI");
		GUIController controller = gui.AddComponent<GUIController>();
		// panel gives PanelIni and MailButton as shown and every other panel as hidden, which
		// matches the main menu at startup.
		controller.panelIni = panel("PanelIni", true);
		controller.panelNews = panel("PanelNews", false);
		controller.panelReward = panel("PanelReward", false);
		controller.panelRateMe = panel("PanelRateMe", false);
		controller.panelPause = panel("PanelPause", false);
		controller.panelConsumibles = panel("PanelConsumibles", false);
		controller.panelSaveMe = panel("PanelSaveMe", false);
		controller.panelOptions = panel("PanelOptions", false);
		controller.panelDialog = panel("PanelDialog", false);
		controller.panelInfoMission = panel("PanelInfoMission", false);
		controller.panelInfoRecord = panel("PanelInfoRecord", false);
		controller.premiumScreen = panel("PremiumScreen", false);
		controller.freeBoxButton = panel("FreeBoxButton", false);
		controller.mailButton = panel("MailButton", true);
		controller.highScoreLabel = new GameObject("HighScore").AddComponent<UILabel>();
		gui.AddComponent<GUICallbacks>();

		GameObject game = new GameObject("Game");
		game.AddComponent<GameController>();
		game.AddComponent<GameAttribute>();
		game.AddComponent<ShopCharacter>();
		game.AddComponent<MainMenuSceneController>();
		game.AddComponent<Missions>();
		game.AddComponent<TranslationsManager>();

		PurchasesManager purchases = game.AddComponent<PurchasesManager>();
		// The first vehicle and the first character keep the default Currency, Free, so IsUnlocked
		// is true for them without any saved flag.
		purchases.Vehicles = new[] {
			new VehicleData(),
			new VehicleData { Currency = CurrencyType.Coins, AchievementId = "achievement_truck" },
			new VehicleData { Currency = CurrencyType.RealMoney, ProductId = "sportscar", AchievementId = "achievement_sportscar" } };
		purchases.Characters = new[] {
			new CharacterData(),
			new CharacterData { Currency = CurrencyType.Coins, AchievementId = "achievement_robber" },
			new CharacterData { Currency = CurrencyType.RealMoney, ProductId = "goldenrobber" } };
		purchases.Packs = new[] {
			new Pack { Id = AppEventHandler.PackBoostId, IsConsumable = true, Coins = 500, Bucks = 2 },
			new Pack { Id = AppEventHandler.PackStarterId, GameDataId = "starter", Coins = 1000, Vehicles = new[] { 1 } } };
		purchases.CoinPacks = new[] { new Pack { Id = "coins01", IsConsumable = true, Coins = 5000 } };
		purchases.BuckPacks = new[] { new Pack { Id = "bucks01", IsConsumable = true, Bucks = 10 } };

		// Added last, after the catalogue above has been filled in on PurchasesManager.
		game.AddComponent<AppEventHandler>();
	}

	static Audio.Audio clip(GameObject owner, string name, Audio.Type type, float volume)
	{
		// The volume goes on the AudioSource, so the clip's category and its volume are set
		// separately.
		AudioSource source = owner.AddComponent<AudioSource>();
		source.volume = volume;
		Audio.Audio audio = new Audio.Audio(type, source);
		set(audio, "name", name);
		return audio;
	}

	static GameObject panel(string name, bool shown)
	{
		GameObject panel = new GameObject(name);
		panel.SetActive(shown);
		return panel;
	}

	/// <summary>
	/// Sets a serialized private field, as the scene file would.
	/// </summary>
	static void set(object target, string field, object value)
	{
		// The flags match only private or other non-public instance fields declared on the
		// target's own type. A public field or a wrong name makes GetField return null, and then
		// SetValue throws a NullReferenceException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}

public static class Program
{
	public static void Main()
	{
		GameScene.Build();
		Engine.Run(60);
		Engine.Quit();
		// This runs after Engine.Quit. The saved connection attempts read 0 if they were never
		// saved.
		Debug.Log("Scene loaded: " + Engine.LoadedScene + "; loading bar: " + GameScene.loadBar.value + "; game-center attempts saved: " + GameData.LoadPlayerConnectionAttemps());
	}
}
