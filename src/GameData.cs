/*
 * Saves and loads the game's values through PlayerPrefs, each under a fixed key. Bools are stored
 * as the ints 1 and 0, times as UTC tick counts in strings, and per-item values under the key with
 * the index or id appended. Values are kept by PlayerPrefs as they are set, and SaveToDisk makes
 * it write them out.
 */
using System;
using UnityEngine;

/// <summary>
/// What the game saves, through PlayerPrefs. The defaults are a fresh install's: tutorial pending,
/// sound on, first load, no bundle version.
/// </summary>
public static class GameData
{
	public static bool LoadNoAds()
	{
		return loadBool("NoAds", false);
	}

	public static void SaveNoAds(bool noAds)
	{
		saveBool("NoAds", noAds);
	}

	public static bool LoadTutorial()
	{
		return loadBool("Tutorial", true);
	}

	public static bool IsFirstLoad()
	{
		return loadBool("FirstLoad", true);
	}

	/// <summary>
	/// A player who has played before, with a saved high score, gets no first-time behaviour.
	/// </summary>
	public static void DisableFirstTimeUseBehaviourIfNecessary()
	{
		// Only a saved high score above 0 clears both flags; otherwise they keep whatever value is
		// stored.
		if (LoadHighScore() > 0)
		{
			saveBool("FirstLoad", false);
			saveBool("Tutorial", false);
		}
	}

	public static bool LoadSound()
	{
		return loadBool("Sound", true);
	}

	public static int LoadPlayerConnectionAttemps()
	{
		// PlayerPrefs.GetInt gives 0 for a key that was never saved, so a fresh install reads 0
		// here and in the other int loaders.
		return PlayerPrefs.GetInt("PlayerConnectionAttemps");
	}

	public static void SavePlayerConnectionAttemps(int attemps)
	{
		PlayerPrefs.SetInt("PlayerConnectionAttemps", attemps);
	}

	public static bool LoadPlayerConnected()
	{
		return loadBool("PlayerConnected", false);
	}

	public static void SavePlayerConnected(bool connected)
	{
		saveBool("PlayerConnected", connected);
	}

	public static bool LoadShowingLeaderboard()
	{
		return loadBool("ShowingLeaderboard", false);
	}

	public static void SaveShowingLeaderboard(bool showing)
	{
		saveBool("ShowingLeaderboard", showing);
	}

	public static int LoadHighScore()
	{
		return PlayerPrefs.GetInt("HighScore");
	}

	public static void SaveHighScore(int score)
	{
		PlayerPrefs.SetInt("HighScore", score);
	}

	public static bool LoadBuyingNutsFromSaveMe()
	{
		return loadBool("BuyingNutsFromSaveMe", false);
	}

	public static void SaveBuyingNutsFromSaveMe(bool buying)
	{
		saveBool("BuyingNutsFromSaveMe", buying);
	}

	public static bool LoadCoinsx2()
	{
		return loadBool("Coinsx2", false);
	}

	public static void SaveCoinsx2(bool coinsx2)
	{
		saveBool("Coinsx2", coinsx2);
	}

	public static int LoadCoins()
	{
		return PlayerPrefs.GetInt("Coins");
	}

	public static void SaveCoins(int coins)
	{
		PlayerPrefs.SetInt("Coins", coins);
	}

	public static int LoadBucks()
	{
		return PlayerPrefs.GetInt("Bucks");
	}

	public static void SaveBucks(int bucks)
	{
		PlayerPrefs.SetInt("Bucks", bucks);
	}

	public static bool LoadUnlockCar(int index)
	{
		// The index is appended to the key, so vehicle 1 is saved under "UnlockCar1".
		return loadBool("UnlockCar" + index, false);
	}

	public static void SaveUnlockCar(int index, bool unlocked)
	{
		saveBool("UnlockCar" + index, unlocked);
	}

	/// <summary>
	/// Whether the car came out of a box rather than from the store.
	/// </summary>
	public static bool LoadUnlockCarBox(int index)
	{
		return loadBool("UnlockCarBox" + index, false);
	}

	public static bool LoadUnlockSkin(int index)
	{
		return loadBool("UnlockSkin" + index, false);
	}

	public static void SaveUnlockSkin(int index, bool unlocked)
	{
		saveBool("UnlockSkin" + index, unlocked);
	}

	public static bool LoadUnlockSkinBox(int index)
	{
		return loadBool("UnlockSkinBox" + index, false);
	}

	public static void SaveSelectedCar(int index)
	{
		PlayerPrefs.SetInt("SelectedCar", index);
	}

	public static void SaveSelectedSkin(int index)
	{
		PlayerPrefs.SetInt("SelectedSkin", index);
	}

	public static bool IsPackUnlocked(string gameDataId)
	{
		// The id is appended to the key, so the starter pack is saved under "Packstarter", and a
		// null id gives the key "Pack".
		return loadBool("Pack" + gameDataId, false);
	}

	public static void SavePackUnlocked(string gameDataId, bool unlocked)
	{
		saveBool("Pack" + gameDataId, unlocked);
	}

	public static int LoadFreeBoxesOpened()
	{
		return PlayerPrefs.GetInt("FreeBoxesOpened");
	}

	public static void SaveFreeBoxesOpened(int opened)
	{
		PlayerPrefs.SetInt("FreeBoxesOpened", opened);
	}

	public static DateTime LoadNextFreeBoxTime()
	{
		return loadTime("NextFreeBoxTime");
	}

	public static void SaveNextFreeBoxTime(DateTime time)
	{
		saveTime("NextFreeBoxTime", time);
	}

	public static DateTime LoadFreeBoxResetTime()
	{
		return loadTime("FreeBoxResetTime");
	}

	public static void SaveFreeBoxResetTime(DateTime time)
	{
		saveTime("FreeBoxResetTime", time);
	}

	public static string LoadBundleVersion()
	{
		return PlayerPrefs.GetString("BundleVersion", string.Empty);
	}

	public static void SaveBundleVersion(string version)
	{
		PlayerPrefs.SetString("BundleVersion", version);
	}

	/// <summary>
	/// No missions system is written: this saves what there is.
	/// </summary>
	public static void SaveMissionsAttributes()
	{
		SaveToDisk();
	}

	public static void SaveToDisk()
	{
		PlayerPrefs.Save();
	}

	static bool loadBool(string key, bool defaultValue)
	{
		// Only a stored 1 reads as true; any other stored int, such as 2, reads as false.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	static void saveBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	static DateTime loadTime(string key)
	{
		// A key never saved reads as "0", which gives DateTime.MinValue, so such a time has
		// already passed. A stored string that isn't a whole number makes long.Parse throw a
		// FormatException.
		return new DateTime(long.Parse(PlayerPrefs.GetString(key, "0")), DateTimeKind.Utc);
	}

	static void saveTime(string key, DateTime time)
	{
		// Only the ticks are kept and loadTime marks them as UTC, so a time must be in UTC when
		// saved; ShopCharacter passes times built from DateTime.UtcNow.
		PlayerPrefs.SetString(key, time.Ticks.ToString());
	}
}
