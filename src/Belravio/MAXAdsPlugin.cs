/*
 * Base for the platform ad plugins that MAXAdsModule drives. The module sets Module and the three
 * listeners before it calls Initialize and InitializeAd. Subclasses implement the per-category
 * load, show and query operations and can report SDK events through adListenerInvoker. That method
 * picks the listener for the ad type and calls its Invoke method, and the module's handlers then
 * forward the event. The two config lookups read the same AdUnitList as the module.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Belravio
{
    public abstract class MAXAdsPlugin
    {
        /// <summary>
        /// Assigned by MAXAdsModule.OnInitialize before any other plugin call.
        /// </summary>
        public MAXAdsModule Module;
        /// <summary>
        /// These listeners are created by the module, and adListenerInvoker uses them without a
        /// null check.
        /// </summary>
        public AdListener BannerAdListener;
        public AdListener InterstitialAdListener;
        public VideoAdListener RewardedVideoAdListener;

        /// <summary>
        /// AdRewarded only takes effect for rewarded video; adListenerInvoker ignores it for banner
        /// and interstitial ads.
        /// </summary>
        protected enum CallbackType
        {
            AdLoaded,
            AdFailedToLoad,
            AdOpening,
            AdClosed,
            AdLeavingApplication,
            AdRewarded,
        }

        public abstract void Initialize();
        /// <summary>
        /// Called once for each configured unit, after Initialize, with the category parsed from
        /// that unit's Category string.
        /// </summary>
        public abstract void InitializeAd(AdCategory category, AppConfig.MAXAdsAdUnitConfig adUnitConfig);
        public abstract void LoadBannerAd(AdCategory category);
        public abstract void ShowBannerAd(AdCategory category);
        public abstract void HideBannerAd(AdCategory category);
        public abstract void SetBannerAdPosition(AdCategory category, BannerAdPosition position);
        public abstract void SetBannerAdPosition(AdCategory category, int x, int y);
        public abstract void LoadInterstitialAd(AdCategory category);
        public abstract void ShowInterstitialAd(AdCategory category);
        public abstract bool IsInterstitialAdLoaded(AdCategory category);
        public abstract void LoadRewardBasedVideoAd(AdCategory category);
        public abstract void ShowRewardBasedVideoAd(AdCategory category);
        public abstract bool IsRewardBasedVideoAdLoaded(AdCategory category);

        /// <summary>
        /// This lookup matches MAXAdsModule.GetAdUnitConfig and throws in the same cases: an
        /// unparseable Category or no matching unit.
        /// </summary>
        public AppConfig.AdUnitConfig GetAdUnitConfig(AdCategory adCategory)
        {
            var adUnitConfigs = AppConfig.Instance.MAXAds.Current.AdUnitList;
            return adUnitConfigs.Where(u => (AdCategory)Enum.Parse(typeof(AdCategory), u.Category) == adCategory).First();
        }

        public AdCategory[] GetAdCategories(AdType adType)
        {
            var adUnitConfigs = AppConfig.Instance.MAXAds.Current.AdUnitList;
            return adUnitConfigs.Where(u => u.AdType == adType).Select(u => (AdCategory)Enum.Parse(typeof(AdCategory), u.Category)).ToArray();
        }

        /// <summary>
        /// Maps an ad type and event kind to one listener call. Combinations that are not handled,
        /// and ad types other than the three, do nothing.
        /// </summary>
        protected void adListenerInvoker(AdCategory adCategory, AdType adType, CallbackType callbackType)
        {
            switch (adType)
            {
                case AdType.BannerView:
                    switch (callbackType)
                    {
                        case CallbackType.AdLoaded:
                            BannerAdListener.InvokeAdLoaded(adCategory);
                            break;
                        case CallbackType.AdFailedToLoad:
                            // Failure events carry a fixed message for each ad type, not the SDK's
                            // own error.
                            BannerAdListener.InvokeAdFailedToLoad(adCategory, "Failed to load banner ad.");
                            break;
                        case CallbackType.AdOpening:
                            BannerAdListener.InvokeAdOpening(adCategory);
                            break;
                        case CallbackType.AdClosed:
                            BannerAdListener.InvokeAdClosed(adCategory);
                            break;
                        case CallbackType.AdLeavingApplication:
                            BannerAdListener.InvokeAdLeavingApplication(adCategory);
                            break;
                        default:
                            break;
                    }

                    break;

                case AdType.Interstitial:
                    switch (callbackType)
                    {
                        case CallbackType.AdLoaded:
                            InterstitialAdListener.InvokeAdLoaded(adCategory);
                            break;
                        case CallbackType.AdFailedToLoad:
                            InterstitialAdListener.InvokeAdFailedToLoad(adCategory, "Failed to load interstitial ad.");
                            break;
                        case CallbackType.AdOpening:
                            InterstitialAdListener.InvokeAdOpening(adCategory);
                            break;
                        case CallbackType.AdClosed:
                            InterstitialAdListener.InvokeAdClosed(adCategory);
                            break;
                        case CallbackType.AdLeavingApplication:
                            InterstitialAdListener.InvokeAdLeavingApplication(adCategory);
                            break;
                        default:
                            break;
                    }

                    break;

                case AdType.RewardBasedVideo:
                    switch (callbackType)
                    {
                        case CallbackType.AdLoaded:
                            RewardedVideoAdListener.InvokeAdLoaded(adCategory);
                            break;
                        case CallbackType.AdFailedToLoad:
                            RewardedVideoAdListener.InvokeAdFailedToLoad(adCategory, "Failed to load rewarded video ad");
                            break;
                        case CallbackType.AdOpening:
                            RewardedVideoAdListener.InvokeAdOpening(adCategory);
                            break;
                        case CallbackType.AdClosed:
                            RewardedVideoAdListener.InvokeAdClosed(adCategory);
                            break;
                        // Only the rewarded-video branch can raise a reward event.
                        case CallbackType.AdRewarded:
                            RewardedVideoAdListener.InvokeAdRewarded(adCategory);
                            break;
                        case CallbackType.AdLeavingApplication:
                            RewardedVideoAdListener.InvokeAdLeavingApplication(adCategory);
                            break;
                        default:
                            break;
                    }

                    break;

                default:
                    break;
            }
        }
    }
}
