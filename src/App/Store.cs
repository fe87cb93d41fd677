/*
 * Sells StoreItems either through Unity IAP or from the Wallet. Start registers every item with a
 * productId as a consumable, and Unity IAP answers through the IStoreListener methods, which
 * attach live Products to those items. Buy creates a StoreTransaction. Items without a productId
 * are paid from the wallet at once. Online items start a store purchase and wait in
 * pendingTransactions until ProcessPurchase or OnPurchaseFailed finds them by Product.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using UnityEngine.Purchasing.Security;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{
	public class ProductValidationEvent : UnityEvent<PurchaseEventArgs, IPurchaseReceipt>
	{}

	public class Store : MonoBehaviour, IStoreListener
	{
		public enum Currency
		{
			soft  = 0,
			hard  = 1,
			money = 3,
			video = 10,
			offers = 11,
		}

		public enum Resource
		{
			soft  = 0,
			hard  = 1,
			money = 3,
			pack  = 4,
			game  = 11,
			lives = 12
		}

		/// <summary>
		/// Only soft, hard and money have a Currency, and they carry the same numbers (0, 1, 3) in
		/// both enums. Any other resource logs an error and is treated as money.
		/// </summary>
		public static Currency GetCurrency(Resource resource)
		{
			switch (resource)
			{
				case Resource.hard:
					return Currency.hard;
				
				case Resource.soft:
					return Currency.soft;
				
				case Resource.money:
					return Currency.money;
			}

			Debug.LogError("Unsupported resource currency: " + resource);

			return Currency.money;
		}

		[Serializable]
		public class StoreEvent : UnityEvent<Store>
		{}
		[Serializable]
		public class StoreErrorEvent : UnityEvent<Store, string>
		{}
		[Serializable]
		public class StoreProductEvent : UnityEvent<StoreItem>
		{}
		[Serializable]
		public class StoreProductErrorEvent : UnityEvent<StoreItem, string>
		{}

		[Header("Store")]
		public StoreProducts items;
		public ResourceIcons icons;

		[Header("UnityEngine.Purchasing")]
		public IStoreController controller;
		public IExtensionProvider extensionProvider;
		public ConfigurationBuilder builder;
		protected Product[] loadedProducts;

		[Inject(false)]
		public Wallet wallet;
		[Inject(false)]
		public GameAnalytics analytic;
		
		[Header("Events")]
		public StoreEvent onInit = new StoreEvent();
		public StoreErrorEvent onInitError = new StoreErrorEvent();
		public StoreProductEvent onItemPurchased = new StoreProductEvent();
		public StoreProductErrorEvent onItemPurchaseError = new StoreProductErrorEvent();
		public ProductValidationEvent onPurchaseValidated = new ProductValidationEvent();

		/// <summary>
		/// Keyed by productId. Dictionary.Add in RegisterItems throws if two registered items share
		/// a productId, even after StoreProducts has dropped duplicate assets.
		/// </summary>
		protected Dictionary<string, StoreItem> productMap = new Dictionary<string, StoreItem>();
		/// <summary>
		/// Online purchases wait here until a store callback removes them. Wallet-paid transactions
		/// are added too, but they complete before Buy returns.
		/// </summary>
		protected List<StoreTransaction> pendingTransactions = new List<StoreTransaction>();

		private void Start()
		{
			Injector.Inject(this);

			Initialize(items.GetAll());
		}

		protected void Initialize(List<StoreItem> products)
		{
			builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			RegisterItems(products, ProductType.Consumable);

			// Initialization is asynchronous: Unity IAP later calls OnInitialized or
			// OnInitializeFailed. Until then controller is null, so buying an online item needs
			// that callback first.
			UnityPurchasing.Initialize(this, builder);
		}

		protected void RegisterItems(List<StoreItem> items, ProductType type)
		{
			foreach (var item in items)
			{
				if (string.IsNullOrEmpty(item.productId))
				{
					continue;
				}

				productMap.Add(item.productId, item);

				builder.AddProduct(item.productId, type, new IDs(){
					{ item.productId, AppleAppStore.Name },
					{ item.productId, GooglePlay.Name },
				});
			}
		}

		/// <summary>
		/// Callbacks are wired before payment so that the wallet path, which finishes
		/// synchronously, still reaches them. Example: an item priced 100 with specialPrice 80
		/// debits 80, while a specialPrice of 0 or less keeps the item's own price. A failed debit
		/// reports "Store/store_not_enough_" plus the currency name, e.g.
		/// "Store/store_not_enough_hard".
		/// </summary>
		public StoreTransaction Buy(StoreItem item, Wallet.UpdateReason reason, Action<StoreTransaction> onComplete = null, float specialPrice = 0)
		{
			var transaction = new StoreTransaction(item);

			if (onComplete != null)
			{
				transaction.onComplete += onComplete;
			}

			transaction.onSuccess += onItemPurchased.Invoke;
			transaction.onSuccess += analytic.ProductBuy;

			transaction.onError += onItemPurchaseError.Invoke;

			pendingTransactions.Add(transaction);

			if (!string.IsNullOrEmpty(item.productId))
			{
				var product = controller.products.WithID(item.productId);

				transaction.product = product;

				// A product the store does not know, or one not available to purchase, ends the
				// transaction at once with NOT_AVAILABLE instead of contacting the store.
				if (product != null && product.availableToPurchase)
				{
					controller.InitiatePurchase(item.productId);
				}
				else
				{
					if (product == null)
					{
						Debug.LogError("Online product not found: '" + item.productId + "' Was it registered with Store.RegisterItems() ?");
					}

					transaction.Error(StoreTransaction.Errors.NOT_AVAILABLE);
				}
			}
			else
			{
				var price = item.GetPrice();

				if (specialPrice > 0)
				{
					price = specialPrice;
				}

				var success = wallet.Debit(price, item.input, reason);

				if (success)
				{
					transaction.Success();
				}
				else
				{
					transaction.Error("Store/store_not_enough_" + item.input);
				}
			}

			return transaction;
		}

		protected StoreTransaction GetTransaction(Product product)
		{
			// Matches on the Product object that Buy stored from controller.products and removes
			// the first match. Returning right after Remove keeps the foreach from continuing over
			// a modified list.
			foreach (var transaction in pendingTransactions)
			{
				if (transaction.product == product)
				{
					pendingTransactions.Remove(transaction);
					return transaction;
				}
			}

			Debug.LogError("Product id '" + product.metadata.localizedTitle + "' did not match any pending transactions!");

			return null;
		}

		#region UnityEngine.Purchasing.IStoreListener

		/// <summary>
		/// Each loaded Product is attached to the StoreItem whose productId equals its
		/// storeSpecificId. That link is what lets GetPrice and GetValue read localized store data.
		/// </summary>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensionProvider)
		{
			this.controller = controller;
			this.extensionProvider = extensionProvider;

			loadedProducts = controller.products.all;

			string id;

			foreach (var product in loadedProducts)
			{
				id = product.definition.storeSpecificId;

				if (!productMap.ContainsKey(id))
				{
					Debug.LogWarning("No item found for product '" + id + "'");
					continue;
				}

				productMap[id].product = product;
			}

			onInit.Invoke(this);
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			onInitError.Invoke(this, error.ToString());
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			if (Application.isEditor)
			{
				var transaction = GetTransaction(args.purchasedProduct);

				if (transaction != null)
				{
					transaction.Success(args);
				}

				return PurchaseProcessingResult.Complete;
			}

			var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);

			try
			{
				// Validate throws IAPSecurityException for a bad receipt before GetTransaction
				// runs, so such a purchase fires no callbacks and its transaction stays pending. A
				// transaction that already carries an error is not completed again.
				var result = validator.Validate(args.purchasedProduct.receipt);
				var transaction = GetTransaction(args.purchasedProduct);
				
				if (transaction != null && transaction.error.IsNullOrEmpty())
				{
					transaction.Success(args);

					foreach (var productReceipt in result)
					{
						onPurchaseValidated.Invoke(args, productReceipt);
					}
				}
			}
			catch (IAPSecurityException)
			{
				Debug.Log("Invalid receipt, not unlocking content");
			}

			// Complete is returned on every path, so Unity IAP treats the purchase as finished
			// whether or not content was granted.
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason error)
		{
			var transaction = GetTransaction(product);

			if (transaction != null)
			{
				transaction.Error(error);
			}
		}

		#endregion
	}
}
