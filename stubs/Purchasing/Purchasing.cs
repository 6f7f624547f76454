// Stands in for the Unity IAP package (UnityEngine.Purchasing): a store that sells nothing unless a test marks a purchase paid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Initialization always succeeds on a later engine step and lists the products added to the
	/// builder. Store modules and per-store IDs are ignored, so each product's storeSpecificId
	/// equals its id.
	/// </summary>
	public enum ProductType { Consumable }
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseFailureReason { PurchasingUnavailable, SignatureInvalid, UserCancelled }
	public enum PurchaseProcessingResult { Complete }

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly List<KeyValuePair<string, string>> _ids = new List<KeyValuePair<string, string>>();

		public void Add(string id, params string[] stores)
		{
			foreach (var store in stores) _ids.Add(new KeyValuePair<string, string>(store, id));
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return _ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> Products = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			Products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
	}

	public class ProductMetadata
	{
		/// <summary>
		/// Every product has the same fixed price of 0.99 USD, shown as "$0.99", where Unity gives
		/// the store's localized price.
		/// </summary>
		public decimal localizedPrice { get { return 0.99m; } }
		public string isoCurrencyCode { get { return "USD"; } }
		public string localizedPriceString { get { return "$0.99"; } }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] all) { this.all = all; }

		public Product[] all { get; private set; }
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

		public Product purchasedProduct { get; private set; }
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store(listener, new ProductCollection(builder.Products.ToArray()));
			Engine.Post(() => listener.OnInitialized(store, store));
		}

		/// <summary>Answers every purchase unpaid (OnPurchaseFailed), unless StandIn.Billing marked the next one paid.</summary>
		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener _listener;

			public Store(IStoreListener listener, ProductCollection products)
			{
				_listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(Product product)
			{
				if (StandIn.Billing.TakePaid())
				{
					product.transactionID = Guid.NewGuid().ToString("N");
					product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
					// The value ProcessPurchase returns is ignored here, while Unity keeps a
					// purchase pending until Complete is returned or the purchase is confirmed.
					Engine.Post(() => _listener.ProcessPurchase(new PurchaseEventArgs(product)));
				}
				else Engine.Post(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled));
			}

			public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

			/// <summary>
			/// Nothing is restored, and the callback always reports success.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) { Engine.Post(() => callback(true)); }
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing.StandIn
{
	/// <summary>Test-only hook: the next InitiatePurchase is paid and goes to ProcessPurchase with a receipt.</summary>
	public static class Billing
	{
		static bool _nextPaid;

		static Billing()
		{
			UnityEngine.StandIn.Engine.Resetting += () => _nextPaid = false;
		}

		public static void MarkNextPurchasePaid() { _nextPaid = true; }

		internal static bool TakePaid()
		{
			bool paid = _nextPaid;
			_nextPaid = false;
			return paid;
		}
	}
}
