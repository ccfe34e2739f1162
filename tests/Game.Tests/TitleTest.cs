// The title screen (sound, leaderboard, haptic, share, back) and the saved progress across restarts and from an older version.
using System;
using System.Linq;
using fill;
using Xunit;

namespace Game.Tests
{
    public class TitleTest : GameTest
    {
        /// <summary>
        /// Joins the trimmed [audio] lines with "|", so their order and muting are compared in one
        /// string.
        /// </summary>
        static string Sounds(string output) => string.Join("|", output.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("[audio]")));

        [Fact]
        public void SoundOffIsSavedAndMutesUntilTurnedBackOn()
        {
            Assert.Contains("[Sound <SoundOn>]", Launch("wait 3", "screen"));
            Assert.Contains("[Sound <SoundOff>]", Run("tap Sound", "screen"));
            // The tap saves the setting at once.
            Assert.False(PreferenceManager.EnableSound);

            // the share sends nothing on a desktop: only the muted select sound, and no error
            var share = Run("log", "tap Share", "log");
            Assert.Contains("tapped Title/Share", share);
            // Audio lines are taken from the tap onward, so earlier sounds don't count.
            Assert.Equal("[audio] se se_select (muted)", Sounds(share.Substring(share.IndexOf("tapped"))));
            Assert.DoesNotContain("errors: see log", share);
            // Back on the title quits the app.
            Assert.Contains("the application quit", Run("back"));

            var again = Launch("wait 3", "screen");
            Assert.Contains("[Sound <SoundOff>]", again);
            // Muted by the saved setting, the title music never starts.
            Assert.DoesNotContain("play bgm_top", LogText);

            var on = Run("log", "tap Sound", "screen", "tap Leaderboard", "log");
            Assert.Contains("[Sound <SoundOn>]", on);
            // The tap that turns sound on plays muted, then the music starts, then the leaderboard
            // tap's sound plays.
            Assert.Equal("[audio] se se_select (muted)|[audio] play bgm_top (loop)|[audio] se se_select", Sounds(on));
            Assert.Contains("[social] leaderboards: none", on);
            Assert.True(PreferenceManager.EnableSound);
        }

        [Fact]
        public void ClearsCoinsHintsAndFlagsSurviveARestart()
        {
            // Two hints are stored before the first launch.
            ItemInfoObject.Instance.AddHintItem(2);
            ItemInfoObject.Instance.Save();

            // The run clears 1-1 with its first roulette, then 1-2 with the free first hint, and
            // returns to the title.
            Launch("wait 3", "tap Leaderboard", "tap Start", "wait 1", "tap Level 1", "wait 1", "tap 1", "wait 2", SolveStage1_1, "wait 2",
                "tap Bonus", "wait 6", "tap Exit", "wait 1", "tap Next", "wait 2", "tap Hint", "wait 3", SolveStage1_2, "wait 3", "tap Home", "wait 2");
            var coins = ItemInfoObject.Instance.CoinItemCount;
            Assert.True(coins > 0);
            Run("tap Leaderboard");
            // The leaderboard holds the number of stages cleared.
            Assert.Contains("[social]   YOUR_LEADERBOARD_ID: 2", LogText);
            // Without the haptic variable set, nothing reaches the haptic log.
            Assert.DoesNotContain("[haptic]", LogText);

            var shop = Launch("wait 3", "tap Shop", "wait 1", "screen");
            // After a restart the shop shows the same coins and still two hints, because the free
            // hint took none.
            Assert.Contains($"[Close] Coins(<CoinIcon> \"{coins}\") \"2\"", shop);
            var stages = Run("tap Close", "tap Start", "wait 1", "tap Level 1", "wait 1", "screen");
            Assert.Contains("\"2 / 100\"", stages);
            // Both cleared stages carry a star, and stage 3 is open.
            Assert.Contains("[Stage \"1\" <Cleared> <Star>] [Stage \"2\" <Cleared> <Star>] [Stage \"3\" <Open>", stages);
            Assert.True(ApplicationInfoObject.Instance.InitialRewardBonusPlayed);

            // the free first hint was spent: the hint button offers the items, and one used is kept
            var hud = Run("tap 3", "wait 2", "screen");
            // With the free hint spent, the hint button shows a badge, not the finger.
            Assert.Contains($"[Coins <CoinIcon> \"{coins}\"] [Hint <HintIcon> <Badge>]", hud);
            Assert.DoesNotContain("FingerIcon", hud);
            Run("tap Hint", "wait 3");
            // Using a hint takes one of the stored two, and the count of one survives a restart.
            Assert.Contains($"Coins(<CoinIcon> \"{coins}\") \"1\"", Launch("wait 3", "tap Shop", "wait 1", "screen"));
            Assert.True(ApplicationInfoObject.Instance.ConsumeFirstHint);
        }

        [Fact]
        public void HapticButtonShowsOnSupportedDeviceAndGatesFeedback()
        {
            var before = Environment.GetEnvironmentVariable("HAPTIC_SUPPORTED");
            // Marks the device as supporting haptics; the prior value is restored in finally.
            Environment.SetEnvironmentVariable("HAPTIC_SUPPORTED", "1");
            try
            {
                var title = Launch("wait 3", "screen");
                // On a supported device the haptic button appears, on by default.
                Assert.Contains("Title([Start] [Sound <SoundOn>] [Haptic <On>] [Shop] [Share])", title);
                Assert.Contains("[Haptic <Off>]", Run("tap Haptic", "screen"));
                Assert.False(PreferenceManager.EnableHapticFeedback);
                Run("tap Start", "wait 1", "tap Level 1", "wait 1", "tap 1", "wait 2", SolveStage1_1, "wait 2");
                Assert.Contains("clear_stage_1_01", LogText);
                // With haptics turned off, the clear reaches no haptic.
                Assert.DoesNotContain("[haptic]", LogText);

                // the look follows the saved setting after a restart; turned on, the clear and the hint dialog reach the device
                StageClearInfo.Instance.ClearStage(1, 9);
                StageClearInfo.Instance.Save();
                // After a restart the button shows the saved off setting.
                Assert.Contains("[Haptic <Off>]", Launch("wait 3", "screen"));
                Assert.Contains("[Haptic <On>]", Run("tap Haptic", "screen"));
                Assert.True(PreferenceManager.EnableHapticFeedback);
                var stage = Run("tap Start", "wait 1", "tap Level 1", "wait 1", "tap 10", "wait 2", "screen");
                var drag = Solve(stage);
                var clear = Run(drag, "wait 3", "screen");
                Assert.Contains("HintGetDialog", clear);
                // A drag is "drag" followed by two numbers per cell, so (tokens − 1) / 2 gives the
                // cells: "drag 1 1 1 2" has 5 tokens and 2 panels.
                var panels = (drag.Split(' ').Length - 1) / 2;
                // There is one success per panel drawn and one more.
                Assert.Equal(panels + 1, LogText.Split('\n').Count(l => l == "[haptic] NortificationSuccess"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HAPTIC_SUPPORTED", before);
            }
        }

        [Theory]
        [InlineData("4.1.0", true)]
        [InlineData("4.2.0", false)]
        public void OlderSaveMovesIntoLevelsWhenBefore420(string lastVersion, bool moved)
        {
            var app = ApplicationInfoObject.Instance;
            // The history ends at the given version, as if the last run used it.
            app.AddUpdateHistory("4.0.0");
            app.AddUpdateHistory(lastVersion);
            app.Save();
            // A 100-entry flag array that is true at the given stage numbers.
            bool[] Cleared(params int[] stages) => Enumerable.Range(1, 100).Select(stages.Contains).ToArray();
            // Old records are kept per mode and level: here expert 1 becomes level 6, professional
            // 3 becomes level 13 and master 5 becomes level 20.
            PreferenceManager.SetStageCompleteStateBeginner(1, Cleared(1, 2, 3));
            PreferenceManager.SetStageCompleteStateBeginner(5, Cleared(100));
            PreferenceManager.SetStageCompleteStateExpert(1, Cleared(7));
            PreferenceManager.SetStageCompleteStateProfessional(3, Cleared(50));
            PreferenceManager.SetStageCompleteStateMaster(5, Cleared(99, 100));

            var levels = Launch("wait 3", "tap Start", "wait 1", "screen");
            // The launch appends the current version.
            Assert.Equal(new[] { "4.0.0", lastVersion, "4.3.0" }, ApplicationInfoObject.Instance.UpdateInfoHistory);
            if (!moved)
            {
                // From 4.2.0 on nothing is moved, so no stages count.
                Assert.Contains("\"0/2000\"", levels);
                return;
            }
            // 3 + 1 + 1 + 1 + 2 = 8 stages.
            Assert.Contains("\"8/2000\"", levels);
            Assert.Contains("[levelSelectButton 1 \"Level 1\" <Star> \"3/100\"]", levels);
            Assert.Contains("[levelSelectButton 6 \"Level 6\" <Star> \"1/100\"]", levels);
            Assert.Contains("[levelSelectButton 13 \"Level 13\" <Star> \"1/100\"]", levels);
            Assert.Contains("[levelSelectButton 20 \"Level 20\" <Star> \"2/100\"", levels);
            Assert.Contains("[Stage \"7\" <Cleared> <Star>]", Run("tap Level 6", "wait 1", "screen"));

            Launch("wait 3");
            var info = StageClearInfo.Instance;
            // The moved stages are saved and read back after a relaunch.
            Assert.Equal(8, info.ClearCount());
            Assert.All(new[] { (1, 1), (1, 2), (1, 3), (5, 100), (6, 7), (13, 50), (20, 99), (20, 100) },
                s => Assert.True(info.IsStageCleared(s.Item1, s.Item2)));
        }
    }
}
