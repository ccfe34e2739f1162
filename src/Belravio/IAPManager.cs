/*
 * Holds the product ids, purchase outcomes and product kinds for in-app purchases. IAPManager is a
 * thin layer that passes metadata requests, purchases and listener access to one UnityIAPModule.
 * IAPListener lets callers hear when the store has finished setting up.
 */
using System;

namespace Belravio
{
	public enum IAPProduct
	{
		RemoveAds,
		Coin1000,
		Coin2000,
		Coin8000,
		UnLockExpert,
		UnLockProfessional,
		UnLockMaster,
	}

	public enum IAPResult
	{
		Succeed,
		Failed,
		Cancelled,
	}

	public enum IAPProductType
	{
		Consumable,
		NonConsumable,
		Subscription,
	}

	public class IAPListener
	{
		public event Action OnInitialized;

		public void InvokeInitialized ()
		{
			// With no subscriber the event is skipped, since invoking a null delegate throws.
			if (OnInitialized == null) { return; }
			OnInitialized ();
		}
	}

	/// <summary>
	/// Each call of Initialize replaces Instance; the module itself is shared through
	/// ManagerModuleCache, so the store is set up once.
	/// </summary>
	public class IAPManager : ManagerBase<IAPManager>
	{
		private UnityIAPModule module;

		public IAPListener Listener { get { return module.Listener; } }

		public static IAPManager Initialize<T> () where T : UnityIAPModule, new()
		{
			Instance = new IAPManager ();
			// The cache runs the module's OnInitialize only on the first request for T, so later
			// calls reuse the store that is already set up.
			Instance.module = Patterns.Unity.ManagerModuleCache.GetModule<T> ();
			return Instance;
		}

		public ManagerModule GetModule ()
		{
			return module;
		}

		public IAPMetadata GetMetadata (IAPProduct product)
		{
			return module.GetMetadata (product);
		}

		public void Purchase (IAPProduct product, Action<IAPProduct, IAPResult> callback)
		{
			module.Purchase (product, callback);
		}
	}
}
