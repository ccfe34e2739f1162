/*
 * Connects Unity IAP to the game. OnInitialize reads the product list from AppConfig, registers
 * each product and starts the store setup. OnInitialized then keeps the controller and fires the
 * listener. Purchase keeps one pending action, and answer hands it the outcome and clears it,
 * whether the store reports success through ProcessPurchase or failure through OnPurchaseFailed.
 * Products map between the enum and store ids through each config entry's Name and ProductId.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Belravio
{
	public interface UnityIAPCallback
	{
		/// <summary>
		/// Grants the purchased item; false when granting failed.
		/// </summary>
		bool OnPurchasedProcess (IAPProduct product, PurchaseEventArgs e);
	}

	/// <summary>
	/// Sets up Unity IAP with the products in AppConfig.UnityIAP. A paid purchase goes to the
	/// callback class named there, which grants the item, and then to the caller's action.
	/// </summary>
	public class UnityIAPModule : ManagerModule, IStoreListener
	{
		public readonly IAPListener Listener = new IAPListener ();

		public bool Initialized { get; private set; }

		private AppConfig.UnityIAPConfig config;
		private UnityIAPCallback callback;
		private IStoreController controller;
		private Action<IAPProduct, IAPResult> purchaseCallback;
		private IAPProduct purchaseProduct;

		public void OnInitialize ()
		{
			config = AppConfig.Instance.UnityIAP;
			// Type.GetType needs a name it can resolve, such as an assembly-qualified name for a
			// type outside this assembly; otherwise it returns null and CreateInstance throws.
			callback = (UnityIAPCallback)Activator.CreateInstance (Type.GetType (config.CallbackClassName));

			var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
			foreach (var p in config.Products) {
				// The config's product type is mapped to Unity's ProductType by enum name, so the
				// names must match, e.g. Consumable.
				builder.AddProduct (p.ProductId, (ProductType)Enum.Parse (typeof(ProductType), p.ProductType.ToString ()));
			}
			UnityPurchasing.Initialize (this, builder);
		}

		public IAPMetadata GetMetadata (IAPProduct product)
		{
			var p = findProduct (product);
			if (p == null) {
				return null;
			}
			var m = p.metadata;
			return new IAPMetadata {
				LocalizedPrice = m.localizedPrice,
				LocalizedPriceString = m.localizedPriceString,
				LocalizedTitle = m.localizedTitle,
				LocalizedDescription = m.localizedDescription,
				CurrencyCode = m.isoCurrencyCode,
			};
		}

		/// <summary>
		/// The action hears the result of this purchase; a purchase before the store is ready fails
		/// at once.
		/// </summary>
		public void Purchase (IAPProduct product, Action<IAPProduct, IAPResult> callback)
		{
			var p = findProduct (product);
			if (p == null) {
				callback (product, IAPResult.Failed);
				return;
			}
			// Only one pending purchase is kept; a second call made before an answer replaces the
			// first action.
			purchaseCallback = callback;
			purchaseProduct = product;
			controller.InitiatePurchase (p.definition.id);
		}

		public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
		{
			this.controller = controller;
			Initialized = true;
			Listener.InvokeInitialized ();
		}

		public void OnInitializeFailed (InitializationFailureReason error)
		{
			Debug.LogWarning ("IAP initialize failed: " + error);
		}

		public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
		{
			// A purchase that arrives with no pending action is still granted; answer then calls
			// nothing.
			var granted = callback.OnPurchasedProcess (toProduct (e.purchasedProduct), e);
			answer (granted ? IAPResult.Succeed : IAPResult.Failed);
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed (Product i, PurchaseFailureReason p)
		{
			answer (p == PurchaseFailureReason.UserCancelled ? IAPResult.Cancelled : IAPResult.Failed);
		}

		private void answer (IAPResult result)
		{
			// The action is cleared before it runs, so each purchase is answered at most once,
			// even if the action starts another purchase.
			var action = purchaseCallback;
			purchaseCallback = null;
			if (action != null) {
				action (purchaseProduct, result);
			}
		}

		private Product findProduct (IAPProduct product)
		{
			if (!Initialized) {
				return null;
			}
			// The enum value's name must equal an entry's Name, e.g. Coin1000; if there is no such
			// entry, or the store has no product for it, the result is null.
			var entry = config.Products.FirstOrDefault (p => p.Name == product.ToString ());
			return entry == null ? null : controller.products.WithID (entry.ProductId);
		}

		private IAPProduct toProduct (Product product)
		{
			// First throws when the store reports an id that is missing from the config.
			var entry = config.Products.First (p => p.ProductId == product.definition.id);
			return (IAPProduct)Enum.Parse (typeof(IAPProduct), entry.Name);
		}
	}
}
