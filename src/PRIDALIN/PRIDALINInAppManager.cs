using UnityEngine;
using System.Collections.Generic;
using Prime31;

namespace PRIDALIN
{
	/// <summary>
	/// Purchases through the store's billing. What the store reports owned counts as bought; a paid
	/// coin pack adds its coins to the saved CoinValue and a paid ad removal removes the ads.
	/// </summary>
	public class PRIDALINInAppManager
	{
		private static PRIDALINInAppManager instance;
		public static PRIDALINInAppManager Instance
		{
			get
			{
				if (instance == null)
					instance = new PRIDALINInAppManager();
				return instance;
			}
		}

		private List<string> boughtProducts = new List<string>();

		private PRIDALINInAppManager()
		{
			GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
			GoogleIABManager.queryInventorySucceededEvent += OnInventoryQueried;
		}

		/// <summary>
		/// Asks the store what it owns of the product and answers from its latest inventory, so
		/// purchases made before this run come back too.
		/// </summary>
		public bool IsBought(string productId)
		{
			GoogleIAB.queryInventory(new string[]{productId});
			return boughtProducts.Contains(productId);
		}

		public void PurchaseProduct(string productId, int quantity)
		{
			for (int i = 0; i < quantity; i++)
				GoogleIAB.purchaseProduct(productId);
		}

		void OnInventoryQueried(List<GooglePurchase> purchases)
		{
			boughtProducts.Clear();
			foreach (GooglePurchase purchase in purchases)
				boughtProducts.Add(purchase.productId);
		}

		void OnPurchaseSucceeded(GooglePurchase purchase)
		{
			Debug.Log("Purchase succeeded: " + purchase.productId);
			if (purchase.productId == PRIDALINInAppConstants.ads)
			{
				if (!boughtProducts.Contains(purchase.productId))
					boughtProducts.Add(purchase.productId);
				PRIDALINAdManager.isAdRemoved = true;
				return;
			}
			int coinsInPack = CoinsInPack(purchase.productId);
			if (coinsInPack > 0)
			{
				int coins;
				PlayerPrefsX.GetInt("CoinValue", out coins);
				PlayerPrefsX.SetInt("CoinValue", coins + coinsInPack);
				PlayerPrefsX.Save();
			}
		}

		void OnPurchaseFailed(string error)
		{
			Debug.Log("Purchase failed: " + error);
		}

		static int CoinsInPack(string productId)
		{
			if (productId == PRIDALINInAppConstants.coin10) return 10;
			if (productId == PRIDALINInAppConstants.coin50) return 50;
			if (productId == PRIDALINInAppConstants.coin100) return 100;
			if (productId == PRIDALINInAppConstants.coin150) return 150;
			if (productId == PRIDALINInAppConstants.coin200) return 200;
			if (productId == PRIDALINInAppConstants.coin250) return 250;
			if (productId == PRIDALINInAppConstants.coin500) return 500;
			if (productId == PRIDALINInAppConstants.coin1000) return 1000;
			return 0;
		}
	}
}
