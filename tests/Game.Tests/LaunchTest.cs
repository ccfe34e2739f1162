/*
 * Launches on a fresh save and checks the title after the splash wait, its music, and that Start
 * lists levels 1 to 20 with a total of 0 out of 2000.
 */
using Xunit;

namespace Game.Tests
{
    public class LaunchTest : GameTest
    {
        [Fact]
        public void TitleAfterSplashThenStartOpensTwentyLevels()
        {
            var title = Launch("wait 3", "screen");

            Assert.Contains("Title([Start] [Sound <SoundOn>] [Leaderboard] [Shop] [Share])", title);
            Assert.Contains("[audio] play bgm_top (loop)", LogText);

            var levels = Run("tap Start", "wait 2", "screen");
            Assert.Contains("screen: LevelSelect", levels);
            for (int level = 1; level <= 20; level++) Assert.Contains($"\"Level {level}\"", levels);
            // No stage is cleared yet, so the total shows 0 of 2000.
            Assert.Contains("\"0/2000\"", levels);
        }
    }
}
