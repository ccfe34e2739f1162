/*
 * Event hub for ad lifecycle notifications: ad code calls the Invoke methods, and each one raises
 * the matching event with the ad's category, plus an error message when loading fails.
 * VideoAdListener keeps all the shared events and adds one more for rewards.
 */
using System;

namespace Belravio
{
	public class AdListener 
	{
		public event Action<AdCategory> OnAdLoaded;
		public event Action<AdCategory, string> OnAdFailedToLoad;
		public event Action<AdCategory> OnAdOpening;
		public event Action<AdCategory> OnAdClosed;
		public event Action<AdCategory> OnAdLeavingApplication;

		public void InvokeAdLoaded(AdCategory category)
		{
			// Each Invoke method checks for subscribers first, so raising an event that nobody
			// listens to does nothing instead of throwing a NullReferenceException.
			if (OnAdLoaded == null) { return; }
			OnAdLoaded(category);
		}

		public void InvokeAdFailedToLoad(AdCategory category, string message)
		{
			if (OnAdFailedToLoad == null) { return; }
			OnAdFailedToLoad(category, message);
		}

		public void InvokeAdOpening(AdCategory category)
		{
			if (OnAdOpening == null) { return; }
			OnAdOpening(category);
		}

		public void InvokeAdClosed(AdCategory category)
		{
			if (OnAdClosed == null) { return; }
			OnAdClosed(category);
		}

		public void InvokeAdLeavingApplication(AdCategory category)
		{
			if (OnAdLeavingApplication == null) { return; }
			OnAdLeavingApplication(category);
		}
	}

	public class VideoAdListener : AdListener
	{
		public event Action<AdCategory> OnAdRewarded;

		public void InvokeAdRewarded(AdCategory category)
		{
			if (OnAdRewarded == null) { return; }
			OnAdRewarded(category);
		}
	}
}
