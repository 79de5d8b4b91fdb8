// Stand-in for Unity IAP (billing): payments are declined unless a test pays the next one; nothing to restore.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { NonConsumable }
	public enum PurchaseFailureReason { UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseProcessingResult { Complete }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public void AddProduct(string id, ProductType type) { products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } }); }
	}

	public class ProductDefinition
	{
		public string id, storeSpecificId;
	}

	public class ProductMetadata
	{
		public decimal localizedPrice;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase = true;
	}

	public class ProductCollection
	{
		internal List<Product> all;

		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;

		public PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public static class UnityPurchasing
	{
		static bool payNext;

		public static void PayNextPurchaseForTest() { payNext = true; }

		/// <summary>
		/// Initialization always reports success on the runner's next update, so OnInitializeFailed
		/// is never called, and every localizedPrice stays at zero.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store { listener = listener, products = new ProductCollection { all = builder.products } };
			LeanTween.delayedCall(0f, () => listener.OnInitialized(store, store)).setUseEstimatedTime(true);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;
			public ProductCollection products { get; set; }

			public void InitiatePurchase(Product product)
			{
				bool paid = payNext;
				payNext = false;
				LeanTween.delayedCall(0.5f, () =>
				{
					if (paid)
						listener.ProcessPurchase(new PurchaseEventArgs(product));
					else
						listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				}).setUseEstimatedTime(true);
			}

			/// <summary>
			/// Any T that Store does not implement throws InvalidCastException, while Unity IAP
			/// looks the extension up.
			/// </summary>
			public T GetExtension<T>() { return (T)(object)this; }

			public void RestoreTransactions(Action<bool> callback)
			{
				Debug.Log("Store: no purchases to restore");
				callback(true);
			}
		}
	}
}
