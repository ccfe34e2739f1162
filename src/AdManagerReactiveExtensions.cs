/*
 * Exposes the ad listener's callbacks as UniRx observables, so ad loading, load failure, opening,
 * closing, leaving the app and rewards can be handled as streams. Each method uses
 * Observable.FromEvent. It attaches a handler to the listener's event when a subscriber arrives
 * and detaches it when that subscription is disposed, so every subscription gets its own handler.
 */
using System;
using Belravio;
using UniRx;

// AdManagerReactiveのStaticクラス定義
public static class AdManagerReactiveExtensions
{
    /// <summary>
    /// Emits the ad category each time the listener reports a loaded ad. The stream never completes
    /// on its own.
    /// </summary>
    public static IObservable<AdCategory> OnAdLoadedAsObservable(this AdListener adListener)
    {
        return Observable.FromEvent<AdCategory>(
            h => adListener.OnAdLoaded += h,
            h => adListener.OnAdLoaded-= h
        );
    }
    
    public static IObservable<Tuple<AdCategory, string>> OnAdFailedToLoadAsObservable(this AdListener adListener)
    {
        // The conversion lambda folds each two-argument failure callback into one Tuple, since a
        // notification carries a single value. Item1 is the category and Item2 the string
        // argument.
        return Observable.FromEvent<Action<AdCategory, string>, Tuple<AdCategory, string>>(
            h => (x, y) => h(Tuple.Create(x, y)),
            h => adListener.OnAdFailedToLoad += h,
            h => adListener.OnAdFailedToLoad-= h
        );
    }
    
    public static IObservable<AdCategory> OnAdOpeningAsObservable(this AdListener adListener)
    {
        return Observable.FromEvent<AdCategory>(
            h => adListener.OnAdOpening += h,
            h => adListener.OnAdOpening-= h
        );
    }
    
    public static IObservable<AdCategory> OnAdClosedAsObservable(this AdListener adListener)
    {
        return Observable.FromEvent<AdCategory>(
            h => adListener.OnAdClosed += h,
            h => adListener.OnAdClosed-= h
        );
    }
    
    public static IObservable<AdCategory> OnAdLeavingApplicationAsObservable(this AdListener adListener)
    {
        return Observable.FromEvent<AdCategory>(
            h => adListener.OnAdLeavingApplication += h,
            h => adListener.OnAdLeavingApplication-= h
        );
    }
    
    public static IObservable<AdCategory> OnAdRewardedAsObservable(this VideoAdListener videoAdListener)
    {
        return Observable.FromEvent<AdCategory>(
            h => videoAdListener.OnAdRewarded += h,
            h => videoAdListener.OnAdRewarded-= h
        );
    }

}
