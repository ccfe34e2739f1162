/*
 * Plays each reward path through the game's scripted input and checks the text of the rendered
 * screen and the log. Play opens a level-1 stage from the title and traces a drag. Save writes
 * cleared stages and the first-bonus flag for the next Launch to read. Saved relaunches so that
 * counts come from the stored save. Reward sets the environment variable that decides whether a
 * rewarded video ends watched, and each test that sets it clears it in a finally block so that
 * later tests see videos watched to the end.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    // The clear dialog's bonus, the roulette, the treasure box, hint-stage coins and the daily bonus.
    public class RewardTest : GameTest
    {
        /// <summary>
        /// Each drag lists a solution's cells as pairs of numbers, in path order.
        /// </summary>
        const string Stage5 = "drag 1 5 1 1 3 1 3 2 2 2 2 3 3 3 3 5 2 5 2 4";
        /// <summary>
        /// One drag solves both stage 10 and stage 20, so the hint-stage test plays both with it.
        /// </summary>
        const string Stage10And20 = "drag 1 3 1 4 3 4 3 3 2 3 2 2 3 2 3 1 1 1 1 2";
        /// <summary>
        /// The roulette's eight slots as the screen prints them; matching the whole wheel shows it
        /// is drawn without depending on where it stops.
        /// </summary>
        const string Wheel = "Wheel(Slot(\"250\") Slot(\"50\") Slot(\"1\") Slot(\"100\") Slot(\"150\") Slot(\"30\") Slot(\"1\") Slot(\"70\"))";
        const string Skipped = "The video was closed before the end, so no reward was given.";

        // From the title: level 1, the stage, its solution traced, then the screen after `wait`.
        string Play(int stage, string drag, string wait = "wait 2") =>
            Run("tap Start", "wait 1", "tap Level 1", "wait 1", "tap " + stage, "wait 2", drag, wait, "screen");

        // A save with these stages of level 1 cleared and the first bonus already played.
        void Save(params int[] cleared)
        {
            // Launch first so the singletons exist; the changes are saved and read back by the
            // test's next Launch.
            Launch();
            foreach (var s in cleared) StageClearInfo.Instance.ClearStage(1, s);
            StageClearInfo.Instance.Save();
            // With the first bonus marked as played, a stage-1 clear offers a drawn bonus rather
            // than the first roulette.
            ApplicationInfoObject.Instance.InitialRewardBonusPlayed = true;
            ApplicationInfoObject.Instance.Save();
        }

        /// <summary>
        /// Relaunching reloads the stores, so the returned counts show what was persisted, not what
        /// is held in memory.
        /// </summary>
        ItemInfoObject Saved()
        {
            Launch();
            return ItemInfoObject.Instance;
        }

        /// <summary>
        /// Null removes the variable, and the tests then see the video watched and rewarded.
        /// </summary>
        static void Reward(string value) => Environment.SetEnvironmentVariable("MOPUB_REWARD", value);

        [Fact]
        public void FirstClearOfStage1_1SpinsTheRouletteTo250ThenRetriesByVideo()
        {
            // A fresh save's first launch opens no daily wheel on the title.
            Assert.DoesNotContain("Wheel(", Launch("wait 3", "screen"));
            // The first clear's bonus is a roulette without a movie icon, so the first spin needs
            // no video.
            Assert.Contains("[Home] [Share] [Bonus <Roulette>] <Finger>)", Play(1, SolveStage1_1));

            var tapped = Run("tap Bonus", "screen");
            Assert.Contains("\"Level 1 - 1\" [Home] [Share] [Next]))", tapped);
            Assert.Contains("Roulette(Content(" + Wheel + "))", tapped);
            // Six seconds let the wheel stop; the fixed 250 is credited with the coin sound.
            var spun = Run("wait 6", "screen", "log");
            Assert.Contains("Coins <CoinIcon> \"250\"", spun);
            Assert.Contains(Wheel + " [Retry] [Exit]", spun);
            Assert.Contains("se se_get_coins", spun);
            Assert.DoesNotContain("ShowRewardedVideo", spun);

            UnityEngine.Random.InitState(12); // this draw lands on a hint cell
            // Retry plays a video first; four seconds in, the hint effect shows, and two seconds
            // later the wheel is back with its buttons.
            var retried = Run("tap Retry", "wait 4", "screen", "log", "wait 2", "screen");
            Assert.Contains("ShowRewardedVideo", retried);
            Assert.Contains("HintEffect(Particles(", retried);
            Assert.Contains(Wheel + " [Retry] [Exit]", retried);

            Reward("skip");
            try
            {
                // the second tap comes before the next video has loaded
                var refused = Run("tap Retry", "tap Retry", "screen");
                // The first tap's video is skipped, so the skipped notice shows; the second tap
                // meets the no-video notice.
                Assert.Contains(Skipped, refused);
                Assert.Contains("No video is available right now. Please try again later.", refused);
            }
            finally { Reward(null); }
            // Two OKs close both notices before Exit leaves the roulette.
            Assert.DoesNotContain("Roulette(", Run("tap OK", "tap OK", "tap Exit", "screen"));

            var saved = Saved();
            // 250 comes from the first spin and one hint from the seeded retry; the skipped retry
            // adds nothing.
            Assert.Equal(250, saved.CoinItemCount);
            Assert.Equal(1, saved.HintItemCount);
            Assert.True(ApplicationInfoObject.Instance.InitialRewardBonusPlayed);
        }

        [Fact]
        public void BonusOfEveryFourthStageComesThroughARewardedVideo()
        {
            Save(1, 2, 3, 4);
            Launch("wait 3");
            var clear = Play(5, Stage5, "wait 3");
            // The dialog draws either bonus, and on this stage the movie icon marks that both come
            // through a video.
            var kind = clear.Contains("[Bonus <Roulette> <Movie>] [Next]") ? "Roulette(" : "TreasureBox(";
            if (kind == "TreasureBox(") Assert.Contains("[Bonus <TreasureBox> <Movie>] [Next]", clear);

            Reward("skip");
            try
            {
                // With the video skipped, the bonus stays closed.
                var skipped = Run("tap Bonus", "wait 1", "screen");
                Assert.Contains(Skipped, skipped);
                Assert.DoesNotContain(kind, skipped);
            }
            finally { Reward(null); }
            // OK dismisses the notice; the second tap, with the variable cleared, plays the video
            // and opens the same bonus.
            var given = Run("tap OK", "tap Bonus", "wait 1", "screen", "log");
            Assert.Contains("ShowRewardedVideo", given);
            Assert.Contains(kind, given);
        }

        [Fact]
        public void TreasureBoxOpensTheTappedBoxOnTheDrawnCoins()
        {
            Save(1);
            Launch("wait 3");
            // Save(1) makes this a repeat clear of stage 1-1, so every clear draws a bonus.
            var clear = Play(1, SolveStage1_1);
            // the helper hands out roulettes and boxes ten each in shuffled rounds of twenty
            for (int i = 0; i < 20 && !clear.Contains("<TreasureBox>"); i++) clear = Run("tap Home", "wait 1") + Play(1, SolveStage1_1);
            Assert.Contains("[Bonus <TreasureBox> <Movie>] [Next]", clear);

            var shown = Run("tap Bonus", "wait 1", "screen", "log");
            // Three closed boxes appear, each with its own sound.
            Assert.Contains("TreasureBox(\"Pick a box!\" [LeftBox <Closed>] [CenterBox <Closed>] [RightBox <Closed>])", shown);
            Assert.Contains("se se_show_box ×3", shown);

            var opened = Run("tap CenterBox", "wait 0.5", "screen");
            // The backreference forces the label to match the coin, as in Coin50 with "×50"; the
            // captured number is the amount drawn.
            var drawn = Regex.Match(opened, @"CenterCoin\(<Light> Coin(\d+)\(<Color> ""×\1""\)\)");
            Assert.True(drawn.Success, opened);
            var n = int.Parse(drawn.Groups[1].Value);
            // The two amounts out of 10, 50 and 100 that were not drawn show grayed in the other
            // boxes.
            foreach (var other in new[] { 10, 50, 100 }.Where(v => v != n)) Assert.Contains($"Coin{other}(<Gray> \"×{other}\")", opened);
            Assert.Contains("\"Congratulations!\" [CenterBox <Open>]", opened);
            // Only the tapped box stays on screen.
            Assert.DoesNotContain("LeftBox", opened);

            // Two seconds later the drawn coin is shown large, and it is credited after two more.
            Assert.Contains($"BigCoin(<RingLight> <Coin{n}> \"×{n}\"))", Run("wait 2", "screen"));
            var done = Run("wait 2", "screen", "log");
            Assert.Contains($"Coins <CoinIcon> \"{n}\"", done);
            Assert.Contains("\"×" + n + "\") [OK])", done);
            Assert.Contains("se se_get_coins", done);
            Assert.DoesNotContain("TreasureBox(", Run("tap OK", "screen"));
            // The drawn amount is the only coins in this save.
            Assert.Equal(n, Saved().CoinItemCount);
        }

        [Fact]
        public void HintStagesGiveCoinsAfterTheClearDialogOnTheirFirstClear()
        {
            // Stages 1 to 19 except 10 are cleared, so stage 20 is playable while stage 10 still
            // has a first clear to give.
            Save(Enumerable.Range(1, 19).Where(s => s != 10).ToArray());
            Launch("wait 3");
            var clear = Play(20, Stage10And20, "wait 1");
            // While the coin dialog is pending, the clear dialog's buttons are off; the coin
            // dialog itself comes a second later.
            Assert.Contains("\"Level 1 - 20\" [Home (off)] [Share (off)] [Next (off)]))", clear);
            Assert.DoesNotContain("HintGetDialog", clear);
            Assert.Contains("HintGetDialog(\"×50\" [OK])", Run("wait 1", "screen"));
            var taken = Run("tap OK", "wait 2", "screen", "log");
            // Taking the 50 coins turns the buttons back on.
            Assert.Contains("\"Level 1 - 20\" [Home] [Share] [Next]))", taken);
            Assert.Contains("Coins <CoinIcon> \"50\"", taken);
            Assert.Contains("se se_get_coins", taken);

            Run("tap Home", "wait 1");
            // Stage 10's first clear gives 200, for a total of 50 + 200 = 250.
            Assert.Contains("HintGetDialog(\"×200\" [OK])", Play(10, Stage10And20, "wait 2"));
            Assert.Contains("Coins <CoinIcon> \"250\"", Run("tap OK", "wait 2", "screen"));

            Run("tap Home", "wait 1");
            // A repeat clear of stage 10 gives no dialog and leaves the total at 250.
            var again = Play(10, Stage10And20, "wait 3");
            Assert.DoesNotContain("HintGetDialog", again);
            Assert.Contains("\"Level 1 - 10\" [Home] [Share] [Next]))", again);
            Assert.Equal(250, Saved().CoinItemCount);
        }

        [Fact]
        public void TitleOnALaterDayOpensTheDailyRouletteOnceThatDay()
        {
            Launch();
            // A boot record one day back makes this launch the first of a new day.
            ApplicationInfoObject.Instance.AddBootRecord(new BootRecord(DateTime.Now.AddDays(-1)));
            ApplicationInfoObject.Instance.Save();

            var title = Launch("wait 6", "screen", "log");
            // The wheel spins by itself within six seconds under the daily heading.
            Assert.Contains("\"Daily Bonus\" " + Wheel, title);
            Assert.Contains("[Retry] [Exit]", title);
            Assert.Contains("se se_get_hint", title);
            Assert.DoesNotContain("Wheel(", Run("tap Exit", "screen"));
            var saved = Saved();
            // The draw lands on coins or hints, so the check is only that one of them grew.
            Assert.True(saved.CoinItemCount + saved.HintItemCount > 0);

            // A second launch on the same day opens no wheel.
            Assert.DoesNotContain("Wheel(", Launch("wait 6", "screen"));
        }
    }
}
