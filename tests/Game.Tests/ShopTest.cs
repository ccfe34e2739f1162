using System;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class ShopTest : GameTest
    {
        const string Unpaid = "[alert] Purchase Failed: The purchase could not be completed.";

        // A new user: the shop from the title (prices, discounts, an unpaid purchase refused, the movie hint), then from the game's coin counter.
        [Fact]
        public void NewUserShopsFromTitleAndFromGameCounter()
        {
            Launch();
            var item = ItemInfoObject.Instance;
            item.AddHintItem(3 - item.HintItemCount);
            item.Save();

            var shop = Launch("wait 3", "tap Shop", "wait 1", "screen");
            Assert.Contains("Coins(<CoinIcon> \"0\") \"3\" [RemoveAds \"Remove Ads\" \"¥360\"] [Coin1000 \"1000 coins\" \"¥120\"]", shop);
            // ¥0.12 a coin at 1000; ¥0.10 at 2000 is 16.7% less, ¥0.09 at 8000 is 25% less: whole percents, cut down
            Assert.Contains("[Coin2000 \"2000 coins\" \"¥200\" \"16% free\"] [Coin8000 \"8000 coins\" \"¥720\" \"25% free\"]", shop);

            var refused = Run("log", "tap Coin1000", "wait 1", "screen", "log");
            Assert.Contains(Unpaid, refused);
            Assert.DoesNotContain("[store] paid", LogText);
            Assert.Contains("Coins(<CoinIcon> \"0\")", refused);

            var movie = Run("tap MovieHint", "wait 2", "screen", "log");
            Assert.Contains("Coins(<CoinIcon> \"100\")", movie);
            Assert.Contains("[analytics] ad_watched_reward_movie_hint day=0\n", movie.Replace("\r", ""));
            Assert.Contains("se se_get_coins", movie);
            // each coin of the effect is its own: a second video's 80 coins are 80 objects
            Assert.Contains("CoinEffect(Particles(<Coin> ×80))", Run("tap MovieHint", "wait 0.3", "screen"));
            Assert.Contains("Coins(<CoinIcon> \"200\")", Run("wait 2", "screen"));

            Assert.DoesNotContain("ShopDialog:", Run("tap Close", "wait 1", "screen"));
            Assert.Equal(200, ItemInfoObject.Instance.FreeCoinCount);

            // from the game's coin counter: the game pauses under the shop and goes on when it closes
            Run(ToStage(1));
            var inGame = Run("tap Coins", "wait 1", "screen", "drag 3 3 3 4", "screen");
            Assert.Contains("ShopDialog:", inGame);
            Assert.DoesNotContain("2*", inGame);
            var cleared = Run("tap Close", "wait 1", "screen", SolveStage1_1, "wait 2", "screen");
            Assert.DoesNotContain("ShopDialog:", cleared);
            Assert.Contains("\"CLEAR!\"", cleared);
        }

        // Only a test's own switch pays: coins are paid coins, remove-ads hides its button and stops the banner and interstitials; all saved.
        [Fact]
        public void PaidPurchasesGrantAndSave()
        {
            Launch("wait 3", "tap Shop", "wait 1", "log");

            StandInStore.PayNextPurchase = true;
            var coins = Run("tap Coin1000", "tap Coin1000", "wait 2", "screen", "log");
            Assert.Equal(1, Count(coins, "[store] paid"));   // the double tap starts one purchase
            Assert.Contains("Coins(<CoinIcon> \"1000\")", coins);
            Assert.Contains("se se_get_coins", coins);
            Assert.DoesNotContain("[alert]", coins);

            StandInStore.PayNextPurchase = true;
            Run("tap Coin2000", "wait 1");
            StandInStore.PayNextPurchase = true;
            Assert.Contains("Coins(<CoinIcon> \"11000\")", Run("tap Coin8000", "wait 2", "screen"));

            StandInStore.PayNextPurchase = true;
            var ads = Run("log", "tap RemoveAds", "wait 1", "screen", "log");
            Assert.DoesNotContain("[RemoveAds", ads);
            Assert.Contains("[mopub] Banner Destroy", ads);
            Assert.Contains("[mopub] DestroyInterstitialAd", ads);

            // a user cancel: its own alert, nothing granted
            StandInStore.CancelNextPurchase = true;
            var cancel = Run("wait 3", "tap Coin1000", "wait 1", "screen", "log");
            Assert.Contains("[alert] Purchase Failed: The purchase was cancelled.", cancel);
            Assert.Contains("Coins(<CoinIcon> \"11000\")", cancel);
            Assert.Equal((11000, 0), (ItemInfoObject.Instance.PaidCoinCount, ItemInfoObject.Instance.FreeCoinCount));

            var again = Launch("wait 3", "tap Shop", "wait 1", "screen");
            var item = ItemInfoObject.Instance;
            Assert.Equal((11000, true), (item.CoinItemCount, item.HasRemoveAdsItem));
            Assert.DoesNotContain("[RemoveAds", again);
            Assert.DoesNotContain("Banner Show", LogText);
        }

        // In the game: the no-coin dialog's OK opens the shop; a skipped video gives the sorry dialog, no video the no-stock one;
        // a watched one logs with the stage; closing the shop lets the game go on.
        [Fact]
        public void NoCoinDialogShopAndMovieOutcomes()
        {
            Launch(ToStage(1));
            var noCoin = Run("tap Hint", "wait 3", "tap Hint", "wait 1", "screen");
            Assert.Contains("\"Not enough coins\"", noCoin);
            Assert.Contains("ShopDialog:", Run("tap Go to Shop", "wait 1", "screen"));

            var was = Environment.GetEnvironmentVariable("MOPUB_REWARD");
            try
            {
                Environment.SetEnvironmentVariable("MOPUB_REWARD", "skip");
                var skipped = Run("log", "tap MovieHint", "tap MovieHint", "wait 1", "screen", "log");
                Assert.Contains("\"The video was closed before the end, so no reward was given.\"", skipped);
                Assert.Contains("\"No video is available right now. Please try again later.\"", skipped);
                Assert.DoesNotContain("ad_watched", skipped);
                Assert.Contains("Coins(<CoinIcon> \"0\")", skipped);
            }
            finally { Environment.SetEnvironmentVariable("MOPUB_REWARD", was); }

            var watched = Run("tap OK", "tap OK", "wait 1", "tap MovieHint", "wait 2", "screen", "log");
            Assert.Contains("[analytics] ad_watched_reward_movie_hint day=0 stage_name=1_1", watched);
            Assert.Contains("Coins(<CoinIcon> \"100\")", watched);

            var cleared = Run("tap Close", "wait 1", SolveStage1_1, "wait 2", "screen");
            Assert.Contains("\"CLEAR!\"", cleared);
        }

        static int Count(string s, string part) => s.Split(part).Length - 1;
    }
}
