// Stand-in for the Prime31 Google in-app billing plug-in (store); not the real plug-in.
// The store answers UNPAID: a purchase fails and nothing is owned, unless the host (a test's own call)
// has paid for it with Store.MarkPaid. Events are raised synchronously, inside the call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
	}

	public static class GoogleIAB
	{
		/// <summary>Buys a product: purchaseSucceededEvent if a payment was made for it, else purchaseFailedEvent.</summary>
		public static void purchaseProduct(string sku)
		{
			if (!Store.TakePayment(sku))
			{
				GoogleIABManager.PurchaseFailed("Payment declined: " + sku + " is not paid");
				return;
			}
			var purchase = new GooglePurchase { productId = sku };
			Store.owned.Add(purchase);
			GoogleIABManager.PurchaseSucceeded(purchase);
		}

		/// <summary>Answers queryInventorySucceededEvent with the owned purchases among the products asked for.</summary>
		public static void queryInventory(string[] skus)
		{
			var owned = Store.owned.Where(p => skus.Contains(p.productId)).ToList();
			GoogleIABManager.InventoryQueried(owned);
		}
	}

	public static class GoogleIABManager
	{
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string> purchaseFailedEvent;
		public static event Action<List<GooglePurchase>> queryInventorySucceededEvent;

		internal static void PurchaseSucceeded(GooglePurchase purchase)
		{
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
		}

		internal static void PurchaseFailed(string error)
		{
			if (purchaseFailedEvent != null) purchaseFailedEvent(error);
		}

		internal static void InventoryQueried(List<GooglePurchase> purchases)
		{
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases);
		}
	}

	/// <summary>The host's side of the store: only a test's own call pays for a product.</summary>
	public static class Store
	{
		static readonly List<string> payments = new List<string>();
		internal static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

		/// <summary>Pays for one purchase of the product; the next purchaseProduct of it succeeds.</summary>
		public static void MarkPaid(string productId)
		{
			payments.Add(productId);
		}

		internal static bool TakePayment(string sku)
		{
			return payments.Remove(sku);
		}

		/// <summary>Forgets payments and owned products.</summary>
		public static void Reset()
		{
			payments.Clear();
			owned.Clear();
		}
	}
}
