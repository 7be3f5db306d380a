/*
 * Applies a store pack to the saved game. Buying adds the pack's coins and bucks, unlocks its
 * vehicle and character indices without their achievements, and saves a non-consumable pack as
 * unlocked under GameDataId. A refund takes back the same amounts, locks those items again and
 * clears the pack's flag. A restore counts as a purchase that is written to disk at once.
 */
using System;

namespace Purchases
{
	/// <summary>
	/// A store product that gives coins, bucks, vehicles and characters. A non-consumable pack is
	/// saved as unlocked under GameDataId.
	/// </summary>
	[Serializable]
	public class Pack
	{
		public string Id;
		public bool IsConsumable;
		public string GameDataId;
		public int Coins;
		public int Bucks;
		public int[] Vehicles = new int[0];
		public int[] Characters = new int[0];

		public string Bundle
		{
			get
			{
				return AppEventHandlerData.Instance.BundleIdPurchases + Id;
			}
		}

		public void OnPackBought(bool saveToDisk)
		{
			addCurrencies(1);
			foreach (int vehicle in Vehicles)
				PurchasesManager.Instance.UnlockVehicle(vehicle, false, false);
			foreach (int character in Characters)
				PurchasesManager.Instance.UnlockCharacter(character, false, false);

			if (!IsConsumable)
				GameData.SavePackUnlocked(GameDataId, true);
			if (saveToDisk)
				GameData.SaveToDisk();
		}

		public void OnPackRestored()
		{
			OnPackBought(true);
		}

		public void OnRefund()
		{
			addCurrencies(-1);
			foreach (int vehicle in Vehicles)
				PurchasesManager.Instance.RefundVehicle(vehicle);
			foreach (int character in Characters)
				PurchasesManager.Instance.RefundCharacter(character);

			GameData.SavePackUnlocked(GameDataId, false);
		}

		/// <summary>
		/// A sign of 1 adds and -1 subtracts, so refunding a pack with 500 coins and 2 bucks takes
		/// 500 coins and 2 bucks back.
		/// </summary>
		void addCurrencies(int sign)
		{
			ShopCharacter.Instance.AddCoins(sign * Coins, Id);
			GameData.SaveBucks(GameData.LoadBucks() + sign * Bucks);
		}
	}
}
