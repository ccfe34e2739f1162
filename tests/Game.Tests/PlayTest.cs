// Playing: level select, stage select, tracing the path, the clear dialog and what Next, Home and the menu lead to.
using System.Linq;
using System.Text.RegularExpressions;
using fill;
using Xunit;

namespace Game.Tests
{
    public class PlayTest : GameTest
    {
        /// <summary>
        /// The text from the last "puzzle:" on, so earlier screens in the same output are skipped;
        /// with no puzzle printed, LastIndexOf gives -1 and Substring throws.
        /// </summary>
        static string Puzzle(string screen) => screen.Substring(screen.LastIndexOf("puzzle:"));

        // The order numbers drawn on the last puzzle shown, in order.
        static string Drawn(string screen) =>
            string.Join(" ", Regex.Matches(Puzzle(screen), @"(\d+)\*").Select(m => int.Parse(m.Groups[1].Value)).OrderBy(n => n));

        // The stage cells of a StageSelect screen, stage 1 first.
        static string[] Cells(string screen) => Regex.Matches(screen, @"\[Stage[^\]]*\]").Select(m => m.Value).ToArray();

        /// <summary>
        /// Launch gives the game's statics their first values again, so clears written here reach
        /// the next launch only through the save file.
        /// </summary>
        static void Save(int level, params int[] stages)
        {
            foreach (var s in stages) StageClearInfo.Instance.ClearStage(level, s);
            StageClearInfo.Instance.Save();
        }

        [Fact]
        public void NewUserClearsStageOneAndTwoThenSeesTheProgress()
        {
            Launch("wait 3", "tap Leaderboard", "tap Start", "wait 1", "tap Level 1", "wait 1", "tap 1", "wait 1");
            var hud = Run("screen colors");
            Assert.Contains("\"Level 1 - 1\" #26AF55", hud);
            // A stage starts with only panel 1, the start, drawn.
            Assert.Equal("1", Drawn(hud));
            // one wrong touch (a panel not next to the path's end), one cut back (to panel 2), then the whole path
            Assert.Equal("1 2 3 4", Drawn(Run("touch 3 4", "touch 1 1", "touch 2 4", "touch 1 4", "screen")));
            Assert.Equal("1 2", Drawn(Run("touch 3 4", "screen")));
            // The solving drag begins at (3,3), panel 1, so it first cuts the path back to the
            // start and then draws all twelve panels.
            var cleared = Run(SolveStage1_1, "wait 2", "screen");
            Assert.Contains("\"Level 1 - 1\" [Home] [Share] [Bonus <Roulette>] <Finger>", cleared); // the first stage's dialog: Next after the bonus
            // Any of the stage tracks may play, so the digit is left open.
            Assert.Matches(@"\[audio\] play bgm_stage\d \(loop\)", LogText);
            Assert.Contains("[analytics] play_stage day=0 stage_name=1_1", LogText);
            Assert.Contains("[audio] se se_clear", LogText);
            // The clear time may be any number, but the per-stage event must come on the very next
            // log line.
            Assert.Matches(@"\[analytics\] clear_stage day=0 stage_name=1_1 clear_time=\d+\n\[analytics\] clear_stage_1_01", LogText);

            // On the first stage the bonus roulette has to be played and left before the dialog
            // offers Next.
            Assert.Contains("[Next]", Run("tap Bonus", "wait 6", "tap Exit", "wait 1", "screen"));
            var next = Run("tap Next", "wait 2", "screen");
            Assert.Contains("screen: Game", next);
            Assert.Contains("\"Level 1 - 2\"", next);
            Assert.Equal("1", Drawn(next));
            Assert.Contains("\"Level 1 - 2\" [Home] [Share] [Next]", Run(SolveStage1_2, "wait 2", "screen"));
            Assert.Contains("clear_stage day=0 stage_name=1_2", LogText);

            Run("tap Home", "wait 2", "tap Leaderboard");
            // A score of 2 after two clears shows the report went through; the Local platform
            // stores a score only for an authenticated user.
            Assert.Contains("[social]   YOUR_LEADERBOARD_ID: 2", LogText);

            // the clears are saved: a new launch shows them
            Assert.Contains("\"2/2000\"", Launch("wait 3", "tap Start", "wait 1", "screen"));
            var stages = Cells(Run("tap Level 1", "wait 1", "screen"));
            // With stages 1 and 2 cleared, 3 is open and 4 still locked.
            Assert.Equal(new[] { "[Stage \"1\" <Cleared> <Star>]", "[Stage \"2\" <Cleared> <Star>]", "[Stage \"3\" <Open> <NoStar>]", "[Stage \"4\" <Locked>]" }, stages.Take(4));
        }

        [Fact]
        public void PathGrowsOnlyByAFreeNeighbourOfItsEndAndCutsBackToATouchedPanel()
        {
            // The short wait leaves the panels' start animation running, so the next touch must be
            // ignored.
            Launch("wait 3", "tap Start", "wait 1", "tap Level 1", "wait 1", "tap 1", "wait 0.2");
            Assert.Equal("1", Drawn(Run("touch 3 4", "screen"))); // before the panels' start animation ends
            Run("wait 1");
            // Two cells in one touch are two fingers, and nothing is drawn even though (3,4) is a
            // free neighbour.
            Assert.Equal("1", Drawn(Run("touch 3 3 3 4", "screen"))); // a second finger on a free neighbour
            Assert.Equal("1 2 3", Drawn(Run("touch 3 4", "touch 2 4", "screen")));
            // a diagonal, a free panel next to the start but not the end, one far off, a second finger: nothing
            Assert.Equal("1 2 3", Drawn(Run("touch 1 3", "touch 3 2", "touch 1 1", "touch 2 4 1 4", "screen")));
            // (1,3) is panel 5 and (2,3) panel 6, continuing from panel 4 at (1,4).
            Assert.Equal("1 2 3 4 5 6", Drawn(Run("drag 1 4 1 3 2 3", "screen")));
            // Touching panel 3 at (2,4) cuts the path back to it; touching the start at (3,3) then
            // leaves only panel 1.
            Assert.Equal("1 2 3", Drawn(Run("touch 2 4", "screen")));
            Assert.Equal("1", Drawn(Run("touch 3 3", "screen")));

            // the menu pauses: touches do nothing until resume
            Assert.Contains("MenuDialog([Resume] [SelectStage] [Top])", Run("tap Menu", "screen"));
            Assert.Equal("1", Drawn(Run("touch 3 4", "screen")));
            Assert.Equal("1 2", Drawn(Run("tap Resume", "touch 3 4", "screen")));
            var select = Run("tap Menu", "tap SelectStage", "wait 1", "screen");
            // Level 1 has no clears in this test, so its stage select shows 0 of 100.
            Assert.Contains("[Back] \"Level 1\" \"0 / 100\"", select);
            Assert.Contains("screen: Main", Run("tap 1", "wait 1", "tap Menu", "tap Top", "wait 1", "screen"));
            // No error may appear anywhere in the log after all these screen changes.
            Assert.DoesNotContain("[error]", LogText);
        }

        [Fact]
        public void StageCellsAreClearOpenOrLockAndOnlyLockedOnesDoNothing()
        {
            Save(1, 1, 2, 5, 20);
            // Level 2 gets 99 clears so that only its last stage is left for the checks further
            // down.
            Save(2, Enumerable.Range(1, 99).ToArray());
            var screen = Launch("wait 3", "tap Start", "wait 1", "tap Level 1", "wait 1", "screen colors");
            Assert.Contains("\"Level 1\" #26AF55 \"4 / 100\"", screen);
            Assert.DoesNotContain("<Trophy", screen);
            var cells = Cells(Run("screen"));
            Assert.Equal(100, cells.Length);
            // The cases are tried in order, so 10 must come before the "<= 21" case that would
            // also match it; with 20 the highest clear, 21 is the last open stage and 22 the first
            // locked one, while the locked 40, 60, 80 and 100 show a present instead of a number.
            for (int stage = 1; stage <= 100; stage++)
                Assert.Equal(stage switch
                {
                    1 or 2 or 5 or 20 => $"[Stage \"{stage}\" <Cleared> <Star>]",
                    10 => "[Stage \"10\" <Open> <NoStar> <HintMark>]", // level 1's extra hint stage
                    <= 21 => $"[Stage \"{stage}\" <Open> <NoStar>]",
                    40 or 60 or 80 or 100 => "[Stage <Locked> <Present>]",
                    _ => $"[Stage \"{stage}\" <Locked>]",
                }, cells[stage - 1]);

            // An empty log first, so the next log shows only what the tap on the locked stage 22
            // added: nothing.
            Run("log");
            Assert.Contains("-- log: nothing new", Run("tap 22", "wait 1", "log"));
            Assert.Contains("screen: StageSelect", Run("screen"));
            Assert.Contains("\"Level 1 - 21\"", Run("tap 21", "wait 1", "screen"));
            // a cleared stage plays again; as a replay, stage 1 gets the dialog with the bonus and Next
            var replay = Run("tap Menu", "tap SelectStage", "wait 1", "tap 1", "wait 1", SolveStage1_1, "wait 3", "screen");
            // A replay of stage 1 still gets the bonus and Next, but without the finger that the
            // first clear showed.
            Assert.Contains("\"Level 1 - 1\" [Home] [Share] [Bonus", replay);
            Assert.Contains("[Next]", replay);
            Assert.DoesNotContain("<Finger>", replay);

            var level2 = Run("tap Home", "wait 2", "tap Start", "wait 1", "tap Level 2", "wait 1", "screen");
            // With 99 of level 2 cleared, stage 100 is open and carries the hint mark.
            Assert.Contains("\"Level 2\" \"99 / 100\"", level2);
            Assert.Contains("[Stage \"100\" <Open> <NoStar> <HintMark>]", level2);
            Assert.Contains("screen: LevelSelect", Run("tap Back", "wait 1", "screen"));
            // Written while the game runs, this clear shows only after the new launch that
            // follows, which then adds the trophy for 100 of 100.
            Save(2, 100);
            Assert.Contains("[Back] \"Level 2\" \"100 / 100\" <Trophy>", Launch("wait 3", "tap Start", "wait 1", "tap Level 2", "wait 1", "screen"));
        }

        [Fact]
        public void LevelsOpenByProgressItemOrClearAndLockedOnesTellWhatToClear()
        {
            Save(3, 7);
            Save(7, Enumerable.Range(1, 100).ToArray());
            ItemInfoObject.Instance.AddAreaUnlockItem(StageMode.Professional);
            ItemInfoObject.Instance.Save();
            // What these saves must give: level 1, the two levels with clears, 8 just after the
            // completed 7, and 11 to 15, the only open ones with no clear and no completed level
            // before them.
            var open = new[] { 1, 3, 7, 8, 11, 12, 13, 14, 15 };
            var levels = Launch("wait 3", "tap Start", "wait 1", "screen colors");
            // 101 clears in all: one on level 3 and a hundred on level 7.
            Assert.Contains("\"101/2000\"", levels);
            Assert.Contains("[levelSelectButton 1 #26AF55 \"Level 1\" #FFFFFF <Star #FFFFFF> \"0/100\" #FFFFFF]", levels);
            Assert.Contains("[levelSelectButton 20 #000000 \"Level 20\" #FFFFFF \"Locked\" #FFFFFF]", levels);
            // after a pause the rows are checked again, by the same rule
            foreach (var screen in new[] { Run("screen"), Run("pause", "resume", "screen") })
                for (int level = 1; level <= 20; level++)
                    Assert.Contains($"[levelSelectButton {level} \"Level {level}\" " + (level == 7 ? "<Star> \"100/100\" <Complete>]"
                        : level == 3 ? "<Star> \"1/100\"]" : open.Contains(level) ? "<Star> \"0/100\"]" : "\"Locked\"]"), screen);

            // A locked level leaves the player on LevelSelect and names the level to clear, here 4
            // for 5.
            var locked = Run("tap Level 5", "wait 1", "screen");
            Assert.Contains("screen: LevelSelect", locked);
            Assert.Contains("InfoDialog(\"Locked\" \"To play Level 5, clear Level 4.\" [OK \"OK\"])", locked);
            Assert.Contains("[Back #FFFFFF] \"Level 3\" #26ADAF \"1 / 100\"", Run("tap OK", "tap Level 3", "wait 1", "screen colors"));
            // Back returns to LevelSelect, whose Close leads to Main.
            Assert.Contains("screen: Main", Run("tap Back", "wait 1", "tap Close", "wait 1", "screen"));
        }

        [Fact]
        public void NextAfterStageHundredOpensTheNextLevelAndAfterTheLastLevelSelect()
        {
            // Levels 7 and 20 are each one stage short of complete, so stage 100 is the last left
            // on both.
            Save(7, Enumerable.Range(1, 99).ToArray());
            Save(20, Enumerable.Range(1, 99).ToArray());
            var game = Launch("wait 3", "tap Start", "wait 1", "tap Level 7", "wait 1", "tap 100", "wait 1", "screen");
            Assert.Contains("\"Level 7 - 100\"", game);
            // Solve reads the puzzle just printed and gives the drag through its panels in order.
            var cleared = Run(Solve(game), "wait 2", "tap OK", "wait 2", "screen");
            Assert.Contains("\"Level 7 - 100\" [Home] [Share] [Next]", cleared);
            // Next after a level's last stage opens the next level's stage select, not a stage.
            Assert.Contains("[Back] \"Level 8\" \"0 / 100\"", Run("tap Next", "wait 1", "screen"));

            // Level 20 is the last level, so Next after its stage 100 goes back to the level list.
            game = Run("tap Back", "wait 1", "tap Level 20", "wait 1", "tap 100", "wait 1", "screen");
            Run(Solve(game), "wait 2", "tap OK", "wait 2", "tap Next", "wait 1");
            var levels = Run("screen");
            Assert.Contains("screen: LevelSelect", levels);
            // 200 clears now: 100 on level 7 and 100 on level 20.
            Assert.Contains("\"200/2000\"", levels);
            Assert.Contains("[levelSelectButton 20 \"Level 20\" <Star> \"100/100\" <Complete>]", levels);
        }
    }
}
