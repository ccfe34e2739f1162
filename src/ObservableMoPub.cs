/*
 * Turns the static events of MoPubManager into UniRx observables for SDK init, consent, banner,
 * interstitial and rewarded-video callbacks. Each method returns a new FromEvent stream:
 * subscribing adds a handler to the event, and disposing the subscription removes it. Events with
 * one string pass it through, events with no argument become Unit, and events with several
 * arguments are packed into a Tuple. Events raised while nothing is subscribed are not replayed,
 * so callers must subscribe before triggering the SDK call that raises them.
 */
using System;
using UniRx;
using UnityEngine;

/// <summary>
/// MoPubのObservable群。
/// </summary>
public static class ObservableMoPub
{
	/// <summary>
	/// 初期化完了時に通知される通知を返す。
	/// </summary>
	/// <returns>IObservable</returns>
	public static IObservable<string> OnOnSdkInitalizedAsObservable()
	{
		// AdWrapper both subscribes to this stream and returns it from OnInitializedAsObservable;
		// a subscriber added after init has fired gets nothing.
		return Observable.FromEvent<string>(
            h => MoPubManager.OnSdkInitalizedEvent += h,
            h => MoPubManager.OnSdkInitalizedEvent -= h);
	}

    // Consent
	public static IObservable<Unit> OnConsentDialogLoadedAsObservable()
    {
        // The event carries no argument, so each notification is a Unit value.
        return Observable.FromEvent(
            h => MoPubManager.OnConsentDialogLoadedEvent += h,
            h => MoPubManager.OnConsentDialogLoadedEvent -= h);
    }

    public static IObservable<string> OnConsentDialogFailedAsObservable()
    {
        return Observable.FromEvent<string>(
            h => MoPubManager.OnConsentDialogFailedEvent += h,
            h => MoPubManager.OnConsentDialogFailedEvent -= h);
    }

    public static IObservable<Unit> OnConsentDialogShownAsObservable()
    {
        return Observable.FromEvent(
            h => MoPubManager.OnConsentDialogShownEvent += h,
            h => MoPubManager.OnConsentDialogShownEvent -= h);
    }

    // Banner
    public static IObservable<Tuple<string, float>> OnAdLoadedAsObservable()
    {
        // The conversion lambda adapts the two-argument event handler into a single-argument one
        // that passes a Tuple; AdWrapper filters on Item1 as the ad unit id.
        return Observable.FromEvent<Action<string, float>, Tuple<string, float>>(
            h => ((x, y) => h(Tuple.Create(x, y))),
            h => MoPubManager.OnAdLoadedEvent += h,
            h => MoPubManager.OnAdLoadedEvent -= h);
    }

    public static IObservable<Tuple<string, string>> OnAdFailedAsObservable()
    {
        // Item1 is compared to the banner unit id in AdWrapper; Item2 is passed through unchanged.
        return Observable.FromEvent<Action<string, string>, Tuple<string, string>>(
            h => ((x, y) => h(Tuple.Create(x, y))),
            h => MoPubManager.OnAdFailedEvent += h,
            h => MoPubManager.OnAdFailedEvent -= h);
    }

    public static IObservable<string> OnAdClickedAsObservable()
    {
        // The string is the clicked unit id, which AdWrapper matches against the banner id before
        // logging analytics.
        return Observable.FromEvent<string>(
            h => MoPubManager.OnAdClickedEvent += h,
            h => MoPubManager.OnAdClickedEvent -= h);
    }

    public static IObservable<string> OnAdExpandedAsObservable()
    {
        return Observable.FromEvent<string>(
            h => MoPubManager.OnAdExpandedEvent += h,
            h => MoPubManager.OnAdExpandedEvent -= h);
    }

    public static IObservable<string> OnAdCollapsedAsObservable()
    {
        return Observable.FromEvent<string>(
            h => MoPubManager.OnAdCollapsedEvent += h,
            h => MoPubManager.OnAdCollapsedEvent -= h);
    }

    // Interstitial
    public static IObservable<string> OnInterstitialLoadedAsObservable()
    {
        return Observable.FromEvent<string>(
            h => MoPubManager.OnInterstitialLoadedEvent += h,
            h => MoPubManager.OnInterstitialLoadedEvent -= h);
    }

    public static IObservable<string> OnInterstitialClickedAsObservable()
    {
        return Observable.FromEvent<string>(
            h => MoPubManager.OnInterstitialClickedEvent += h,
            h => MoPubManager.OnInterstitialClickedEvent -= h);
    }

    public static IObservable<Tuple<string, string>> OnInterstitialFailedAsObservable()
    {
        // Packed the same way as the banner failure; AdWrapper keeps only tuples whose Item1 is in
        // its interstitial id list.
        return Observable.FromEvent<Action<string, string>, Tuple<string, string>>(
            h => ((x, y) => h(Tuple.Create(x, y))),
            h => MoPubManager.OnInterstitialFailedEvent += h,
            h => MoPubManager.OnInterstitialFailedEvent -= h);
    }

    public static IObservable<string> OnInterstitialDismissedAsObservable()
    {
        // AdWrapper does not filter this stream by id, so a dismiss of any interstitial clears its
        // showing flag.
        return Observable.FromEvent<string>(
            h => MoPubManager.OnInterstitialDismissedEvent += h,
            h => MoPubManager.OnInterstitialDismissedEvent -= h);
    }

    public static IObservable<string> OnInterstitialShownAsObservable()
    {
        // Every notification restarts the interval timer in AdWrapper, whichever unit was shown.
        return Observable.FromEvent<string>(
            h => MoPubManager.OnInterstitialShownEvent += h,
            h => MoPubManager.OnInterstitialShownEvent -= h);
    }

    // Rewards
    public static IObservable<string> OnRewardedVideoLoadedAsObservable()
    {
        return Observable.FromEvent<string>(
            h => MoPubManager.OnRewardedVideoLoadedEvent += h,
            h => MoPubManager.OnRewardedVideoLoadedEvent -= h);
    }

    public static IObservable<Tuple<string, string>> OnRewardedVideoFailedAsObservable()
    {
        // AdWrapper subscribes to this stream without an id filter, so a failure of any rewarded
        // unit triggers its retry.
        return Observable.FromEvent<Action<string, string>, Tuple<string, string>>(
            h => ((x, y) => h(Tuple.Create(x, y))),
            h => MoPubManager.OnRewardedVideoFailedEvent += h,
            h => MoPubManager.OnRewardedVideoFailedEvent -= h);
    }

    public static IObservable<string> OnRewardedVideoShownAsObservable()
    {
        return Observable.FromEvent<string>(
            h => MoPubManager.OnRewardedVideoShownEvent += h,
            h => MoPubManager.OnRewardedVideoShownEvent -= h);
    }

    public static IObservable<Tuple<string, string, float>> OnReceivedRewardAsObservable()
    {
        // The three event arguments are packed into a single Tuple in their original order.
        return Observable.FromEvent<Action<string, string, float>, Tuple<string, string, float>>(
            h => ((x, y, z) => h(Tuple.Create(x, y, z))),
            h => MoPubManager.OnRewardedVideoReceivedRewardEvent += h,
            h => MoPubManager.OnRewardedVideoReceivedRewardEvent -= h);
    }

    public static IObservable<string> OnRewardedVideoClosedAsObservable()
    {
        // Each subscription attaches its own handler, so both of AdWrapper's subscriptions run on
        // every close.
        return Observable.FromEvent<string>(
            h => MoPubManager.OnRewardedVideoClosedEvent += h,
            h => MoPubManager.OnRewardedVideoClosedEvent -= h);
    }
}
