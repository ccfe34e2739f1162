// What runs at the start (location check, ad SDK, consent, analytics) and the stage-clear interstitial's gates.
using System;
using System.Globalization;
using System.Linq;
using fill;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartupTest : GameTest
    {
        /// <summary>
        /// The prefix of the logged location request; the same prefix followed by ": network error"
        /// marks its failure.
        /// </summary>
        const string Location = "[web] GET https://location-api.example";

        /// <summary>
        /// Counts log lines that contain the text, not how many times it occurs.
        /// </summary>
        static int Count(string part) => Engine.Log.Count(l => l.Contains(part));

        /// <summary>
        /// The log line for an interstitial shown after a clear, with the stage written as
        /// level_stage.
        /// </summary>
        static string Shown(string stage) => "[analytics] ad_show_interstitial_stage_clear day=0 stage_name=" + stage;

        // Draws the stage on screen through its cells in their order, then waits out the clear.
        string Solve() => Run(Solve(Run("screen")), "wait 3");

        // A save with stages 1..cleared of level 1 cleared.
        void Seed(int cleared, bool removeAds = false)
        {
            // Launch creates the stores; the next Launch reads what is saved here.
            Launch();
            for (int s = 1; s <= cleared; s++) StageClearInfo.Instance.ClearStage(1, s);
            StageClearInfo.Instance.Save();
            if (removeAds) ItemInfoObject.Instance.AddRemoveAdsItem();
            ItemInfoObject.Instance.Save();
        }

        /// <summary>
        /// Log lines must start with each part, in the given order. The search goes on from the
        /// line that matched, so one line can match two parts when both are its prefixes.
        /// </summary>
        static void InOrder(params string[] parts)
        {
            int i = 0;
            foreach (var part in parts)
            {
                while (i < Engine.Log.Count && !Engine.Log[i].StartsWith(part)) i++;
                // The failure message carries the whole log.
                Assert.True(i < Engine.Log.Count, $"'{part}' missing or out of order in:\n{LogText}");
            }
        }

        [Fact]
        public void FreshStartAsksLocationStartsAdsThenConsentStartsAnalytics()
        {
            Launch("wait 3");
            // On a fresh save the order is: location request and its failure, the ad SDK start
            // with its banner and ad requests, the consent dialog, and analytics only after
            // consent.
            InOrder(Location, Location + ": network error", "[mopub] InitializeSdk", "[mopub] Banner Show",
                "[mopub] RequestInterstitialAd", "[mopub] RequestRewardedVideo", "[mopub] ShowConsentDialog",
                "[mopub] consent Unknown -> Consented", "[analytics] launch day=0");

            // once a run: back on the title nothing starts again
            Run("tap Start", "wait 1", "tap Close", "wait 3");
            // Returning to the title starts neither the SDK nor analytics a second time.
            Assert.Equal(1, Count("[mopub] InitializeSdk"));
            Assert.Equal(1, Count("[analytics] launch"));

            // Relaunching reads back the saved consent and version history.
            Launch();
            var app = ApplicationInfoObject.Instance;
            Assert.Equal((int)MoPubBase.Consent.Status.Consented, app.ConsentStatus);
            // A fresh save records only the current version.
            Assert.Equal(new[] { "4.3.0" }, app.UpdateInfoHistory);
            // installed on the 20th of last month, read back on a device that writes the day first
            var installed = DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(-1).AddDays(19);
            app.RecordInstallDateTime(installed);
            app.Save();
            var culture = CultureInfo.CurrentCulture;
            // The culture is swapped only for the relaunch and restored in finally, since it is
            // process-wide.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            try
            {
                // a later launch with the consent saved: no location request, no dialog, analytics at once
                Launch("wait 3");
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            // With consent saved, there is no location request and no consent dialog.
            Assert.Equal(0, Count("[web]"));
            Assert.Equal(0, Count("ConsentDialog"));
            // The day count is whole days since install. On the 5th, going back four days gives
            // the 1st; one month back and 19 days on gives the 20th of last month.
            InOrder("[mopub] InitializeSdk", "[mopub] Banner Show", "[analytics] launch day=" + (DateTime.Today - installed).Days);
        }

        [Fact]
        public void UnreadableSavesAreLoggedAndKeptAside()
        {
            var keys = new[] { "ItemInfoObject.Singleton", "StageClearInfo.Singleton", "ApplicationInfoObject.Singleton" };
            Engine.Reset(); // no scene of an earlier test left to read the saves as it closes
            // Each store key gets text that cannot be read as a save.
            foreach (var key in keys) PlayerPrefs.SetString(key, "not a save");
            Launch("wait 3", "tap Start", "wait 1");
            // One exception is logged per unreadable store.
            Assert.Equal(3, Count("[exception]"));
            // The unreadable text is kept under the key with ".Unreadable" added.
            foreach (var key in keys) Assert.Equal("not a save", PlayerPrefs.GetString(key + ".Unreadable"));
        }

        [Fact]
        public void DeniedConsentKeepsTheDummyModulesAndIsNotTakenAsConsent()
        {
            // The prior value is kept and put back in finally.
            var before = Environment.GetEnvironmentVariable("MOPUB_CONSENT");
            Environment.SetEnvironmentVariable("MOPUB_CONSENT", "no");
            try
            {
                Launch("wait 3", "pause", "resume");
                // A denial still starts ads, and it leaves the dummy analytics and tracking
                // modules in place.
                InOrder(Location, "[mopub] InitializeSdk", "[mopub] Banner Show", "[mopub] consent Unknown -> Denied",
                    "Belravio.DummyAnalyticsModule", "Belravio.DummyTrackingModule");
                Assert.Equal(0, Count("[analytics]"));
                // No real analytics module is logged.
                Assert.Equal(0, Count("Belravio.FirebaseAnalyticsModule") + Count("Belravio.AppsFlyerModule"));

                Launch("wait 3");
                // The denial is saved, and unlike a saved consent, the next launch asks for the
                // location again.
                Assert.Equal((int)MoPubBase.Consent.Status.Denied, ApplicationInfoObject.Instance.ConsentStatus);
                InOrder(Location, "[mopub] InitializeSdk");
            }
            finally
            {
                Environment.SetEnvironmentVariable("MOPUB_CONSENT", before);
            }
        }

        [Fact]
        public void InterstitialFromTheTenthClearOnceTheIntervalHasPassed()
        {
            // Eight stages are cleared, so clearing stage 9 is the ninth clear.
            Seed(8);
            Launch(ToStage(9));
            Solve();
            Run("wait 120", "tap Next", "wait 1");
            // The ninth clear shows nothing, even after 120 s.
            Assert.Equal(0, Count("ShowInterstitialAd"));

            // the tenth clear, long after the SDK's start: shown, and logged with the stage cleared
            Solve();
            // Stage 10 is a hint stage, so its coin dialog's OK comes before Next.
            Run("tap OK", "wait 1", "tap Next", "wait 1");
            Assert.Equal(1, Count("[mopub] ShowInterstitialAd YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID"));
            Assert.Equal(1, Count(Shown("1_10")));

            // 120 s must pass since the last one
            Solve();
            Run("wait 100", "tap Next", "wait 1");
            // 100 s after the last interstitial is too soon.
            Assert.Equal(1, Count("ShowInterstitialAd"));
            Solve();
            Run("wait 15", "tap Next", "wait 1");
            // After 15 s more the gap has passed 120 s, and stage 12's clear shows one.
            Assert.Equal(2, Count("ShowInterstitialAd"));
            Assert.Equal(1, Count(Shown("1_12")));
            // No show was tried on an ad that was not loaded.
            Assert.Equal(0, Count("not loaded"));
        }

        [Fact]
        public void NoInterstitialAfterARewardVideoOrAResume()
        {
            // Stage 13 is one of the every-fourth stages whose bonus comes through a video.
            Seed(12);
            Launch(ToStage(13));
            Solve();
            // the bonus is the roulette (Exit once spun) or the treasure box (a box picked), whichever was drawn
            Run("wait 120", "tap Bonus", "wait 8", "tap Exit", "tap LeftBox", "wait 3", "wait 120", "tap Next", "wait 1");
            Assert.Equal(1, Count("[mopub] ShowRewardedVideo"));
            // The clear after the reward video shows no interstitial.
            Assert.Equal(0, Count("ShowInterstitialAd"));

            Solve();
            // A pause and resume before Next also holds it back.
            Run("wait 120", "pause", "resume", "tap Next", "wait 1");
            Assert.Equal(0, Count("ShowInterstitialAd"));

            Solve();
            Run("wait 120", "tap Next", "wait 1");
            // The next plain clear shows one again.
            Assert.Equal(1, Count(Shown("1_15")));
        }

        [Fact]
        public void NoInterstitialWhenSwitchedOffNorForARemoveAdsOwner()
        {
            Seed(10);
            Launch();
            // The remote setting's default is switched off here and restored in finally, since the
            // table is shared.
            RemoteConfigConstant.DefaultSettings[RemoteConfigConstant.EnableAdNextGame] = false;
            try
            {
                Run(ToStage(11));
                Solve();
                Run("wait 120", "tap Next", "wait 1");
                // The switch stops only interstitials; the banner still shows.
                Assert.Contains("[mopub] Banner Show", LogText);
                Assert.Contains("stage_name=1_12", LogText);
                Assert.Equal(0, Count("ShowInterstitialAd"));
            }
            finally
            {
                RemoteConfigConstant.DefaultSettings[RemoteConfigConstant.EnableAdNextGame] = true;
            }

            // This relaunches with the remove-ads item saved.
            Seed(11, removeAds: true);
            Launch(ToStage(12));
            Solve();
            Run("wait 120", "tap Next", "wait 1");
            Assert.Contains("[mopub] RequestRewardedVideo", LogText);
            // Rewarded videos are still requested, but no banner or interstitial is.
            Assert.Equal(0, Count("BannerView") + Count("RequestInterstitialAd") + Count("ShowInterstitialAd"));
            Assert.Contains("stage_name=1_13", LogText);
        }

        [Fact]
        public void PauseAndResumeReachTheModulesTheStageTimeAndTheLevelLocks()
        {
            Launch("wait 3", "pause", "resume");
            // Pause and resume each reach both modules, so each name is logged twice.
            Assert.Equal(2, Count("Belravio.FirebaseAnalyticsModule"));
            Assert.Equal(2, Count("Belravio.AppsFlyerModule"));

            // an unlock that arrived while in the background shows on return
            Run("tap Start", "wait 1", "pause");
            // When the unlock arrives while paused, the level screen is not redrawn until resume.
            ItemInfoObject.Instance.AddAreaUnlockItem(StageMode.Expert);
            Assert.Contains("\"Level 6\" \"Locked\"", Run("screen"));
            var levels = Run("resume", "screen");
            Assert.DoesNotContain("\"Level 6\" \"Locked\"", levels);
            // The Expert unlock opens Level 6; Level 11 stays locked.
            Assert.Contains("\"Level 11\" \"Locked\"", levels);

            // time in the background is not play time
            Run("tap Level 1", "wait 1", "tap 1", "wait 2", "pause", "wait 60", "resume");
            Solve();
            var clear = Engine.Log.Single(l => l.StartsWith("[analytics] clear_stage day"));
            // clear_time is read after its 11-character key; counting the 60 s in the background
            // would put it far above 10.
            Assert.InRange(int.Parse(clear.Substring(clear.IndexOf("clear_time=") + 11)), 1, 10);
        }
    }
}
