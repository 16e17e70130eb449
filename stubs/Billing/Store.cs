// Stand-in for the app stores' billing services (Google Play In-app Billing, Amazon In-App Purchasing): the game's product listing; every purchase answers unpaid unless a test set it paid.
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
	public class StoreProduct
	{
		public string id, title, description, price;

		public StoreProduct(string id, string title, string description, string price)
		{
			this.id = id;
			this.title = title;
			this.description = description;
			this.price = price;
		}
	}

	public static class Store
	{
		static readonly StoreProduct[] _listing = {
			new StoreProduct("packs_1", "1 Pack (Daddy Long Legs)", "One golden gift pack.", "$0.99"),
			new StoreProduct("packs_2", "5 Packs (Daddy Long Legs)", "Five golden gift packs.", "$2.99"),
			new StoreProduct("packs_3", "12 Packs (Daddy Long Legs)", "Twelve golden gift packs.", "$4.99"),
			new StoreProduct("no_ads", "Remove Ads (Daddy Long Legs)", "Removes the banners.", "$1.99"),
		};
		static readonly HashSet<string> _paid = new HashSet<string>();

		public static StoreProduct GetProduct(string id)
		{
			foreach (StoreProduct product in _listing)
				if (product.id == id) return product;
			return null;
		}

		/// <summary>
		/// Answers at once with no store dialog; nothing is charged.
		/// </summary>
		public static bool Purchase(string id)
		{
			bool paid = _paid.Contains(id);
			Debug.Log("billing: purchase " + id + (paid ? " paid" : " unpaid"));
			return paid;
		}

		public static void Consume(string id)
		{
			_paid.Remove(id);
			Debug.Log("billing: consume " + id);
		}

		public static void SetPaid(string id)
		{
			_paid.Add(id);
		}
	}
}
