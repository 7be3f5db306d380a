using System;

namespace Purchases
{
	public enum CurrencyType
	{
		Free,
		Coins,
		RealMoney
	}

	/// <summary>
	/// What a vehicle and a character of the shop share.
	/// </summary>
	[Serializable]
	public abstract class ShopItemData
	{
		public string AchievementId;
		public CurrencyType Currency;
		public string ProductId;

		/// <summary>
		/// The store's id: the bundle prefix and the product id, as AppEventHandler registers it.
		/// </summary>
		public string ProductBundle
		{
			get
			{
				return AppEventHandlerData.Instance.BundleIdPurchases + ProductId;
			}
		}

		public abstract bool IsUnlocked { get; }
	}

	[Serializable]
	public class VehicleData : ShopItemData
	{
		public override bool IsUnlocked
		{
			get
			{
				return Currency == CurrencyType.Free || GameData.LoadUnlockCar(Array.IndexOf(PurchasesManager.Instance.Vehicles, this));
			}
		}
	}

	[Serializable]
	public class CharacterData : ShopItemData
	{
		public override bool IsUnlocked
		{
			get
			{
				return Currency == CurrencyType.Free || GameData.LoadUnlockSkin(Array.IndexOf(PurchasesManager.Instance.Characters, this));
			}
		}
	}
}
