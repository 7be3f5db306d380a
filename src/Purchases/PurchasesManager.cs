using System;
using LabCave;
using UnityEngine;

namespace Purchases
{
	/// <summary>
	/// The store's catalogue and what buying, restoring and refunding do to the saved game.
	/// </summary>
	public class PurchasesManager : MonoBehaviour
	{
		static PurchasesManager instance;

		public CharacterData[] Characters;
		public VehicleData[] Vehicles;
		public Pack[] Packs;
		public Pack[] CoinPacks;
		public Pack[] BuckPacks;

		public static PurchasesManager Instance
		{
			get
			{
				return instance;
			}
		}

		void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// A purchase also unlocks the item's achievement; a restore isn't written to disk at once.
		/// </summary>
		public void UnlockVehicle(int index, bool unlockAchievement, bool saveToDisk)
		{
			GameData.SaveUnlockCar(index, true);
			unlocked(Vehicles[index], unlockAchievement, saveToDisk);
		}

		public void UnlockCharacter(int index, bool unlockAchievement, bool saveToDisk)
		{
			GameData.SaveUnlockSkin(index, true);
			unlocked(Characters[index], unlockAchievement, saveToDisk);
		}

		public void RefundVehicle(int index)
		{
			GameData.SaveUnlockCar(index, false);
		}

		public void RefundCharacter(int index)
		{
			GameData.SaveUnlockSkin(index, false);
		}

		public void BuyCoinsx2()
		{
			GameData.SaveCoinsx2(true);
		}

		public void RefundCoinsx2()
		{
			GameData.SaveCoinsx2(false);
		}

		public void BuyNoAds()
		{
			setNoAds(true);
		}

		public void RefundNoAds()
		{
			setNoAds(false);
		}

		/// <summary>
		/// The index of the vehicle whose store id is the given one, -1 when none.
		/// </summary>
		public int GetVehicleIndex(string productBundle)
		{
			return Array.FindIndex(Vehicles, vehicle => vehicle.ProductBundle == productBundle);
		}

		public int GetCharacterIndex(string productBundle)
		{
			return Array.FindIndex(Characters, character => character.ProductBundle == productBundle);
		}

		void unlocked(ShopItemData item, bool unlockAchievement, bool saveToDisk)
		{
			if (unlockAchievement && !string.IsNullOrEmpty(item.AchievementId))
				Bridge.UnlockAchievement(item.AchievementId);
			if (saveToDisk)
				GameData.SaveToDisk();
		}

		void setNoAds(bool noAds)
		{
			GameData.SaveNoAds(noAds);
			GameController.instace.noAds = noAds;
			GUIController.instance.ShowBanner();
		}
	}
}
