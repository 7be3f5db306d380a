using System;
using UnityEngine;

/// <summary>
/// The shop: coins, the selected car and skin, and the free boxes, one every freeBoxMinutes and up
/// to freeBoxesPerDay until the count starts again a day after the first.
/// </summary>
public class ShopCharacter : MonoBehaviour
{
	public static ShopCharacter instance;

	public int freeCoins = 50;
	public int freeBoxCoins = 100;
	public int freeBoxesPerDay = 5;
	public float freeBoxMinutes = 30;
	public int saveMePrice = 1;
	public float buyingEnd;

	bool isBuying;

	public static ShopCharacter Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Whether a purchase is under way; the end of one is kept in buyingEnd.
	/// </summary>
	public bool buying
	{
		get
		{
			return isBuying;
		}
		set
		{
			if (isBuying && !value)
				buyingEnd = Time.time;

			isBuying = value;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public void AddCoins(int amount, string source)
	{
		GameData.SaveCoins(GameData.LoadCoins() + amount);
		Debug.Log("Coins " + amount + " from " + source);
	}

	public void SelectCar(int index)
	{
		GameData.SaveSelectedCar(index);
	}

	public void SelectSkin(int index)
	{
		GameData.SaveSelectedSkin(index);
	}

	public bool IsFreeBoxAvailable()
	{
		return !MaxFreeBoxes() && DateTime.UtcNow >= GetNextFreeBoxTime();
	}

	/// <summary>
	/// Whether the day's most boxes are open; past the reset time the count starts again.
	/// </summary>
	public bool MaxFreeBoxes()
	{
		if (DateTime.UtcNow >= GetNextFreeBoxResetTime())
			GameData.SaveFreeBoxesOpened(0);

		return GameData.LoadFreeBoxesOpened() >= freeBoxesPerDay;
	}

	public DateTime GetNextFreeBoxTime()
	{
		return GameData.LoadNextFreeBoxTime();
	}

	public DateTime GetNextFreeBoxResetTime()
	{
		return GameData.LoadFreeBoxResetTime();
	}

	/// <summary>
	/// Opens an available box: its coins, counted, and the times of the next box and of the reset.
	/// </summary>
	public void UseFreeBox()
	{
		if (!IsFreeBoxAvailable())
			return;

		int opened = GameData.LoadFreeBoxesOpened();

		if (opened == 0)
			GameData.SaveFreeBoxResetTime(DateTime.UtcNow.AddDays(1));

		GameData.SaveFreeBoxesOpened(opened + 1);
		GameData.SaveNextFreeBoxTime(DateTime.UtcNow.AddMinutes(freeBoxMinutes));
		AddCoins(freeBoxCoins, "FreeBox");
		GUIController.instance.FreeBox();
	}

	/// <summary>
	/// Called through Invoke once bucks are bought from the save-me: spends its price and revives.
	/// </summary>
	void DoSaveMe()
	{
		GameData.SaveBucks(GameData.LoadBucks() - saveMePrice);
		GameController.instace.SaveMe();
	}
}
