/*
 * Wraps the MoPub Android SDK behind static calls for a bottom banner, a next-game interstitial
 * and a rewarded video. Initialize builds the SDK configuration, subscribes to the init event and
 * only then starts the SDK. When the event arrives, it sets up the banner and the interstitial
 * unless ads were removed, always sets up rewards, starts the interval timer and reports
 * completion. Failed loads are retried through ObservableMoPub streams. A shared timestamp is
 * reset on init, on each shown interstitial or reward, and on app resume, and it limits how often
 * ShowNextGame can show an interstitial.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// 広告機能のラッパー。
/// </summary>
public static class AdWrapper
{
    // ===========================
    // 公開プロパティ
    // ===========================

    /// <summary>
    /// ResultPop->ReturnTopでの広告再生の有無を返す。
    /// </summary>
    public static bool IsShowingRetunTop { get; private set; }

    // ===========================
    // 公開メソッド
    // ===========================

    /// <summary>
    /// 初期化処理を実行する。
    /// </summary>
    /// <param name="hasRemoveAdsItem">広告除去アイテムを所有しているか。</param>
    /// <param name="canCollectPersonalInfo">個人情報取得の許諾を得ているか。</param>
    /// <param name="onComplete">初期化完了時のハンドラー。</param>
    public static void Initialize(bool hasRemoveAdsItem, bool canCollectPersonalInfo, Action<string> onComplete)
    {
        // The flag is stored before the SDK starts, so the init handler and every later Show, Hide
        // or Load call see the removed-ads state.
        hasRemoveAds = hasRemoveAdsItem;
        // The first banner unit id doubles as the unit id of the SDK configuration.
        var adUnitId = BannerIds[0];
        var config = new MoPubBase.SdkConfiguration
        {
            AdUnitId = adUnitId,
            NetworksToInit = new MoPubBase.RewardedNetwork[]
            {
                MoPubBase.RewardedNetwork.AdMob,
                MoPubBase.RewardedNetwork.AppLovin,
                MoPubBase.RewardedNetwork.Facebook,
                MoPubBase.RewardedNetwork.Vungle,
            },
            AdvancedBidders = new[]
            {
                MoPubBase.AdvancedBidder.Facebook,
            },
        };
        // Without consent, an AdMob mediation setting with npa set to 1 is attached; with consent,
        // no mediation settings are set.
        if (!canCollectPersonalInfo)
        {
            // 個人情報を取らない設定
            config.MediationSettings = new[]
            {
                new MoPubBase.MediationSetting.AdMob
                {
                    {"npa", "1"}
                },
            };
        }

        // The handler is attached before InitializeSdk runs because the stream only delivers
        // events raised while it is subscribed.
        ObservableMoPub.OnOnSdkInitalizedAsObservable()
            .Subscribe(
                msg =>
                {
                    if (!hasRemoveAds)
                    {
                        InitBanner();
                        InitInterstitial();
                    }

                    // Starting the timer here gives lastUpdateTimeSec a value that is normally
                    // non-zero, which ExistInterval needs before it allows any interstitial, so
                    // the first one waits a full interval from init.
                    ResetTimer(Time.realtimeSinceStartup);
                    // Rewarded videos are set up whether or not ads were removed.
                    InitReward();
                    // ShowBanner returns early on its own when ads are removed, so no guard is
                    // needed here.
                    AdWrapper.ShowBanner();
                    onComplete(msg);
                });

        MoPubAndroid.InitializeSdk(config);
        MoPubAndroid.LoadBannerPluginsForAdUnits(BannerIds);
        MoPubAndroid.LoadInterstitialPluginsForAdUnits(InterstitialIds);
        MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(RewardIds);
    }

    /// <summary>
    /// 初期化完了時に通知される通知を返す。
    /// </summary>
    /// <returns>IObservable</returns>
    public static IObservable<string> OnInitializedAsObservable()
    {
        return ObservableMoPub.OnOnSdkInitalizedAsObservable();
    }

    /// <summary>
    /// Each array holds a single id, and these arrays feed the plugin loads, the SDK configuration,
    /// the interstitial failure filter and DisableAds.
    /// </summary>
    private static readonly string[] BannerIds = new[]
    {
        AdConstant.BannerId.Current,
    };

    private static readonly string[] InterstitialIds = new[]
    {
        AdConstant.NextId.Current,
    };

    private static readonly string[] RewardIds = new[]
    {
        AdConstant.RewardId.Current,
    };
    
    /// <summary>
    /// Set to true when an interstitial or a reward is shown, and back to false on dismiss or
    /// close.
    /// </summary>
    private static bool isInterestitialShowing;

    private static bool hasRemoveAds;
    private static readonly CompositeDisposable bannerDisposable = new CompositeDisposable();
    /// <summary>
    /// Created only in InitBanner, so it stays null when ads were removed at init; ShowBanner and
    /// HideBanner return before touching it in that case.
    /// </summary>
    private static MoPubPlugin.BannerView _bannerView;

    // バナー表示状態
    private static bool bannerVisible;

    /// <summary>
    /// バナー広告の初期化
    /// </summary>
    private static void InitBanner()
    {
        ObservableMoPub.OnAdLoadedAsObservable()
            .Where(tuple => tuple.Item1 == AdConstant.BannerId.Current)
            .Subscribe(tuple =>
            {
            });
        ObservableMoPub.OnAdFailedAsObservable()
            .Where(tuple => tuple.Item1 == AdConstant.BannerId.Current)
            .Subscribe(tuple =>
            {
                // A failed banner load triggers an immediate reload of the same view, with no
                // delay.
                _bannerView.Load();
            });
        ObservableMoPub.OnAdClickedAsObservable()
            .Where(id => id == AdConstant.BannerId.Current)
            .Subscribe(id =>
            {
                fill.AnalyticsWrapper.LogAdEvent(fill.AnalyticsWrapper.AdEventName.ad_click_banner_footer);
            });
        // The view is created after its handlers are attached, then placed at the bottom and
        // shown.
        _bannerView = new MoPubPlugin.BannerView(AdConstant.BannerId.Current);
        _bannerView.SetPosition(Belravio.BannerAdPosition.Bottom);
        _bannerView.Show();
    }

    /// <summary>
    /// インタースティシャル広告の初期化
    /// </summary>
    private static void InitInterstitial()
    {
        foreach (var interstitialId in InterstitialIds)
        {
            MoPubAndroid.RequestInterstitialAd(interstitialId, string.Empty, string.Empty);
        }

        // A failure for one of these ids waits one second and then requests again through
        // LoadInterstitialNext, which stops the retry once ads are removed.
        ObservableMoPub.OnInterstitialFailedAsObservable()
            .Where(tuple => InterstitialIds.Contains(tuple.Item1))
            .Delay(TimeSpan.FromSeconds(1d))
            .Subscribe(tuple =>
            {
                LoadInterstitialNext();
            });
        ObservableMoPub.OnInterstitialDismissedAsObservable()
            .Subscribe(s =>
            {
                isInterestitialShowing = false;
            });
        ObservableMoPub.OnInterstitialShownAsObservable()
            .Subscribe(s =>
            {
                ResetTimer(Time.realtimeSinceStartup);
            });
        // Resuming from pause, where pause is false, restarts the interval, so an interstitial
        // cannot appear right after the player returns to the app.
        Observable.EveryApplicationPause()
            .Where(pause => !pause)
            .Subscribe(pause =>
            {
                ResetTimer(Time.realtimeSinceStartup);
            });

        LoadInterstitialNext();
    }

    /// <summary>
    /// リワード広告の初期化
    /// </summary>
    private static void InitReward()
    {
        // Rewarded failures are not filtered by id: any failure waits one second and then requests
        // the reward unit again.
        ObservableMoPub.OnRewardedVideoFailedAsObservable()
            .Delay(TimeSpan.FromSeconds(1d))
            .Subscribe(tuple =>
            {
                LoadReward();
            });
        ObservableMoPub.OnRewardedVideoClosedAsObservable()
            .Subscribe(s =>
            {
                LoadReward();
            });
        ObservableMoPub.OnRewardedVideoClosedAsObservable()
            .Subscribe(s =>
            {
                isInterestitialShowing = false;
            });
        ObservableMoPub.OnRewardedVideoShownAsObservable()
            .Subscribe(s =>
            {
                // A shown reward resets the shared timer, so the next interstitial also waits a
                // full interval after a reward.
                ResetTimer(Time.realtimeSinceStartup);
            });
        
        LoadReward();
    }

    /// <summary>
    /// バナー広告を表示する。
    /// </summary>
    public static void ShowBanner()
    {
        if (hasRemoveAds) { return;}
        bannerVisible = true;
        _bannerView.Show();
    }

    /// <summary>
    /// バナー広告を隠す。
    /// </summary>
    public static void HideBanner()
    {
        if (hasRemoveAds) { return;}
        bannerVisible = false;
        _bannerView.Hide();
    }

    /// <summary>
    /// 全面広告を表示する。
    /// </summary>
    public static void ShowNextGame()
    {
        if (hasRemoveAds) { return;}
        if (!RemoteConfigWrapper.GetBool(RemoteConfigConstant.EnableAdNextGame)) { return;}
        // With InitAdFreeTimeNext at 5, a ClearCount of 3 or 4 skips the ad, and 5 or more passes
        // this check.
        if (StageClearInfo.Instance.ClearCount() < RemoteConfigWrapper.GetLong(RemoteConfigConstant.InitAdFreeTimeNext)) { return; }
        if (!ExistInterval(Time.realtimeSinceStartup)) { return;}
        isInterestitialShowing = true;
        MoPubAndroid.ShowInterstitialAd(AdConstant.NextId.Current);
    }

    /// <summary>
    /// 広告データの読み込みを行う。
    /// 表示までの時間の短縮のため。
    /// </summary>
    public static void LoadInterstitialNext()
    {
        if (hasRemoveAds) { return;}
        MoPubAndroid.RequestInterstitialAd(AdConstant.NextId.Current, string.Empty, string.Empty);
    }

    /// <summary>
    /// リウォード広告を表示する。
    /// </summary>
    public static void ShowReward()
    {
        // There is no removed-ads check here, so rewarded videos stay available after DisableAds.
        isInterestitialShowing = true;
        MoPubAndroid.ShowRewardedVideo(AdConstant.RewardId.Current);
    }

    /// <summary>
    /// 広告データの読み込みを行う。
    /// 表示までの時間の短縮のため。
    /// </summary>
    public static void LoadReward()
    {
        MoPubAndroid.RequestRewardedVideo(AdConstant.RewardId.Current);
    }

    /// <summary>
    /// リウォード広告が見られる状態かを返す。
    /// </summary>
    /// <returns>trueで広告を見られる。</returns>
    public static bool HasRewardedVideo()
    {
        return MoPubAndroid.HasRewardedVideo(AdConstant.RewardId.Current);
    }
    
    /// <summary>
    /// 広告の表示間隔(秒)を設定する。
    /// </summary>
    /// <param name="intervalTimeSec"></param>
    public static void SetInterval(float intervalTimeSec)
    {
        // Takes effect at the next ExistInterval check; the running timestamp is not reset.
        intervalSec = intervalTimeSec;
    }

    /// <summary>
    /// 広告表示開始時間の記録を行う。
    /// </summary>
    /// <param name="currentTimeSec"></param>
    private static void ResetTimer(float currentTimeSec)
    {
        lastUpdateTimeSec = currentTimeSec;
    }

    /// <summary>
    /// 広告表示開始時間から経過時間を算出して、広告表示が可能か判定を行う。
    /// </summary>
    /// <param name="currentTimeSec"></param>
    /// <returns></returns>
    private static bool ExistInterval(float currentTimeSec)
    {
        // A zero timestamp means ResetTimer has not run yet, so no interstitial is allowed.
        if (Mathf.Approximately(lastUpdateTimeSec, 0f))
        {
            return false;
        }

        // With intervalSec at 30 and a reset at 100 s, a call at 125 s gives 25 and returns false;
        // a call at 130 s gives 30 and returns true.
        return (currentTimeSec - lastUpdateTimeSec) >= intervalSec;
    }

    /// <summary>
    /// Starts from the default-settings entry for the interstitial interval until SetInterval
    /// replaces it.
    /// </summary>
    private static float intervalSec = (int)RemoteConfigConstant.DefaultSettings[RemoteConfigConstant.InterstitialIntervalTimeSec];

    private static float lastUpdateTimeSec;
    
    // 広告削除アイテムを購入時に呼ぶ
    public static void DisableAds()
    {
        // Setting the flag first turns ShowBanner, HideBanner, ShowNextGame and
        // LoadInterstitialNext into no-ops; the banner and the interstitial units are then
        // destroyed, while rewards are left as they are.
        hasRemoveAds = true;
        _bannerView.Destroy();
        foreach (var interstitialId in InterstitialIds)
        {
            MoPubAndroid.DestroyInterstitialAd(interstitialId);
        }
    }
}
