/*
 * Connects the game's ad calls to a platform ad plugin and routes the plugin's ad events back to
 * the game. OnInitialize must run first: it creates the plugin's three listeners, starts the SDK
 * initializer and plugin, registers every configured ad unit, and queues loads for units marked
 * AutoLoad. Load and Show calls store at most one callback per category in dictionaries. Listener
 * events invoke that callback once, remove it, and then forward the event to any listener the game
 * has set. AutoLoad interstitial and rewarded units reload right after they close and retry three
 * seconds after a failed load.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Belravio
{
    public class MAXAdsModule : AdModule, ManagerModule, CallbackObject
    {
        /// <summary>
        /// The concrete plugin is chosen here, so every load, show and query in this class goes to
        /// the Android implementation.
        /// </summary>
        private MAXAdsPlugin plugin = new MAXAdsPlugin_Android();
        /// <summary>
        /// The three parent listeners are set by the game through the Set...Listener methods and
        /// may be null, so each forwarding step checks them first.
        /// </summary>
        private AdListener parentBannerAdListener;
        private AdListener parentInterstitialAdListener;
        private VideoAdListener parentRewardedVideoAdListener;

        /// <summary>
        /// Holds one load callback per category, shared by banner, interstitial and rewarded loads.
        /// A second registration for the same category replaces the first. The entry is consumed by
        /// the first loaded or failed event that any listener raises for that category.
        /// </summary>
        private System.Collections.Generic.Dictionary<AdCategory, Action<AdCategory, bool>> onLoadedCallbackDict = new System.Collections.Generic.Dictionary<AdCategory, Action<AdCategory, bool>>();
        /// <summary>
        /// Holds interstitial close callbacks, called with true when the ad closes.
        /// </summary>
        private System.Collections.Generic.Dictionary<AdCategory, Action<AdCategory, bool>> onClosedCallbackDict = new System.Collections.Generic.Dictionary<AdCategory, Action<AdCategory, bool>>();
        /// <summary>
        /// Holds rewarded-video close callbacks, whose third argument reports whether a reward
        /// event came before the close.
        /// </summary>
        private System.Collections.Generic.Dictionary<AdCategory, Action<AdCategory, bool, bool>> onVideoClosedCallbackDict = new System.Collections.Generic.Dictionary<AdCategory, Action<AdCategory, bool, bool>>();
        /// <summary>
        /// Holds the reward flag for each category: ShowRewardBasedVideoAd sets it to false,
        /// OnAdRewarded sets it to true, and OnAdClosed reads it and then sets it back to false.
        /// </summary>
        private System.Collections.Generic.Dictionary<AdCategory, bool> videoRewardedDict = new System.Collections.Generic.Dictionary<AdCategory, bool>();

        #region ManagerModule
        public void OnInitialize()
        {
            // The plugin gets its back reference before it is initialized or given any ad unit.
            plugin.Module = this;

            // The listeners are created before plugin.Initialize and InitializeAd, because
            // MAXAdsPlugin.adListenerInvoker dereferences them without a null check.
            initBannerAdListener();
            initInterstitialAdListener();
            initRewardBasedVideoAdListener();

            MAXAdsInitializer.Initialize();

            // AppLovin側で直接Initializeを呼ばれたときのために、AppLovinSdkのイニシャライズ処理が終わった後に、他のプラグインも初期化する用にしています。
            plugin.Initialize();

            // Each unit's Category string is converted with Enum.Parse, which throws
            // ArgumentException when the string is not an AdCategory name and so stops
            // registration of the remaining units.
            var adUnitConfigs = AppConfig.Instance.MAXAds.Current.AdUnitList;
            foreach (var adUnitConfig in adUnitConfigs)
            {
                var category = (AdCategory)Enum.Parse(typeof(AdCategory), adUnitConfig.Category);
                plugin.InitializeAd(category, adUnitConfig);
            }

            // The auto-load pass is handed to MAXAdsInitializer.InvokeAfterInitialize and reads
            // the unit list again when it runs.
            MAXAdsInitializer.InvokeAfterInitialize(() => 
            {
                // 広告ユニットのコンフィグがautoLoadに設定されていれば、初期化終了後にロードをする
                var autoLoadConfigs = AppConfig.Instance.MAXAds.Current.AdUnitList;
                foreach (var adUnitConfig in autoLoadConfigs)
                {
                    var category = (AdCategory)Enum.Parse(typeof(AdCategory), adUnitConfig.Category);
                    if (adUnitConfig.AutoLoad)
                    {
                        // Auto-load calls the plugin directly, so it registers no callback, and ad
                        // types other than these three are skipped.
                        switch (adUnitConfig.AdType)
                        {
                            case AdType.BannerView:
                                plugin.LoadBannerAd(category);
                                break;

                            case AdType.Interstitial:
                                plugin.LoadInterstitialAd(category);
                                break;

                            case AdType.RewardBasedVideo:
                                plugin.LoadRewardBasedVideoAd(category);
                                break;

                            default:
                                break;
                        }
                    }
                }
            });
        }

        private void initBannerAdListener()
        {
            plugin.BannerAdListener = new AdListener();
            plugin.BannerAdListener.OnAdLoaded += (category) =>
            {
                // The callback is removed only after it returns, so a callback that throws leaves
                // its entry in place for the next event in that category.
                if (onLoadedCallbackDict.ContainsKey(category))
                {
                    onLoadedCallbackDict[category](category, true);
                    onLoadedCallbackDict.Remove(category);
                }

                if (parentBannerAdListener != null)
                {
                    parentBannerAdListener.InvokeAdLoaded(category);
                }
            };

            plugin.BannerAdListener.OnAdFailedToLoad += (category, err) =>
            {
                // A failed load reports false to the same one-shot callback a successful load
                // would have used.
                if (onLoadedCallbackDict.ContainsKey(category))
                {
                    onLoadedCallbackDict[category](category, false);
                    onLoadedCallbackDict.Remove(category);
                }

                if (parentBannerAdListener != null)
                {
                    parentBannerAdListener.InvokeAdFailedToLoad(category, err);
                }
            };

            plugin.BannerAdListener.OnAdOpening += (category) =>
            {
                if (parentBannerAdListener != null)
                {
                    parentBannerAdListener.InvokeAdOpening(category);
                }
            };

            plugin.BannerAdListener.OnAdClosed += (category) =>
            {
                if (parentBannerAdListener != null)
                {
                    parentBannerAdListener.InvokeAdClosed(category);
                }
            };

            plugin.BannerAdListener.OnAdLeavingApplication += (category) =>
            {
                if (parentBannerAdListener != null)
                {
                    parentBannerAdListener.InvokeAdLeavingApplication(category);
                }
            };
        }

        private void initInterstitialAdListener()
        {
            plugin.InterstitialAdListener = new AdListener();
            plugin.InterstitialAdListener.OnAdLoaded += (category) =>
            {
                if (onLoadedCallbackDict.ContainsKey(category))
                {
                    onLoadedCallbackDict[category](category, true);
                    onLoadedCallbackDict.Remove(category);
                }

                if (parentInterstitialAdListener != null)
                {
                    parentInterstitialAdListener.InvokeAdLoaded(category);
                }
            };

            // For an AutoLoad unit, each failed load schedules another load three real-time
            // seconds later. For example, failures at t=0 and t≈3 lead to attempts at t≈3 and t≈6,
            // and the retries continue until a load succeeds.
            plugin.InterstitialAdListener.OnAdFailedToLoad += (category, err) =>
            {
                if (onLoadedCallbackDict.ContainsKey(category))
                {
                    onLoadedCallbackDict[category](category, false);
                    onLoadedCallbackDict.Remove(category);
                }

                if (parentInterstitialAdListener != null)
                {
                    parentInterstitialAdListener.InvokeAdFailedToLoad(category, err);
                }

                // GetAdUnitConfig throws when no configured unit has this category.
                var adUnitConfig = GetAdUnitConfig(category);
                if (adUnitConfig.AutoLoad)
                {
                    // The coroutine is started through
                    // MAXAdsModuleBehaviour.StartCoroutineOnUnityThread, which runs it at once on
                    // the Unity thread or otherwise queues it for that object's next Update; this
                    // requires MAXAdsModuleBehaviour.Initialize to have run.
                    MAXAdsModuleBehaviour.Instance.StartCoroutineOnUnityThread(loadInterstitialAdWithWait(category, waitTime: 3));
                }
            };

            plugin.InterstitialAdListener.OnAdOpening += (category) =>
            {
                if (parentInterstitialAdListener != null)
                {
                    parentInterstitialAdListener.InvokeAdOpening(category);
                }
            };

            // The close callback always receives true. An AutoLoad unit then starts its next load
            // without a callback.
            plugin.InterstitialAdListener.OnAdClosed += (category) =>
            {
                if (onClosedCallbackDict.ContainsKey(category))
                {
                    onClosedCallbackDict[category](category, true);
                    onClosedCallbackDict.Remove(category);
                }

                if (parentInterstitialAdListener != null)
                {
                    parentInterstitialAdListener.InvokeAdClosed(category);
                }

                var adUnitConfig = GetAdUnitConfig(category);
                if (adUnitConfig.AutoLoad)
                {
                    LoadInterstitialAd(category);
                }
            };

            plugin.InterstitialAdListener.OnAdLeavingApplication += (category) =>
            {
                if (parentInterstitialAdListener != null)
                {
                    parentInterstitialAdListener.InvokeAdLeavingApplication(category);
                }
            };
        }

        private void initRewardBasedVideoAdListener()
        {
            plugin.RewardedVideoAdListener = new VideoAdListener();
            plugin.RewardedVideoAdListener.OnAdLoaded += (category) =>
            {
                if (onLoadedCallbackDict.ContainsKey(category))
                {
                    onLoadedCallbackDict[category](category, true);
                    onLoadedCallbackDict.Remove(category);
                }

                if (parentRewardedVideoAdListener != null)
                {
                    parentRewardedVideoAdListener.InvokeAdLoaded(category);
                }
            };

            plugin.RewardedVideoAdListener.OnAdFailedToLoad += (category, err) =>
            {
                if (onLoadedCallbackDict.ContainsKey(category))
                {
                    onLoadedCallbackDict[category](category, false);
                    onLoadedCallbackDict.Remove(category);
                }

                if (parentRewardedVideoAdListener != null)
                {
                    parentRewardedVideoAdListener.InvokeAdFailedToLoad(category, err);
                }

                var adUnitConfig = GetAdUnitConfig(category);
                if (adUnitConfig.AutoLoad)
                {
                    MAXAdsModuleBehaviour.Instance.StartCoroutineOnUnityThread(loadRewardBasedVideoAdWithWait(category, waitTime: 3));
                }
            };

            plugin.RewardedVideoAdListener.OnAdOpening += (category) =>
            {
                if (parentRewardedVideoAdListener != null)
                {
                    parentRewardedVideoAdListener.InvokeAdOpening(category);
                }
            };

            plugin.RewardedVideoAdListener.OnAdClosed += (category) =>
            {
                // The flag read here is set to false by ShowRewardBasedVideoAd just before it
                // shows the ad. For example, a reward followed by a close gives (category, true,
                // true), and a close with no reward gives (category, true, false).
                if (onVideoClosedCallbackDict.ContainsKey(category))
                {
                    onVideoClosedCallbackDict[category](category, true, videoRewardedDict[category]);
                    onVideoClosedCallbackDict.Remove(category);
                }

                if (parentRewardedVideoAdListener != null)
                {
                    parentRewardedVideoAdListener.InvokeAdClosed(category);
                }

                var adUnitConfig = GetAdUnitConfig(category);
                if (adUnitConfig.AutoLoad)
                {
                    LoadRewardBasedVideoAd(category);
                }

                // The flag is cleared after the reload call, so the next close that has no reward
                // reports false.
                videoRewardedDict[category] = false;
            };

            plugin.RewardedVideoAdListener.OnAdRewarded += (category) =>
            {
                if (parentRewardedVideoAdListener != null)
                {
                    parentRewardedVideoAdListener.InvokeAdRewarded(category);
                }

                // The reward flag is set after the parent listener runs, so the parent sees the
                // reward before the close callback does.
                videoRewardedDict[category] = true;
            };

            plugin.RewardedVideoAdListener.OnAdLeavingApplication += (category) =>
            {
                if (parentRewardedVideoAdListener != null)
                {
                    parentRewardedVideoAdListener.InvokeAdLeavingApplication(category);
                }
            };
        }

        /// <summary>
        /// The pause, resume and quit hooks do nothing for this module.
        /// </summary>
        public void OnPause()
        {
        }

        public void OnResume()
        {
        }

        public void OnQuit()
        {
        }
        #endregion

        #region BannerAd
        /// <summary>
        /// The callback is stored immediately, but the load itself is passed to
        /// InvokeAfterInitialize, like every banner call in this region.
        /// </summary>
        public void LoadBannerAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            if (callback != null)
            {
                onLoadedCallbackDict[category] = callback;
            }

            MAXAdsInitializer.InvokeAfterInitialize(() =>
            {
                plugin.LoadBannerAd(category);
            });
        }

        public void ShowBannerAd(AdCategory category)
        {
            MAXAdsInitializer.InvokeAfterInitialize(() =>
            {
                plugin.ShowBannerAd(category);
            });
        }

        public void HideBannerAd(AdCategory category)
        {
            MAXAdsInitializer.InvokeAfterInitialize(() =>
            {
                plugin.HideBannerAd(category);
            });
        }

        /// <summary>
        /// Assigning a new listener replaces the old one, and null stops forwarding.
        /// </summary>
        public void SetBannerAdListener(AdListener adListener)
        {
            parentBannerAdListener = adListener;
        }

        public void SetBannerAdPosition(AdCategory category, BannerAdPosition position)
        {
            MAXAdsInitializer.InvokeAfterInitialize(() =>
            {
                plugin.SetBannerAdPosition(category, position);
            });
        }

        public void SetBannerAdPosition(AdCategory category, int x, int y)
        {
            MAXAdsInitializer.InvokeAfterInitialize(() =>
            {
                plugin.SetBannerAdPosition(category, x, y);
            });
        }
        #endregion

        #region InterstitialAd
        /// <summary>
        /// Unlike banner loads, this goes to the plugin directly without InvokeAfterInitialize.
        /// </summary>
        public void LoadInterstitialAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            if (callback != null)
            {
                onLoadedCallbackDict[category] = callback;
            }

            plugin.LoadInterstitialAd(category);
        }

        /// <summary>
        /// When nothing is loaded, the callback gets false at once and no show is attempted.
        /// Otherwise it waits in onClosedCallbackDict for OnAdClosed.
        /// </summary>
        public void ShowInterstitialAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            if (!IsInterstitialAdLoaded(category))
            {
                if (callback != null)
                {
                    callback(category, false);
                }
                return;
            }
            
            if (callback != null)
            {
                onClosedCallbackDict[category] = callback;
            }

            plugin.ShowInterstitialAd(category);
        }

        public void SetInterstitialAdListener(AdListener adListener)
        {
            parentInterstitialAdListener = adListener;
        }

        public bool IsInterstitialAdLoaded(AdCategory category)
        {
            return plugin.IsInterstitialAdLoaded(category);
        }
        #endregion

        #region RewardBasedVideoAd
        public void LoadRewardBasedVideoAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            if (callback != null)
            {
                onLoadedCallbackDict[category] = callback;
            }

            plugin.LoadRewardBasedVideoAd(category);
        }

        public void ShowRewardBasedVideoAd(AdCategory category, Action<AdCategory, bool, bool> callback = null)
        {
            // When nothing is loaded, the callback gets (category, false, false) at once, and
            // neither the reward flag nor the stored callback changes.
            if (!IsRewardBasedVideoAdLoaded(category))
            {
                if (callback != null)
                {
                    callback(category, false, false);
                }
                return;
            }

            if (callback != null)
            {
                onVideoClosedCallbackDict[category] = callback;
            }

            // The reward flag is set before the show so that OnAdClosed always finds an entry for
            // this category.
            videoRewardedDict[category] = false;
            plugin.ShowRewardBasedVideoAd(category);
        }

        public void SetRewardBasedVideoAdListener(VideoAdListener adListener)
        {
            parentRewardedVideoAdListener = adListener;
        }

        public bool IsRewardBasedVideoAdLoaded(AdCategory category)
        {
            return plugin.IsRewardBasedVideoAdLoaded(category);
        }
        #endregion

        /// <summary>
        /// Parses every unit's Category on each call and returns the first match; First throws
        /// InvalidOperationException when nothing matches.
        /// </summary>
        public AppConfig.AdUnitConfig GetAdUnitConfig(AdCategory adCategory)
        {
            var adUnitConfigs = AppConfig.Instance.MAXAds.Current.AdUnitList;
            return adUnitConfigs.Where(u => (AdCategory)Enum.Parse(typeof(AdCategory), u.Category) == adCategory).First();
        }

        /// <summary>
        /// Returns the categories of this ad type in list order, keeps any duplicates, and returns
        /// an empty array when none match.
        /// </summary>
        public AdCategory[] GetAdCategories(AdType adType)
        {
            var adUnitConfigs = AppConfig.Instance.MAXAds.Current.AdUnitList;
            return adUnitConfigs.Where(u => u.AdType == adType).Select(u => (AdCategory)Enum.Parse(typeof(AdCategory), u.Category)).ToArray();
        }

        private IEnumerator loadInterstitialAdWithWait(AdCategory category, float waitTime = 3.0f)
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so the retry still happens while the
            // game is paused with a time scale of zero.
            yield return new WaitForSecondsRealtime(waitTime);
            LoadInterstitialAd(category);
        }

        private IEnumerator loadRewardBasedVideoAdWithWait(AdCategory category, float waitTime = 3.0f)
        {
            yield return new WaitForSecondsRealtime(waitTime);
            LoadRewardBasedVideoAd(category);
        }
    }
}
