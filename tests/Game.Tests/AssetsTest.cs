/*
 * Checks the game's data assets against the enums and the code that read them: the purchase config
 * against IAPProduct, the audio lists against the BGM and SE enums, the text table in two process
 * languages, and the two reward tables at three clear counts. The text test changes the
 * process-wide UI culture and restores it whatever the outcome.
 */
using System;
using System.Globalization;
using System.Linq;
using Belravio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The settings and data assets, each read through the code that loads it.
    public class AssetsTest : GameTest
    {
        [Fact]
        public void AppConfigNamesTheCallbackAndEveryProductWithGdprOff()
        {
            Launch("wait 3");
            var config = AppConfig.Instance;
            Assert.Equal("IAPCallback", config.UnityIAP.CallbackClassName);
            // Both sides are sorted, so the config's product order does not matter, but a missing,
            // extra or repeated product makes the sequences differ.
            Assert.Equal(Enum.GetNames(typeof(IAPProduct)).OrderBy(n => n), config.UnityIAP.Products.Select(p => p.Name).OrderBy(n => n));
            Assert.False(config.PrivacySetting.GDPREnabled);
        }

        [Fact]
        public void AudioConfigHasAClipForEverySoundInEnumOrder()
        {
            var config = AudioConfig.Instance;
            // Unlike the products, order counts here: the n-th clip must carry the n-th enum name,
            // so a clip list out of step with the enum fails.
            Assert.Equal(Enum.GetNames(typeof(Belravio.Audio.BGM)), config.BGM.AudioList.Select(c => c.name));
            Assert.Equal(Enum.GetNames(typeof(Belravio.Audio.SE)), config.SE.AudioList.Select(c => c.name));
        }

        [Theory]
        [InlineData("ja-JP", "レベル")]
        [InlineData("en-US", "Level")]
        public void TextDataGivesEveryKeyInTheProcessLanguage(string culture, string lockedWord)
        {
            // The culture is process-wide, so it is put back in the finally block; without that,
            // later tests would run in the language set here.
            var before = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo(culture);
                Launch("wait 3");
                // The keys are the string constants of TextData; a key that GetText gives back
                // unchanged counts as having no text in this language.
                var keys = typeof(TextData).GetFields().Where(f => f.IsLiteral).Select(f => (string)f.GetValue(null)).ToList();
                Assert.All(keys, key => Assert.NotEqual(key, TextManager.Instance.GetText(key)));
                // Formatted with 3 and 2, the locked message must hold the culture's word for a
                // level and both numbers.
                var locked = TextManager.Instance.GetFormat(TextData.level_locked_dialog_messsage, 3, 2);
                Assert.Contains(lockedWord, locked);
                Assert.Contains("3", locked);
                Assert.Contains("2", locked);
                Assert.Contains("250", TextManager.Instance.GetFormat(TextData.coin_add_body, 0, 250));
            }
            finally
            {
                CultureInfo.CurrentUICulture = before;
            }
        }

        [Fact]
        public void RewardTablesCanGiveEveryRankAtAnyClearCount()
        {
            var roulette = Resources.Load<RewardTable>("RouletteRewardTable");
            var box = Resources.Load<RewardTable>("TreasureBoxRewardTable");
            // At 0, 1000 and 2000 clears the roulette's table must have exactly 8 entries of at
            // least 1 and the treasure box's exactly 3, so no rank drops out as clears grow.
            foreach (var clears in new[] { 0, 1000, 2000 })
            {
                Assert.Equal(8, roulette.GetTableByClearCount(clears).Count(w => w >= 1));
                Assert.Equal(3, box.GetTableByClearCount(clears).Count(w => w >= 1));
            }
        }
    }
}
