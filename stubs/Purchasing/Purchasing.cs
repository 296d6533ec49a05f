// Stand-in for Unity IAP (UnityEngine.Purchasing). Not the real library and no store is reached: it
// registers products, reads their prices from data/store_prices.csv, and answers every purchase unpaid
// (PaymentDeclined). Only a test's own call to StandardPurchasingModule.AnswerNextPurchasePaid makes one
// purchase answer paid.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		/// <summary>
		/// The price text from data/store_prices.csv, or "" when the file does not list the product.
		/// </summary>
		public string localizedPriceString { get; private set; }

		internal ProductMetadata(string localizedPriceString)
		{
			this.localizedPriceString = localizedPriceString;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }

		/// <summary>
		/// True once a purchase of the product has been answered paid in this run.
		/// </summary>
		public bool hasReceipt { get; internal set; }

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}
	}

	public class ProductCollection
	{
		private readonly List<Product> products = new List<Product>();

		public Product[] all
		{
			get { return products.ToArray(); }
		}

		/// <summary>
		/// The product with this id, or null.
		/// </summary>
		public Product WithID(string id)
		{
			return products.Find(p => p.definition.id == id);
		}

		/// <summary>
		/// Adds a product for the definition unless one with its id is already listed.
		/// </summary>
		internal void Add(ProductDefinition definition)
		{
			if (WithID(definition.id) == null)
				products.Add(new Product(definition, new ProductMetadata(StorePrices.Get(definition.id))));
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
		void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class StandardPurchasingModule
	{
		private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		/// <summary>
		/// Set only by <see cref="AnswerNextPurchasePaid"/>; cleared by the purchase it lets through.
		/// </summary>
		internal static bool nextPurchasePaid;

		private StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}

		/// <summary>
		/// Test hook of this stand-in only (Unity IAP has no such member): the next purchase of a known
		/// product goes to ProcessPurchase as paid instead of failing with PaymentDeclined. Game code
		/// must never call it.
		/// </summary>
		public static void AnswerNextPurchasePaid()
		{
			nextPurchasePaid = true;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Calls listener.OnInitialized at once, with a controller holding the builder's products.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StoreController controller = new StoreController(listener);
			foreach (ProductDefinition definition in builder.products)
				controller.products.Add(definition);
			listener.OnInitialized(controller, new ExtensionProvider());
		}
	}

	internal class ExtensionProvider : IExtensionProvider
	{
	}

	internal class StoreController : IStoreController
	{
		private readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		public StoreController(IStoreListener listener)
		{
			this.listener = listener;
			products = new ProductCollection();
		}

		/// <summary>
		/// Answers unpaid (PaymentDeclined) unless a test armed AnswerNextPurchasePaid; an unknown id fails
		/// with ProductUnavailable.
		/// </summary>
		public void InitiatePurchase(string productId)
		{
			Product product = products.WithID(productId);
			if (product == null)
			{
				Debug.Log("Purchase of unknown product " + productId);
				listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (StandardPurchasingModule.nextPurchasePaid)
			{
				StandardPurchasingModule.nextPurchasePaid = false;
				product.hasReceipt = true;
				Debug.Log("Purchase of " + productId + " answered paid (test hook)");
				listener.ProcessPurchase(new PurchaseEventArgs(product));
				return;
			}
			Debug.Log("Purchase of " + productId + " answered unpaid");
			listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}

		public void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback)
		{
			foreach (ProductDefinition definition in additionalProducts)
				products.Add(definition);
			successCallback();
		}
	}

	/// <summary>
	/// Prices read once from data/store_prices.csv, one "productId,price" a line.
	/// </summary>
	internal static class StorePrices
	{
		private static Dictionary<string, string> prices;

		public static string Get(string productId)
		{
			if (prices == null)
			{
				prices = new Dictionary<string, string>();
				string path = Path.Combine(AppContext.BaseDirectory, "data", "store_prices.csv");
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path))
					{
						int comma = line.IndexOf(',');
						if (comma > 0)
							prices[line.Substring(0, comma).Trim()] = line.Substring(comma + 1).Trim();
					}
				}
			}
			string price;
			return prices.TryGetValue(productId, out price) ? price : "";
		}
	}
}
