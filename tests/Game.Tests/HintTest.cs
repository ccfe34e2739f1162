// The hint button: the free first hint, hint items, coins, the no-coin dialog, the reveal of the solution and the blinking finger.
using System.Linq;
using System.Text.RegularExpressions;
using fill;
using Xunit;

namespace Game.Tests
{
    public class HintTest : GameTest
    {
        [Fact]
        public void NewUserGetsFreeHintThenPaysCoinsUntilStageHasNoHintLeft()
        {
            // Stage 1-1 cleared with its roulette (250 coins); 1-2 has 12 panels: (12 - 1) / 5 = 2 hints.
            var next = Launch(ToStage(1).Concat(new[] { SolveStage1_1, "wait 2", "tap Bonus", "wait 6", "tap Exit", "tap Next", "wait 2", "log", "screen" }).ToArray());
            Assert.Contains("HUD(\"Level 1 - 2\" [Menu] [Coins <CoinIcon> \"250\"] [Hint <HintIcon> <Badge> \"FREE\"])", next);

            var free = Run("tap Hint", "wait 1", "screen", "log");
            Assert.Equal(new[] { 2, 3, 4, 5, 6 }, Marked(free));
            Assert.Contains("[Coins <CoinIcon> \"250\"] [Hint <CoinIcon>", free);
            Assert.Contains("[analytics] use_hint day=0 stage_name=1_2", free);

            var paid = Run("tap Hint", "wait 2", "screen", "log");
            Assert.Equal(Enumerable.Range(2, 10), Marked(paid));
            Assert.Contains("hint joins: 1>2 2>3 3>4 4>5 5>6 6>7 7>8 8>9 9>10 10>11\n", paid.Replace("\r", ""));
            Assert.Contains("[Coins <CoinIcon> \"50\"]", paid);
            Assert.Contains("se se_button_hint", paid);

            var none = Run("tap Hint", "wait 2", "screen", "log");
            Assert.Equal(Enumerable.Range(2, 10), Marked(none));
            Assert.Contains("[Coins <CoinIcon> \"50\"]", none);
            Assert.Equal("[audio] se se_button_no_hint", LastLog(none));

            // Stage 1-3 with 50 coins: the no-coin dialog, whose OK opens the shop.
            var dialog = Run(SolveStage1_2, "wait 2", "tap Next", "wait 2", "log", "tap Hint", "screen", "log");
            Assert.Contains("InfoDialogVertical(\"Not enough coins\" [OK \"Go to Shop\"] [Cancel \"Cancel\"])", dialog);
            Assert.Empty(Marked(dialog));
            Assert.DoesNotContain("use_hint", dialog);
            var shop = Run("tap OK", "screen");
            Assert.Contains("ShopDialog:", shop);
            Assert.DoesNotContain("Not enough coins", shop);

            Launch();
            Assert.True(ApplicationInfoObject.Instance.ConsumeFirstHint);
            Assert.Equal(50, ItemInfoObject.Instance.CoinItemCount);
        }

        [Fact]
        public void HintItemsAreSpentBeforeCoinsAndNotWhenStageHasNoHintLeft()
        {
            // Stage 1-5 has 15 panels: (15 - 1) / 5 = 2 hints.
            Save(hintItems: 3, coins: 200);
            for (int stage = 1; stage <= 4; stage++) StageClearInfo.Instance.ClearStage(1, stage);
            StageClearInfo.Instance.Save();
            var start = Launch(ToStage(5).Append("screen").ToArray());
            Assert.Contains("\"Level 1 - 5\"", start);
            Assert.Contains("[Hint <HintIcon> <Badge>]", start);

            var changes = new System.Collections.Generic.List<string>();
            ItemInfoObject.Instance.OnHintCountChange += change => changes.Add(change.ToString());
            var first = Run("tap Hint", "wait 1", "screen", "log");
            Assert.Equal(new[] { "Before: 3, After: 2" }, changes);
            Assert.Equal(new[] { 2, 3, 4, 5, 6 }, Marked(first));
            Assert.EndsWith("[audio] se se_select\n[audio] se se_button_hint\n[analytics] use_hint day=0 stage_name=1_5", LastLog(first));
            var second = Run("tap Hint", "wait 1", "screen");
            Assert.Equal(Enumerable.Range(2, 10), Marked(second));
            Assert.Contains("[Hint <HintIcon> <Badge>]", second);
            var none = Run("log", "tap Hint", "wait 1", "log");
            Assert.Equal("[audio] se se_button_no_hint", LastLog(none));

            Launch();
            Assert.Equal(1, ItemInfoObject.Instance.HintItemCount);
            Assert.Equal(200, ItemInfoObject.Instance.CoinItemCount);
        }

        [Fact]
        public void HintCutsPathToStartAndRevealsOnePanelAtATimeWhileTouchesAreIgnored()
        {
            var drawn = Launch(ToStage(1).Concat(new[] { "drag 3 3 3 4 2 4", "screen" }).ToArray());
            Assert.Equal(new[] { 1, 2, 3 }, Marked(drawn, '*'));

            // (3,2) is panel 8, next to the start panel: a touch there while the hint runs draws nothing.
            var cut = Run("tap Hint", "touch 3 2", "screen");
            Assert.Equal(new[] { 1 }, Marked(cut, '*'));
            Assert.Equal(new[] { 2 }, Marked(cut));
            for (int last = 3; last <= 6; last++)
                Assert.Equal(Enumerable.Range(2, last - 1), Marked(Run("wait 0.1", "screen")));
            Assert.Contains("hint joins: 1>2 2>3 3>4 4>5 5>6\n", Run("screen").Replace("\r", ""));
            Assert.Equal(new[] { 1, 8 }, Marked(Run("touch 3 2", "screen"), '*'));
        }

        [Fact]
        public void NoCoinDialogAndItsShopKeepTheGamePaused()
        {
            Save(hintItems: 0, coins: 199);
            var dialog = Launch(ToStage(1).Concat(new[] { "screen", "log", "tap Hint", "touch 3 2", "screen", "log" }).ToArray());
            Assert.Contains("[Hint <CoinIcon>", dialog);
            Assert.Contains("Not enough coins", dialog);
            Assert.Contains("se se_button_no_hint", dialog);
            Assert.Empty(Marked(dialog, '*').Skip(1));

            var cancelled = Run("tap Cancel", "touch 3 2", "screen");
            Assert.DoesNotContain("Not enough coins", cancelled);
            Assert.Equal(new[] { 1, 8 }, Marked(cancelled, '*'));

            // In the shop a touch on the start panel does not cut the path back; after it closes it does.
            var shop = Run("tap Hint", "tap OK", "touch 3 3", "screen");
            Assert.Contains("ShopDialog:", shop);
            Assert.Equal(new[] { 1, 8 }, Marked(shop, '*'));
            Assert.Equal(new[] { 1 }, Marked(Run("tap Close", "touch 3 3", "screen"), '*'));

            Launch();
            Assert.Equal(199, ItemInfoObject.Instance.CoinItemCount);
        }

        [Fact]
        public void FingerBlinksOverHintOrCoinsAfterTheWaitAndStopsOnPress()
        {
            // Remote wait 7 s (the default): the first blink 7 s after the stage starts (5 s after ToStage(1) ends), then every 8.6 s.
            Save(hintItems: 0, coins: 200);
            Assert.DoesNotContain("Finger", Launch(ToStage(1).Concat(new[] { "wait 4.9", "screen" }).ToArray()));
            Assert.Contains("Finger(<FingerIcon at AtHint>)", Run("wait 0.2", "screen"));
            Assert.DoesNotContain("Finger", Run("wait 8.4", "screen"));
            Assert.Contains("Finger(<FingerIcon at AtHint>)", Run("wait 0.2", "screen"));

            // The press hides it and spends the 200 coins; the next blink, 3.5 s + the wait later, points at the coin counter.
            var pressed = Run("tap Hint", "screen");
            Assert.DoesNotContain("Finger", pressed);
            Assert.DoesNotContain("Finger", Run("wait 10.4", "screen"));
            Assert.Contains("Finger(<FingerIcon at AtCoins>)", Run("wait 0.2", "screen"));
            Assert.Equal(0, ItemInfoObject.Instance.CoinItemCount);
        }

        // A save in which the free first hint is used, with these hint items and coins.
        void Save(int hintItems, int coins)
        {
            Launch();
            ApplicationInfoObject.Instance.ConsumeFirstHint = true;
            ApplicationInfoObject.Instance.Save();
            ItemInfoObject.Instance.AddHintItem(hintItems);
            ItemInfoObject.Instance.AddFreeCoinItem(coins);
            ItemInfoObject.Instance.Save();
        }

        // The sound and analytics lines of the last 'log' printed.
        static string LastLog(string output) => string.Join("\n", output.Substring(output.LastIndexOf("-- log")).Replace("\r", "").Split('\n')
            .Select(l => l.Trim()).Where(l => l.StartsWith("[audio]") || l.StartsWith("[analytics]")));

        // The order numbers marked (+ hint shown, * drawn) in the last puzzle printed.
        static int[] Marked(string output, char mark = '+')
        {
            var lines = output.Substring(output.LastIndexOf("puzzle:")).Split('\n').Skip(1).TakeWhile(l => l.StartsWith(" "));
            return lines.SelectMany(l => Regex.Matches(l, @"(\d+)\" + mark).Select(m => int.Parse(m.Groups[1].Value))).OrderBy(n => n).ToArray();
        }
    }
}
