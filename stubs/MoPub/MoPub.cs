// Stand-in for the MoPub Unity SDK (MoPubBase, MoPubAndroid, MoPubManager, MoPubPlugin.BannerView): ads load and play on the frame clock; each call is logged ("[mopub] ...").
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class MoPubBase
{
    public class Consent
    {
        public enum Status { Unknown, Denied, DoNotTrack, PotentialWhitelist, Consented }
    }

    public struct SdkConfiguration
    {
        public string AdUnitId;
        public AdvancedBidder[] AdvancedBidders;
        public MediationSetting[] MediationSettings;
        public RewardedNetwork[] NetworksToInit;
    }

    public class ThirdPartyNetwork
    {
        readonly string name;
        protected ThirdPartyNetwork(string name) => this.name = name;
        public override string ToString() => name;
    }

    public class RewardedNetwork : ThirdPartyNetwork
    {
        RewardedNetwork(string name) : base(name) { }
        public static readonly RewardedNetwork AdMob = new("AdMob"), AppLovin = new("AppLovin"), Facebook = new("Facebook"), Vungle = new("Vungle");
    }

    public class AdvancedBidder : ThirdPartyNetwork
    {
        AdvancedBidder(string name) : base(name) { }
        public static readonly AdvancedBidder Facebook = new("Facebook");
    }

    public class MediationSetting : Dictionary<string, object>
    {
        public class AdMob : MediationSetting { }
    }
}

public class MoPubAndroid : MoPubBase
{
    static readonly List<(int frame, Action action)> pending = new();
    static readonly HashSet<string> ready = new();
    static Consent.Status consent;
    static bool dialogLoaded;

    static MoPubAndroid()
    {
        Engine.FrameTick += Tick;
        Engine.OnReset += () => { pending.Clear(); ready.Clear(); consent = Consent.Status.Unknown; dialogLoaded = false; };
    }

    internal static void Log(string line) => Engine.Write("[mopub] " + line);

    // Runs the SDK's answer on the next frame.
    internal static void Later(Action action) => pending.Add((Time.frameCount + 1, action));

    static void Tick()
    {
        var now = Time.frameCount;
        var due = pending.FindAll(p => p.frame <= now);
        pending.RemoveAll(p => p.frame <= now);
        foreach (var p in due) p.action();
    }

    static T Report<T>(string name, T value)
    {
        Log(name + " = " + value);
        return value;
    }

    public static void InitializeSdk(SdkConfiguration config)
    {
        Log("InitializeSdk " + config.AdUnitId);
        Later(() => MoPubManager.Raise("OnSdkInitalizedEvent", config.AdUnitId));
    }

    public static void LoadBannerPluginsForAdUnits(string[] adUnitIds) => Log("LoadBannerPluginsForAdUnits " + string.Join(",", adUnitIds));
    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds) => Log("LoadInterstitialPluginsForAdUnits " + string.Join(",", adUnitIds));
    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds) => Log("LoadRewardedVideoPluginsForAdUnits " + string.Join(",", adUnitIds));

    public static void RequestInterstitialAd(string adUnitId, string keywords = "", string userDataKeywords = "")
    {
        Log("RequestInterstitialAd " + adUnitId);
        Later(() => { ready.Add("i" + adUnitId); MoPubManager.Raise("OnInterstitialLoadedEvent", adUnitId); });
    }

    public static void ShowInterstitialAd(string adUnitId)
    {
        if (!ready.Remove("i" + adUnitId)) { Log("ShowInterstitialAd " + adUnitId + ": not loaded"); return; }
        Log("ShowInterstitialAd " + adUnitId);
        Later(() =>
        {
            MoPubManager.Raise("OnInterstitialShownEvent", adUnitId);
            // Dismissal follows in the same frame as the show, with no time on screen, unlike
            // MoPub, where it comes when the user closes the ad.
            MoPubManager.Raise("OnInterstitialDismissedEvent", adUnitId);
        });
    }

    public static void DestroyInterstitialAd(string adUnitId)
    {
        Log("DestroyInterstitialAd " + adUnitId);
        ready.Remove("i" + adUnitId);
    }

    public static void RequestRewardedVideo(string adUnitId)
    {
        Log("RequestRewardedVideo " + adUnitId);
        Later(() => { ready.Add("r" + adUnitId); MoPubManager.Raise("OnRewardedVideoLoadedEvent", adUnitId); });
    }

    public static bool HasRewardedVideo(string adUnitId) => Report("HasRewardedVideo " + adUnitId, ready.Contains("r" + adUnitId));

    // Shown, ReceivedReward, Closed; with MOPUB_REWARD=skip the viewer closes it early: Shown, Closed.
    public static void ShowRewardedVideo(string adUnitId, string customData = null)
    {
        if (!ready.Remove("r" + adUnitId)) { Log("ShowRewardedVideo " + adUnitId + ": not loaded"); return; }
        var skip = string.Equals(Environment.GetEnvironmentVariable("MOPUB_REWARD"), "skip", StringComparison.OrdinalIgnoreCase);
        Log("ShowRewardedVideo " + adUnitId + (skip ? " (skipped)" : ""));
        Later(() =>
        {
            MoPubManager.Raise("OnRewardedVideoShownEvent", adUnitId);
            if (!skip) MoPubManager.Raise("OnRewardedVideoReceivedRewardEvent", adUnitId, "", 0f);
            MoPubManager.Raise("OnRewardedVideoClosedEvent", adUnitId);
        });
    }

    public static Consent.Status CurrentConsentStatus => Report("CurrentConsentStatus", consent);
    public static bool CanCollectPersonalInfo => Report("CanCollectPersonalInfo", consent == Consent.Status.Consented);
    /// <summary>
    /// The dialog is wanted exactly while consent is Unknown; MoPub also checks whether GDPR
    /// applies to the user.
    /// </summary>
    public static bool ShouldShowConsentDialog => Report("ShouldShowConsentDialog", consent == Consent.Status.Unknown);

    public static void LoadConsentDialog()
    {
        Log("LoadConsentDialog");
        Later(() => { dialogLoaded = true; MoPubManager.Raise("OnConsentDialogLoadedEvent"); });
    }

    // The user's answer comes from MOPUB_CONSENT: "no" denies, anything else consents.
    public static void ShowConsentDialog()
    {
        if (!dialogLoaded) { Log("ShowConsentDialog: not loaded"); return; }
        dialogLoaded = false;
        Log("ShowConsentDialog");
        Later(() =>
        {
            MoPubManager.Raise("OnConsentDialogShownEvent");
            var old = consent;
            var no = string.Equals(Environment.GetEnvironmentVariable("MOPUB_CONSENT"), "no", StringComparison.OrdinalIgnoreCase);
            consent = no ? Consent.Status.Denied : Consent.Status.Consented;
            Log("consent " + old + " -> " + consent);
            MoPubManager.Raise("OnConsentStatusChangedEvent", old, consent, !no);
        });
    }
}

public static class MoPubManager
{
    public static event Action<string> OnSdkInitalizedEvent;
    public static event Action<MoPubBase.Consent.Status, MoPubBase.Consent.Status, bool> OnConsentStatusChangedEvent;
    public static event Action OnConsentDialogLoadedEvent, OnConsentDialogShownEvent;
    public static event Action<string> OnConsentDialogFailedEvent;
    public static event Action<string, float> OnAdLoadedEvent;
    public static event Action<string> OnAdClickedEvent, OnAdExpandedEvent, OnAdCollapsedEvent;
    public static event Action<string> OnInterstitialLoadedEvent, OnInterstitialShownEvent, OnInterstitialDismissedEvent, OnInterstitialClickedEvent;
    public static event Action<string> OnRewardedVideoLoadedEvent, OnRewardedVideoShownEvent, OnRewardedVideoClosedEvent;
    /// <summary>
    /// No code here raises the failed events: each request loads on the next frame.
    /// </summary>
    public static event Action<string, string> OnAdFailedEvent, OnInterstitialFailedEvent, OnRewardedVideoFailedEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;

    const BindingFlags Events = BindingFlags.Static | BindingFlags.NonPublic;

    static MoPubManager()
    {
        Engine.OnReset += () =>
        {
            foreach (var f in typeof(MoPubManager).GetFields(Events))
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
        };
    }

    // The native side's callback: raises the named event (a handler's exception is logged, as Unity does).
    internal static void Raise(string name, params object[] args)
    {
        try { ((Delegate)typeof(MoPubManager).GetField(name, Events).GetValue(null))?.DynamicInvoke(args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }
}

namespace MoPubPlugin
{
    public class BannerView
    {
        readonly string adUnitId;

        public BannerView(string adUnitId)
        {
            this.adUnitId = adUnitId;
            MoPubAndroid.Log("BannerView " + adUnitId);
            Load();
        }

        public void Load()
        {
            MoPubAndroid.Log("Banner Load " + adUnitId);
            // Each banner reports a fixed height of 50 on load rather than the served ad's size.
            MoPubAndroid.Later(() => MoPubManager.Raise("OnAdLoadedEvent", adUnitId, 50f));
        }

        /// <summary>
        /// Position, Show and Hide are only logged; no banner is drawn or moved.
        /// </summary>
        public void SetPosition(Enum position) => MoPubAndroid.Log("Banner SetPosition " + position);
        public void Show() => MoPubAndroid.Log("Banner Show " + adUnitId);
        public void Hide() => MoPubAndroid.Log("Banner Hide " + adUnitId);
        public void Destroy() => MoPubAndroid.Log("Banner Destroy " + adUnitId);
    }
}
